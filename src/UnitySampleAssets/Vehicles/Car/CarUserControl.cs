using UnitySampleAssets.CrossPlatformInput;
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    [RequireComponent (typeof (CarController))]
    public class CarUserControl : MonoBehaviour
    {
        private CarController car; // the car controller to control


        private void Awake()
        {
            // get the car controller
            car = GetComponent<CarController>();
        }


        /// <summary>
        /// Input is read in FixedUpdate so the car gets fresh steering and throttle on each physics
        /// step.
        /// </summary>
        private void FixedUpdate()
        {
            // pass the input to the car!
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            float v = CrossPlatformInputManager.GetAxis("Vertical");
            car.Move(h, v);
        }
    }
}
