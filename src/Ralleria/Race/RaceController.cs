/*
 * Runs one race from spawn to results. Start loads and places the racer prefabs, sets up audio,
 * timer and scoring, and either plays or hides the introduction. StartRace, called from the UI,
 * gathers every RaceId into currentPlacings and starts RaceCountdown, whose Done event starts the
 * timer and moves the race to Started. While Started, Update re-sorts placings about once a second
 * so index 0 is the leader, and each RaceId reports its checkpoint crossings to
 * CheckpointTriggered, which counts laps and decides the finish. Every state change goes through
 * PublishEvent, which records currentState and raises the static OnRaceController event that
 * riders and other listeners react to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralleria;
using Ralleria.Control;
using Ralleria.Common.MSK;

namespace Ralleria.Race
{
	public class RaceController : MonoBehaviour
	{
        public delegate void RaceControllerEvent(RaceControllerActivity activity);
        /// <summary>
        /// Static, so listeners subscribe without holding a reference to the controller; RaceId
        /// uses it to start and stop its bike.
        /// </summary>
        public static event RaceControllerEvent OnRaceController;

        public delegate void RaceControllerPlayerEvent(RaceId player);
        /// <summary>
        /// Raised for each lap crossing the controller counts, with the rider that made it, before
        /// the finish check runs.
        /// </summary>
        public static event RaceControllerPlayerEvent OnRaceControllerPlayer;

        public enum RaceSound { Time, Boost, Logo };

        [Header("Race Params")]
        [SerializeField] private int numberOfLaps = 3;
        [SerializeField] private bool useDroids;

        [Header("Camera")]
        public BikeCamera bikeCamera;

        /// <summary>
        /// Both prefab fields are overwritten by LoadRacers in Start, so values set in the
        /// inspector are replaced.
        /// </summary>
        [Header("Racer Prefabs (Set from Resources)")]
        [SerializeField] private GameObject playerRider;
        [SerializeField] private GameObject droidRider;

        [Header("Opening Camera Animation")]
        [SerializeField] private bool playOpeningAnimation;
        [SerializeField] private RaceIntroduction raceIntroduction;

        [Header("Music")]
        [SerializeField] private bool playMusic;
        [SerializeField] private AudioClip raceMusicTrack;

        [Header("Sound FX")]
        [SerializeField] private AudioClip collectableTime;
        [SerializeField] private AudioClip collectableBoost;
        [SerializeField] private AudioClip collectableLogo;

        /// <summary>
        /// Handed to the player's BikeControl.DelayForCrash when the player is spawned.
        /// </summary>
        [SerializeField] private float delayForCrash = 2f;

        /// <summary>
        /// Last activity passed to PublishEvent; it holds the enum's default value until the first
        /// event is published.
        /// </summary>
        private RaceControllerActivity currentState;
        /// <summary>
        /// Filled by StartRace; the sort in Update and the leader check in CheckpointTriggered
        /// depend on StartRace having run.
        /// </summary>
        private List<RaceId> currentPlacings;
        private Timer currentTimer;
        private Scoring currentScore;
        /// <summary>
        /// Laps counted from the leader's checkpoint-0 crossings; this is separate from each
        /// RaceId's own lap count.
        /// </summary>
        private int currentLaps;
        private RaceIdSortByPosition sortByPosition;

        private AudioSource raceMusicSource;
        private AudioSource raceSoundFxSource;

        private RaceCountdown raceCountdown;

        /// <summary>
        /// Cleared for 0.5 s after each counted crossing, so repeated trigger contacts at the line
        /// are not counted twice.
        /// </summary>
        private bool readyForTrigger = true;
        /// <summary>
        /// previousUpdate is the time of the last placings sort and delay is the minimum number of
        /// seconds between sorts.
        /// </summary>
        private float previousUpdate;
        private float delay = 1f;

        public List<RaceId> CurrentPlacings
        {
            get { return currentPlacings; }
        }
        public Timer CurrentTimer
        {
            get { return currentTimer; }
        }
        public Scoring CurrentScore
        {
            get { return currentScore; }
        }
        public int TotalLaps
        {
            get { return numberOfLaps; }
        }
        public int CurrentLaps
        {
            get { return currentLaps; }
        }

        /// <summary>
        /// Subscribes to the introduction and countdown events and applies the QualityMode
        /// graphics; OnDisable undoes both, so they stay paired across enable cycles.
        /// </summary>
        void OnEnable()
        {
            RaceIntroduction.OnIntroductionComplete += OnIntroductionComplete;
            RaceCountdown.OnRaceCountdown += OnRaceCountdown;
            gameObject.GetComponent<QualityMode>().SetGraphics();
        }

        void OnDisable()
        {
            RaceIntroduction.OnIntroductionComplete -= OnIntroductionComplete;
            RaceCountdown.OnRaceCountdown -= OnRaceCountdown;
            gameObject.GetComponent<QualityMode>().Revert();
        }

        /// <summary>
        /// Awake runs before any Start in the scene, so the controller is registered with the game
        /// manager before scene objects start.
        /// </summary>
        void Awake()
        {
            // Register myself to the game manager
            Managers.Manager.Game.RegisterController(this);
        }

        /// <summary>
        /// LoadRacers must come before SpawnRacers, which instantiates the prefabs it loads. If
        /// playOpeningAnimation is false and no raceIntroduction is assigned, nothing is published
        /// here and the state stays at its default until StartRace.
        /// </summary>
        void Start()
        {
            // Load the racer prefabs
            LoadRacers();

            // Spawn the racers
            SpawnRacers();

            // Load the game HUD
            Managers.Manager.Scene.AddScene(Defaults.SceneNames.GameHUD);

            // Make the audio source for the sound FX
            raceSoundFxSource = gameObject.AddComponent<AudioSource>();
            raceSoundFxSource.volume = Managers.Manager.Audio.SoundFxVolume;

            // Make the audio source for the music
            raceMusicSource = gameObject.AddComponent<AudioSource>();
            raceMusicSource.volume = Managers.Manager.Audio.MusicVolume;

            // Get the countdown
            raceCountdown = gameObject.GetComponent<RaceCountdown>();

            // Start the timer for this race
            currentTimer = gameObject.AddComponent<Timer>();
            // The timer is initialised here but only started when the countdown reports Done.
            currentTimer.InitTimer();

            // Allocate the score component for this race
            currentScore = gameObject.AddComponent<Scoring>();

            previousUpdate = Time.time;

            // Start the introduction scene
            if (playOpeningAnimation)
            {
                raceIntroduction.Show();
                // Standby follows later, when OnIntroductionComplete runs.
                PublishEvent(RaceControllerActivity.Introduction);
            }
            else if (raceIntroduction)
            {
                raceIntroduction.Hide();
                PublishEvent(RaceControllerActivity.Standby);
            }

            // Play the music soundtrack if assigned
            if (playMusic && raceMusicTrack)
            {
                raceMusicSource.loop = true;
                raceMusicSource.clip = raceMusicTrack;
                raceMusicSource.PlayDelayed(0.5f);
            }

        }

        /// <summary>
        /// Sorting is throttled. With delay 1, a frame at Time.time 10.2 after a sort at 9.1 sorts
        /// again and stores 10.2; the next sort then waits until after 11.2.
        /// </summary>
        void Update()
        {
            if (currentState == RaceControllerActivity.Started)
            {
                // Sort the placings
                if (Time.time > previousUpdate + delay)
                {
                    currentPlacings.Sort(sortByPosition);
                    previousUpdate = Time.time;
                }
            }
        }

        #region Custom Functions        

        /// <summary>
        /// Request from UI to start.
        /// </summary>
        public void StartRace()
        {
            // Placings are gathered here rather than in Start, so every spawned RaceId is
            // included. FindObjectsOfType gives no particular order; the order is set by the first
            // sort in Update.
            currentPlacings = FindObjectsOfType<RaceId>().ToList();
            sortByPosition = new RaceIdSortByPosition();

            Managers.Manager.Debug.Display("Number of riders: " + currentPlacings.Count);

            PublishEvent(RaceControllerActivity.Standby);
            // The countdown plays its pips through the shared sound-FX source and reports back
            // through OnRaceCountdown.
            raceCountdown.StartCountdown(raceSoundFxSource);
        }

        /// <summary>
        /// Pause the race. Toggles state.
        /// </summary>
        /// <param name="pause"></param>
        public void PauseRace(bool pause)
        {
            // With pause true, the time scale flips between 0 and 1 and Pause is published; with
            // pause false, it flips between 1 and 0 and Continue is published. For example,
            // PauseRace(true) at scale 1 sets 0, and PauseRace(false) then sets 1 again.
            if (pause)
            {
                Time.timeScale = Time.timeScale == 0 ? 1 : 0;
                PublishEvent(RaceControllerActivity.Pause);
            }
            else
            {
                Time.timeScale = Time.timeScale == 1 ? 0 : 1;
                PublishEvent(RaceControllerActivity.Continue);
            }
        }

        /// <summary>
        /// Re-enable the check point trigger
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        IEnumerator DelayForNextTrigger(float t)
        {
            // WaitForSeconds uses scaled time, so this wait stretches while the race is paused.
            yield return new WaitForSeconds(t);
            readyForTrigger = true;
        }

        #endregion

        #region Race Functions

        /// <summary>
        /// A player has triggered a check point at the finish line. Check the lap count.
        /// </summary>
        /// <param name="bike">RaceId of rider</param>
        public void CheckpointTriggered(int checkpoint, RaceId bike)
        {
            // Crossings are ignored during the 0.5 s lockout and after Finished. Before a droid
            // wins, only a checkpoint-0 crossing by the current placings leader counts. In
            // FinishedWaitForPlayer, only the player's checkpoint-0 crossing matters, and it ends
            // the race.
            if (readyForTrigger && currentState != RaceControllerActivity.Finished)
            {
                if (currentState != RaceControllerActivity.FinishedWaitForPlayer)
                {

                    // The leader is index 0 because the sort orders riders by descending distance.
                    // A crossing by any other rider, or of any other checkpoint, changes nothing
                    // here.
                    if (checkpoint == 0 && currentPlacings[0] == bike)
                    {
                        readyForTrigger = false;
                        StartCoroutine(DelayForNextTrigger(0.5f));

                        currentLaps++;

                        Managers.Manager.Debug.Display("Triggered: " + bike.name + " :: " + bike.GetInstanceID().ToString());

                        // Check that the current lap count is <= total laps
                        PublishPlayerEvent(bike);
                        // With numberOfLaps 3, counted crossings take currentLaps to 1, 2, 3 and
                        // then 4. The fourth ends the race, and currentLaps is set back to 3.
                        if (currentLaps == numberOfLaps + 1)
                        {
                            currentLaps = numberOfLaps;

                            // A droid finishing first leaves the race open for the player. A
                            // player finish ends it at once and publishes Results 2 s later.
                            if (bike.IsDroid)
                            {
                                PublishEvent(RaceControllerActivity.FinishedWaitForPlayer);
                            }
                            else
                            {
                                PublishEvent(RaceControllerActivity.Finished);
                                StartCoroutine(DelayForResults(2f));
                            }
                        }

                    }
                }
                else
                {
                    // In this state the leader check is skipped. The player's next checkpoint-0
                    // crossing ends the race whatever their placing, and it does not add to
                    // currentLaps.
                    if (checkpoint == 0 && bike.IsPlayer)
                    {
                        PublishEvent(RaceControllerActivity.Finished);
                        StartCoroutine(DelayForResults(2f));
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// An unassigned clip plays nothing, and PlayOneShot lets overlapping pickup sounds play
        /// together.
        /// </summary>
        public void PlaySound(RaceSound sound)
        {
            AudioClip c;

            switch (sound)
            {
                case RaceSound.Time:
                    c = collectableTime;
                    break;
                case RaceSound.Boost:
                    c = collectableBoost;
                    break;
                case RaceSound.Logo:
                    c = collectableLogo;
                    break;
                default:
                    return;
            }

            if (c)
                raceSoundFxSource.PlayOneShot(c);
        }

        #region Spawn Racers

        /// <summary>
        /// Load the racers from resources.
        /// </summary>
        void LoadRacers()
        {
            string playerPrefab;
            string droidPrefab;

            // The current bike class picks the player and droid prefab pair; any class other than
            // the one tested uses the second pair.
            if (Modules.Module.Stages.Data.CurrentBike == Defaults.BikeClass.R25)
            {
                playerPrefab = Defaults.BikePrefabs.R25_Race;
                droidPrefab = Defaults.BikePrefabs.R25_Race_Droid;
            }
            else
            {
                playerPrefab = Defaults.BikePrefabs.Y15_Race;
                droidPrefab = Defaults.BikePrefabs.Y15_Race_Droid;
            }

            // Prefabs are loaded from a Resources folder by the path Directory/name.
            playerRider = (GameObject)Resources.Load(Defaults.BikePrefabs.Directory + "/" + playerPrefab, typeof(GameObject));
            droidRider = (GameObject)Resources.Load(Defaults.BikePrefabs.Directory + "/" + droidPrefab, typeof(GameObject));
        }

        /// <summary>
        /// Spawn the droids and then the player at their grid positions.
        /// </summary>
        void SpawnRacers()
        {
            // Droids take spawn points 0 to droidCount-1 and the player takes point droidCount, so
            // the grid needs droidCount+1 points. Without droids, the player starts on point 0.
            // Every position gets the same offset added.
            RaceGrid raceGrid = FindObjectOfType<RaceGrid>();
            Vector3 offset = new Vector3(-0.9f, 1f, 0f);
            int droidCount = 0;

            if (useDroids)
            {
                // The droid count follows the graphics preference; any setting other than Good or
                // Advanced uses the Fast count.
                if (Managers.Manager.Preference.Data.Graphics == Defaults.GraphicSetting.Good) droidCount = Defaults.Riders.Good;
                else if (Managers.Manager.Preference.Data.Graphics == Defaults.GraphicSetting.Advanced) droidCount = Defaults.Riders.Advanced;
                else droidCount = Defaults.Riders.Fast;

                // Spawn the droids first
                for (int i = 0; i < droidCount; i++)
                {
                    Instantiate(droidRider, raceGrid.SpawnPoint[i].transform.position + offset, raceGrid.SpawnPoint[i].transform.rotation);
                }
            }
            
            // Spawn the player
            GameObject player = (GameObject)Instantiate(playerRider, raceGrid.SpawnPoint[droidCount].transform.position + offset, raceGrid.SpawnPoint[droidCount].transform.rotation);
            BikeControl playerController = player.GetComponent<BikeControl>();

            playerController.DelayForCrash = delayForCrash;

            // The camera follows the spawned player and uses that bike's rider view.
            bikeCamera.target = player.transform;
            bikeCamera.cameraRiderView = playerController.RiderView;

        }
        #endregion

        #region Events

        /// <summary>
        /// currentState is set before listeners run, so a handler that reads the state already sees
        /// the new activity.
        /// </summary>
        private void PublishEvent(RaceControllerActivity activity)
        {
            Managers.Manager.Debug.Display("RC Activity: " + activity.ToString(), Extensions.MessageType.Success);

            currentState = activity;

            if (OnRaceController != null)
                OnRaceController(activity);
        }

        private void PublishPlayerEvent(RaceId player)
        {
            if (OnRaceControllerPlayer != null)
                OnRaceControllerPlayer(player);
        }

        /// <summary>
        /// Counting maps to Countdown. On Done, the timer starts before Started is published, so
        /// riders begin racing with the clock already running.
        /// </summary>
        private void OnRaceCountdown(RaceCountdownActivity activity)
        {
            if (activity == RaceCountdownActivity.Counting)
            {
                PublishEvent(RaceControllerActivity.Countdown);
                
            }
            else if (activity == RaceCountdownActivity.Done)
            {
                currentTimer.StartTimer();
                PublishEvent(RaceControllerActivity.Started);
            }
        }

        private void OnIntroductionComplete()
        {
            PublishEvent(RaceControllerActivity.Standby);
        }

        /// <summary>
        /// Waits in scaled time before publishing Results.
        /// </summary>
        IEnumerator DelayForResults(float t)
        {
            yield return new WaitForSeconds(t);
            PublishEvent(RaceControllerActivity.Results);
        }

        IEnumerator DelayForEngineStop(float t)
        {
            yield return new WaitForSeconds(t);
            PublishEvent(RaceControllerActivity.Stopped);
            currentTimer.StopTimer();
        }

        #endregion
    }
}
