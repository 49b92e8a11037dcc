using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class Mudguard : MonoBehaviour
    {
        public Wheel wheel;             // Wheel associated with this mudguard
        private Quaternion originalRotation;    // Original rotation of the mudguard
        private Vector3 offset;         // Original offset from the wheel


        /// <summary>
        /// Needs wheel and its wheelModel assigned before Start.
        /// </summary>
        private void Start()
        {
	        originalRotation = transform.localRotation;
            // Offset is kept in the car's frame, so the mudguard follows the wheel as the car turns.
            offset = Quaternion.Inverse(wheel.car.transform.rotation)*(transform.position - wheel.wheelModel.transform.position);
        }


        private void Update()
        {
            // adjust mudgaurd rotation and position to lock on the wheel
            transform.localRotation = originalRotation*Quaternion.Euler(0, wheel.car.CurrentSteerAngle, 0);
            transform.position = wheel.wheelModel.transform.position + wheel.car.transform.rotation*offset;
        }
    }
}
