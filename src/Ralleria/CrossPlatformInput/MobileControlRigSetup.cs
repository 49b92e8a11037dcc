/*
 * Picks one of four on-screen control rigs from the saved steering mode and hand preference, then
 * shows or hides only that rig as the race progresses. The choice is made once in Start. The rig
 * is hidden straight away, shown when the race controller reports the countdown and hidden again
 * when it reports the race finished.
 */
using Managers;
using Ralleria.Defaults;
using Ralleria.Race;
using UnityEngine;

namespace Ralleria.CrossPlatformInput
{
    public class MobileControlRigSetup : MonoBehaviour
    {
        public GameObject bikeTiltLeft;
        public GameObject bikeTiltRight;
        public GameObject bikeJoystickLeft;
        public GameObject bikeJoystickRight;

        /// <summary>
        /// Set by CheckControlRig and toggled by OnRaceController, which assumes Start has already
        /// filled it.
        /// </summary>
        private GameObject currentRig;

        private void OnEnable()
        {
            // Subscribing here and removing in OnDisable means a disabled component receives no
            // race events.
            RaceController.OnRaceController += OnRaceController;
        }

        private void OnDisable()
        {
            RaceController.OnRaceController -= OnRaceController;
        }

        private void Start()
        {
            CheckControlRig();
        }

        private void CheckControlRig()
        {
            switch (Manager.Preference.Data.Steering)
            {
                case SteeringControl.Tilt:
                    // Any hand value other than Left selects the right-hand variant.
                    if (Manager.Preference.Data.Hand == SteeringHand.Left)
                    {
                        currentRig = bikeTiltLeft;
                    }
                    else
                    {
                        currentRig = bikeTiltRight;
                    }
                    break;
                case SteeringControl.Joystick:
                    if (Manager.Preference.Data.Hand == SteeringHand.Left)
                    {
                        currentRig = bikeJoystickLeft;
                    }
                    else
                    {
                        currentRig = bikeJoystickRight;
                    }
                    break;
            }
            // The chosen rig starts hidden, so controls appear only once the countdown begins.
            currentRig.SetActive(false);
        }

        private void OnRaceController(RaceControllerActivity activity)
        {
            if (activity == RaceControllerActivity.Countdown)
            {
                // Any activity other than Countdown or Finished leaves the rig's visibility
                // unchanged.
                currentRig.SetActive(true);
            }
            else if (activity == RaceControllerActivity.Finished)
            {
                currentRig.SetActive(false);
            }
        }
    }
}
