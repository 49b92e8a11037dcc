using UnityEngine;

namespace Ralleria.Race
{
    /// <summary>
    /// Trigger collider tagged "Checkpoint" on the track: 0 is the start/finish line, 2 re-arms
    /// the lap count.
    /// </summary>
    public class RaceCheckpoint : MonoBehaviour
    {
        [SerializeField] private int checkPointId;

        public int CheckPointId
        {
            get { return checkPointId; }
        }
    }
}
