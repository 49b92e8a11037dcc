/*
 * Holds per-rider race state. FixedUpdate copies the waypoint tracker's progress distance, which
 * both comparers use to order riders with the furthest first. Trigger contact with a checkpoint
 * collider updates the lap count, best lap and final time, then forwards the crossing to
 * RaceController. OnRaceController starts and stops the player or AI control as the race state
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralleria;
using Ralleria.Common;
using Ralleria.Control;

namespace Ralleria.Race
{
    /// <summary>
    /// Returns -1 when x has gone further, so sorting puts the leader at index 0; equal distances
    /// compare as 0.
    /// </summary>
    internal class RaceIdSortByPosition : IComparer<RaceId>
    {
        public int Compare(RaceId x, RaceId y)
        {
            if (x.CurrentDistance < y.CurrentDistance)
                return 1;
            else if (x.CurrentDistance > y.CurrentDistance)
                return -1;
            else
                return 0;
        }
    }

	public class RaceId : MonoBehaviour, IComparer<RaceId>
	{
        private WaypointProgressTracker wpt;
        private float currentDistance;
        private int currentCheckpoint;
        private int currentLap;
        /// <summary>
        /// -1 means no best lap yet; CurrentBestLapTime reports it as 0.
        /// </summary>
        private float currentBestLapTime = -1f;
        private float finalTime;
        private float lastLapStartTime;

        /// <summary>
        /// Armed at the start and re-armed by checkpoint 2, so checkpoint 0 counts a lap only once
        /// per circuit.
        /// </summary>
        private bool isWaitingForStartFinish = true;
        private bool isWaitingForPlayer;

        private bool isPlayer;
        private bool isDroid;

        public bool IsPlayer
        {
            get { return isPlayer; }
        }
        public bool IsDroid
        {
            get { return isDroid; }
        }

        public float CurrentDistance
        {
            get { return currentDistance; }
        }
        public int CurrentLap
        {
            get { return currentLap; }
        }
        public float CurrentBestLapTime
        {
            get 
            { 
                if (currentBestLapTime < 0)
                    return 0f;
                else
                    return currentBestLapTime; 
            }
        }
        public float FinalTime
        {
            get { return finalTime; }
        }

        /// <summary>
        /// Uses the same descending-distance order as RaceIdSortByPosition.
        /// </summary>
        public int Compare(RaceId x, RaceId y)
        {
            if (x.currentDistance < y.currentDistance)
                return 1;
            else if (x.currentDistance > y.currentDistance)
                return -1;
            else
                return 0;
        }

        void OnEnable()
        {
            RaceController.OnRaceController += OnRaceController;
        }
        void OnDisable()
        {
            RaceController.OnRaceController -= OnRaceController;
        }

        void Start()
        {
            wpt = gameObject.GetComponent<WaypointProgressTracker>();
            // Tags set the role; a rider tagged neither way is still handled as AI by
            // OnRaceController.
            isPlayer = gameObject.CompareTag("Player");
            isDroid = gameObject.CompareTag("Droid");
        }

        void FixedUpdate()
        {
            currentDistance = wpt.progressDistance;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Checkpoint"))
            {
                currentCheckpoint = other.GetComponent<RaceCheckpoint>().CheckPointId;

                // Crossing times come from the race timer. The first counted crossing only starts
                // the split, because lastLapStartTime begins at 0; later crossings set the best
                // lap. For example, crossings at 5, 65 and 120 s give splits of 60 and 55, leaving
                // a best lap of 55.
                if (currentCheckpoint == 0)
                {
                    if (isWaitingForStartFinish)
                    {
                        isWaitingForStartFinish = false;
                        currentLap++;

                        float lapTime = Managers.Manager.Game.RaceController.CurrentTimer.CurrentTime();

                        float splitTime = lapTime - lastLapStartTime;

                        if (currentLap > 1 && currentBestLapTime < 0)
                        {
                            currentBestLapTime = splitTime;
                        }
                        else if (currentLap > 1 && splitTime < currentBestLapTime)
                        {
                            currentBestLapTime = splitTime;
                        }

                        // Each counted crossing starts the next lap's split.
                        lastLapStartTime = lapTime;

                        // finalTime holds the time of the latest counted crossing.
                        finalTime = lapTime;

                        // Once a droid has won, every droid stops at its next counted crossing.
                        if (isWaitingForPlayer && isDroid)
                        {
                            gameObject.GetComponent<BikeAIControl>().StopRacing();
                        }
                    }
                }
                else if (currentCheckpoint == 2)
                {
                    isWaitingForStartFinish = true;
                }
                // Every checkpoint contact is forwarded, including unarmed checkpoint-0 crossings;
                // the controller applies its own leader and lockout rules.
                Managers.Manager.Game.RaceController.CheckpointTriggered(currentCheckpoint, this);
            }
        }

        /// <summary>
        /// Started starts the bike's control, FinishedWaitForPlayer marks riders so droids stop at
        /// the line, and Finished stops every rider.
        /// </summary>
        void OnRaceController(RaceControllerActivity activity)
        {
            if (activity == RaceControllerActivity.Started)
            {
                if (isPlayer)
                    gameObject.GetComponent<BikePlayerControl>().StartRacing();
                else
                    gameObject.GetComponent<BikeAIControl>().StartRacing();
            }
            if (activity == RaceControllerActivity.FinishedWaitForPlayer)
            {
                isWaitingForPlayer = true;
            }
            if (activity == RaceControllerActivity.Finished)
            {
                if (isPlayer)
                    gameObject.GetComponent<BikePlayerControl>().StopRacing();
                else
                    gameObject.GetComponent<BikeAIControl>().StopRacing();
            }
        }
	}
}
