using UnityEngine;

namespace Ralleria.Control
{
    /// <summary>
    /// Base of components that follow the rider's input, such as the race camera rolling with the
    /// steering.
    /// </summary>
    public abstract class BikeBaseControl : MonoBehaviour
    {
        /// <summary>
        /// Steering as the player's bike receives it, -1 (left) to 1 (right).
        /// </summary>
        public abstract void SteeringControl(float steering);

        /// <summary>
        /// State of the camera button: held this frame, pressed this frame, released this frame.
        /// </summary>
        public abstract void CameraSwitch(bool held, bool down, bool up);
    }
}
