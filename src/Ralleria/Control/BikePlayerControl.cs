using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;
using Ralleria.Common.MSK;

namespace Ralleria.Control
{
    /// <summary>
    /// Rides the player's bike from the input axes while the race runs, and hands the steering to
    /// every BikeBaseControl in the scene (the race camera rolls with it).
    /// </summary>
    [RequireComponent(typeof(BikeControl))]
    public class BikePlayerControl : MonoBehaviour
    {
        private BikeControl bike;
        private BikeBaseControl[] listeners = new BikeBaseControl[0];
        private bool racing;

        void Awake()
        {
            bike = GetComponent<BikeControl>();
        }

        public void StartRacing()
        {
            listeners = FindObjectsOfType<BikeBaseControl>();
            racing = true;
        }

        /// <summary>
        /// Lets go of the controls: the bike coasts to a stop and the listeners level out.
        /// </summary>
        public void StopRacing()
        {
            racing = false;
            bike.Move(0f, 0f);
            PassSteering(0f);
        }

        void FixedUpdate()
        {
            if (!racing)
                return;

            // Sensitivity is 1 plus the stored setting: a higher setting steers more for the same
            // tilt or stick.
            float steer = Mathf.Clamp(CrossPlatformInputManager.GetAxis("Horizontal") * Managers.Manager.Preference.GetControllerSensitivityNormalized(), -1f, 1f);
            float throttle = CrossPlatformInputManager.GetAxis("Vertical");

            bike.Move(steer, throttle);
            PassSteering(steer);
        }

        private void PassSteering(float steer)
        {
            foreach (BikeBaseControl listener in listeners)
            {
                // A listener may have gone with its scene.
                if (listener)
                    listener.SteeringControl(steer);
            }
        }
    }
}
