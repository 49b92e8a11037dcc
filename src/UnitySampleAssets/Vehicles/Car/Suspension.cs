using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class Suspension : MonoBehaviour
    {
        public Wheel wheel;                 // Wheel associated with this suspension link

        private Vector3 originalPosition;   // Original position of the suspension


        private void Start()
        {
	        // Rest position is captured once; each frame the spring offset is added along the
	        // link's own up axis.
	        originalPosition = transform.localPosition;
        }


        private void Update()
        {
            // move the suspension link to visualise the spring
            transform.localPosition = originalPosition + wheel.suspensionSpringPos*(transform.localRotation*Vector3.up);
        }
    }
}
