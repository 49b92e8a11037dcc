/*
 * Holds ordered grid spawn points; RaceController places droids first, then the player.
 */
using UnityEngine;

namespace Ralleria.Race
{
	public class RaceGrid : MonoBehaviour
	{
        [SerializeField] private GameObject[] spawnPoint;

        public GameObject[] SpawnPoint
        {
            get { return spawnPoint; }
        }
	}
}
