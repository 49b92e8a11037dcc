using UnityEngine;

namespace Ralleria.Common
{
    /// <summary>
    /// How far along the track the rider is: the position measured along the track direction (the
    /// bike's heading at the start), so a rider further up the grid starts ahead.
    /// </summary>
    public class WaypointProgressTracker : MonoBehaviour
    {
        private Vector3 trackDirection;

        /// <summary>
        /// Metres along the track; placings sort by it.
        /// </summary>
        public float progressDistance
        {
            get
            {
                Vector3 p = transform.position;
                return p.x * trackDirection.x + p.y * trackDirection.y + p.z * trackDirection.z;
            }
        }

        void Start()
        {
            trackDirection = transform.forward;
        }
    }
}
