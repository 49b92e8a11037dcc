// Stand-in for Unity's sample-asset CarController (Standard Assets are not here): steering angle and a plain speed model, no wheel physics.
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        [SerializeField] private float maxSteerAngle = 25f;     // degrees at full steer
        [SerializeField] private float maxSpeed = 40f;          // m/s at full throttle
        [SerializeField] private float acceleration = 10f;      // m/s gained or lost per second of game time

        private float speed;

        public float CurrentSteerAngle { get; private set; }

        /// <summary>
        /// Inputs in -1..1. Speed moves toward accel * maxSpeed at the acceleration rate, and the car
        /// moves along its forward axis; steering only sets CurrentSteerAngle (for the wheels and mudguards).
        /// </summary>
        public void Move(float steerInput, float accelBrakeInput)
        {
            float steer = Mathf.Clamp(steerInput, -1f, 1f);
            float accel = Mathf.Clamp(accelBrakeInput, -1f, 1f);
            CurrentSteerAngle = steer * maxSteerAngle;

            float step = acceleration * Time.deltaTime;
            speed = Mathf.Clamp(accel * maxSpeed, speed - step, speed + step);
            transform.position += transform.forward * (speed * Time.deltaTime);
        }
    }
}
