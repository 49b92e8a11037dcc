using UnityEngine;
using Ralleria.Common.MSK;

namespace Ralleria.Control
{
    /// <summary>
    /// Rides a droid at a steady throttle below full, straight along its forward axis, while the
    /// race runs.
    /// </summary>
    [RequireComponent(typeof(BikeControl))]
    public class BikeAIControl : MonoBehaviour
    {
        [Tooltip("Steady throttle, 0.8 to 0.95: below the player's full throttle")]
        [SerializeField] private float throttle = 0.9f;

        private BikeControl bike;

        void Awake()
        {
            bike = GetComponent<BikeControl>();
        }

        /// <summary>
        /// The bike keeps the throttle until told otherwise.
        /// </summary>
        public void StartRacing()
        {
            bike.Move(0f, throttle);
        }

        public void StopRacing()
        {
            bike.Move(0f, 0f);
        }
    }
}
