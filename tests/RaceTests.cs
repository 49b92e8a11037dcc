/*
 * Plays races through the real scenes and checks the grid, the start countdown, the HUD, pickups,
 * lap counting, the finish rules and the results, plus a few components run on their own. Each
 * instance subscribes Reached to RaceController.OnRaceController and records the Time.time at
 * which each activity first fired, so tests can compare gaps such as countdown to start. Helpers
 * move from the start menu to the Malaysia start prompt, start the race on a held throttle and
 * step frames with Ride until a condition holds. Positions along z are set from Lap to put the
 * bike just before the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Managers;
using Modules;
using Parse;
using Ralleria.Common.MSK;
using Ralleria.CrossPlatformInput;
using Ralleria.Defaults;
using Ralleria.Race;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.Vehicles.Car;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Races on the unrolled Malaysia circuit, from the race menu's track button to the results.</summary>
    public class RaceTests : GameTest
    {
        /// <summary>Metres per lap of the start's Malaysia track (a tenth of the circuit).</summary>
        const float Lap = 554.3f;

        /// <summary>Game time each race activity was first published.</summary>
        readonly Dictionary<RaceControllerActivity, float> reached = new Dictionary<RaceControllerActivity, float>();

        /// <summary>
        /// xUnit creates one instance per test, so each test subscribes once and starts with an
        /// empty reached map.
        /// </summary>
        public RaceTests()
        {
            RaceController.OnRaceController += Reached;
        }

        public override void Dispose()
        {
            // The event is static, so it is unsubscribed before base.Dispose to stop it writing
            // into a finished test's map.
            RaceController.OnRaceController -= Reached;
            base.Dispose();
        }

        void Reached(RaceControllerActivity activity)
        {
            // Only the first firing counts: a repeated activity keeps its earliest time.
            if (!reached.ContainsKey(activity))
                reached[activity] = Time.time;
        }

        // ---- Helpers ----

        /// <summary>Start menu, main menu, then the Malaysia button of the race menu: the track's start prompt.</summary>
        void ToStartPrompt(bool fromStartMenu = true)
        {
            // False when the game is already in the main menu, for example after No on a prompt.
            if (fromStartMenu)
            {
                Run("press UIMenuStart.OnClick _buttonStart");
                Run("wait 1");
                // A first place goes to the signed-in player's leaderboard: the device's sign-up runs on other threads.
                RunUntil(() => ParseUser.CurrentUser != null);
            }
            // The race menu's Malaysia button loads the track scene and its start prompt.
            Run("press UISubMenuRace.OnClickLockable buttonTrackMalaysia");
            Run("wait 1");
            Assert.Equal("TrackMalaysia", Engine.CurrentScene);
        }

        /// <summary>Yes on the start prompt with the throttle held, until the countdown is over.</summary>
        void StartRace(float throttle)
        {
            // The axis is set before Yes so the bike holds the throttle through the countdown; 240
            // frames, 4 s at the 60 steps per second the frame counts here assume, covers the 3 s
            // countdown.
            Run("axis Vertical " + throttle);
            Run("press UIMenuGame.OnClick buttonStartYes");
            Ride(() => reached.ContainsKey(RaceControllerActivity.Started), 240);
        }

        /// <summary>Frames until the condition holds (game time only: nothing here waits for other threads).</summary>
        static void Ride(Func<bool> until, int frames)
        {
            // The condition is tested before each step, so one already true costs no frames; the
            // assert afterwards reports the budget that ran out.
            for (int i = 0; i < frames && !until(); i++)
                Engine.Step();
            Assert.True(until(), "not reached in " + frames + " frames");
        }

        /// <summary>The one full race the tests share: Malaysia from the start menu to the results.</summary>
        string RaceToResults(float throttle)
        {
            ToStartPrompt();
            StartRace(throttle);
            // Up to 150 s of frames for the race to reach its results.
            Ride(() => reached.ContainsKey(RaceControllerActivity.Results), 150 * 60);
            return Run("show");
        }

        static GameObject Rider(string tag)
        {
            // Returns the first bike carrying the tag, such as Player or Droid.
            return Object.FindObjectsOfType<BikeControl>().First(b => b.CompareTag(tag)).gameObject;
        }

        static T Hud<T>(string field)
        {
            // Reads a private field of the scene's UIMenuGame.
            return Field<T>(Object.FindObjectOfType<UIMenuGame>(), field);
        }

        /// <summary>A serialized field as the scene's inspector would set it.</summary>
        static void SetField(object target, string name, object value)
        {
            // Looks up non-public instance fields only, such as a component's private serialized
            // fields.
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        static string LapSpan(float seconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(seconds);
            // Formats as mm:ss.ff with the milliseconds cut to hundredths: 95.5 s gives 01:35.50.
            return string.Format("{0:D2}:{1:D2}.{2:D2}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
        }

        // ---- 1. Grid ----

        [Fact]
        public void GridHoldsTheSettingsDroidsThenThePlayerInTheChosenColour()
        {
            // Pass i sets Graphics to i and expects that pass's droid count, with the Y15 on the
            // first two passes and the R25 on the last.
            int[] droids = { Riders.Fast, Riders.Good, Riders.Advanced };
            BikeColors[] colours = { BikeColors.Y15_Red, BikeColors.Y15_Black, BikeColors.R25_Blue };
            for (int i = 0; i < droids.Length; i++)
            {
                BikeClass bikeClass = i < 2 ? BikeClass.Y15 : BikeClass.R25;
                Manager.Preference.Data.Graphics = (GraphicSetting)i;
                Module.Stages.Data.CurrentBike = bikeClass;
                Module.Stages.Data.CurrentBikeColor = colours[i];
                // The first pass loads the track; later passes restart the scene so the changed
                // settings take effect.
                if (i == 0)
                    ToStartPrompt();
                else
                    Manager.Scene.RestartScene();
                // Two frames let the grid spawn its bikes.
                Engine.Run(2);

                BikeControl[] bikes = Object.FindObjectsOfType<BikeControl>();
                GameObject player = Rider("Player");
                Assert.Equal(droids[i], bikes.Count(b => b.CompareTag("Droid")));
                Assert.Equal(droids[i] + 1, bikes.Length);
                Assert.StartsWith(bikeClass + "_Race", player.name);
                GameObject[] spawns = Object.FindObjectOfType<RaceGrid>().SpawnPoint;
                // The player spawns at the spawn point whose index equals the droid count, offset
                // by (-0.9, 1, 0).
                Assert.Equal(spawns[droids[i]].transform.position + new Vector3(-0.9f, 1f, 0f), player.transform.position);
                // Every bike, droids included, must wear the body texture named after the chosen
                // colour.
                Assert.All(bikes, b => Assert.Equal(colours[i].ToString(),
                    b.GetComponentsInChildren<Renderer>().First(r => r.name == "Body").material.GetTexture("_MainTex").name));

                BikeCamera camera = Object.FindObjectOfType<BikeCamera>();
                Assert.Same(player.transform, camera.target);
                RaceMap map = Object.FindObjectOfType<RaceMap>();
                List<RaceMarkerId> markers = Field<List<RaceMarkerId>>(map, "markers");
                Assert.Equal(bikes.Length, markers.Count);
                // The player's marker is the last one added and uses the markerPlayer sprite.
                Assert.Equal("markerPlayer", markers.Last().rectTransform.GetComponent<Image>().sprite.name);
                Assert.All(markers, m => Assert.Same(map.panelMap, m.rectTransform.parent));
            }
        }

        // ---- 2. Start ----

        [Fact]
        public void StartPromptNamesTheTrackAndYesCountsThreePipsIntoTheRace()
        {
            // Joystick on the left hand: its rig stays hidden until Yes is pressed.
            Manager.Preference.Data.Steering = SteeringControl.Joystick;
            Manager.Preference.Data.Hand = SteeringHand.Left;
            ToStartPrompt();
            string prompt = Run("show");
            Assert.Contains("textStartRaceHeader: Welcome to Malaysia", prompt);
            Assert.DoesNotContain("textResults", prompt);
            // No leaves the track for the main menu.
            Run("press UIMenuGame.OnClick buttonStartNo");
            Run("wait 1");
            Assert.Equal("MenuMain", Engine.CurrentScene);

            ToStartPrompt(false);
            GameObject rig = Object.FindObjectOfType<MobileControlRigSetup>().bikeJoystickLeft;
            Assert.False(rig.activeSelf);
            Run("axis Vertical 0.5");
            Run("press UIMenuGame.OnClick buttonStartYes");
            // After Yes the lights canvas takes input and the start prompt no longer does.
            Assert.True(Shown(Hud<UICanvasSwitcher>("canvasLights")));
            Assert.False(Shown(Hud<UICanvasSwitcher>("canvasStartRace")));
            Animator lights = Field<Animator>(Object.FindObjectOfType<RaceLights>(), "_animator");
            Assert.Equal("PanelStartLights_standby", lights.CurrentState);
            Assert.True(rig.activeSelf);
            // At 2.5 s the countdown has not ended, so no bike has speed yet.
            Engine.RunSeconds(2.5f);
            Assert.False(reached.ContainsKey(RaceControllerActivity.Started));
            Assert.All(Object.FindObjectsOfType<BikeControl>(), b => Assert.Equal(0f, b.CurrentSpeed));

            Ride(() => reached.ContainsKey(RaceControllerActivity.Started), 60);
            // From countdown to start is 3 s, within a frame of tolerance.
            Assert.InRange(reached[RaceControllerActivity.Started] - reached[RaceControllerActivity.Countdown], 2.99f, 3.02f);
            Assert.Equal("PanelStartLights_start", lights.CurrentState);
            // After 10 s the lights are hidden, the timer is near 10 s and the player's half
            // throttle gives 18 against a droid's 0.9 × 36 = 32.4.
            Engine.RunSeconds(10f);
            Assert.False(Shown(Hud<UICanvasSwitcher>("canvasLights")));
            Assert.InRange(Manager.Game.RaceController.CurrentTimer.CurrentTime(), 9.9f, 10.1f);
            Assert.Equal(18f, Rider("Player").GetComponent<BikeControl>().CurrentSpeed, 3);
            Assert.Equal(0.9f * 36f, Rider("Droid").GetComponent<BikeControl>().CurrentSpeed, 3);
        }

        static bool Shown(UICanvasSwitcher canvas)
        {
            // A canvas counts as shown when its CanvasGroup blocks raycasts.
            return canvas.GetComponent<CanvasGroup>().blocksRaycasts;
        }

        // ---- 3. Riding ----

        [Fact]
        public void RaceDisplayFollowsTheBikeThePlacingsAndTheSteering()
        {
            // US units make the HUD show speed in mph.
            Manager.Preference.Data.Units = UnitSetting.US;
            ToStartPrompt();
            Run("press UIMenuGame.OnClick buttonStartYes");
            string shown = Run("show");
            Assert.Contains("textSpeedUnits: mph", shown);
            Assert.Contains("textSpeedValue: 0", shown);
            Assert.Contains("textGearValue: N", shown);
            // Before the start the player is last of four.
            Assert.Contains("textRacePlacingValue: 4 / 4", shown);

            Run("axis Vertical 1");
            Run("axis Horizontal 1");
            // The current lap's timer starts at the line: the first crossing, just after the start.
            float lapStart = -1f;
            // Stores the race timer whenever the player event fires, so after the run lapStart
            // holds the last line crossing.
            RaceController.RaceControllerPlayerEvent lapStarted = id => lapStart = Manager.Game.RaceController.CurrentTimer.CurrentTime();
            RaceController.OnRaceControllerPlayer += lapStarted;
            Engine.RunSeconds(15f);
            RaceController.OnRaceControllerPlayer -= lapStarted;
            BikeControl bike = Rider("Player").GetComponent<BikeControl>();
            RaceController race = Manager.Game.RaceController;
            shown = Run("show");
            Assert.Equal(36f, bike.CurrentSpeed, 3);
            // Converted once (D2): mph from the telemetry, scaled by the display's reduction factor.
            Assert.Contains("textSpeedValue: " + (Mathf.Round(36f * 2.237f) * 0.667f).ToString("F0"), shown);
            Assert.Contains("textGearValue: 5", shown);
            Assert.Equal(bike.motorRPM / bike.bikeSetting.maxRPM, Hud<Slider>("sliderRpm").value);
            Assert.Equal(0f, Hud<Slider>("sliderDamage").value);
            Assert.Contains("textRaceLapValue: 1 / 3", shown);
            Assert.Contains("textRacePlacingValue: 1 / 4", shown);
            float shownTime = (float)TimeSpan.ParseExact(Hud<Text>("textTimerCurrentValue").text, @"mm\:ss\.ff", null).TotalSeconds;
            Assert.True(lapStart > 0f);
            // The lap display may lag the race timer minus lapStart by at most 0.4 s.
            Assert.InRange(race.CurrentTimer.CurrentTime() - lapStart - shownTime, 0f, 0.4f);
            // Placings must be ordered by distance along z, furthest first.
            Assert.Equal(race.CurrentPlacings.OrderByDescending(r => r.transform.position.z), race.CurrentPlacings);

            BikeCamera camera = Object.FindObjectOfType<BikeCamera>();
            // Full right steering rolls the camera to about -45°.
            Assert.InRange(Mathf.DeltaAngle(0f, camera.transform.eulerAngles.z), -45f, -44f);
            Assert.InRange((camera.transform.position - bike.RiderView.position).magnitude, 4f, 20f);
            // C switches to the rider's view, within 1 m of RiderView; the second C below switches
            // back.
            Run("key C");
            Assert.InRange((camera.transform.position - bike.RiderView.position).magnitude, 0f, 1f);
            // In the fixed-step mode (the component's default) a frame that holds two physics steps (here at
            // double speed) still turns the view once.
            camera.UnityFixedUpdate = true;
            Time.timeScale = 2f;
            Run("key C");
            Assert.InRange((camera.transform.position - bike.RiderView.position).magnitude, 4f, 20f);
        }

        // ---- 4. Pickups ----

        [Fact]
        public void PickupsCountOnceTheRaceHasStarted()
        {
            ToStartPrompt();
            // The three pickups nearest the start by z are, in order, a time bonus, a logo letter
            // and a boost.
            Collectable[] pickups = Object.FindObjectsOfType<Collectable>().OrderBy(c => c.transform.position.z).Take(3).ToArray();
            Collectable time = pickups[0], logo = pickups[1], boost = pickups[2];
            // Respawn is turned on so the boost comes back after it is taken.
            SetField(boost, "respawn", true);
            Vector3 boostPlace = boost.transform.position;
            GameObject player = Rider("Player");
            BikeControl bike = player.GetComponent<BikeControl>();
            Vector3 grid = player.transform.position;
            // Standing on the time pickup before the start must not collect it.
            player.transform.position = time.transform.position;
            Engine.Run(5);
            Assert.True(time.gameObject.activeSelf);
            player.transform.position = grid;

            StartRace(1f);
            RaceController race = Manager.Game.RaceController;
            // After passing the pickup by 2 m, one more step lets the bonus count tick.
            Ride(() => player.transform.position.z > time.transform.position.z + 2f, 20 * 60);
            Engine.Step();
            Assert.Equal(1, race.CurrentScore.TimeBonus());
            Assert.False(time.gameObject.activeSelf);
            RaceLogo letters = Object.FindObjectOfType<RaceLogo>();
            Assert.Equal(0, letters.Collected());
            Ride(() => player.transform.position.z > logo.transform.position.z + 2f, 20 * 60);
            Assert.Equal(1, letters.Collected());
            // The first letter of the logo turns red once collected.
            Assert.Equal((Color)new Color32(255, 0, 0, 255), Field<Text[]>(letters, "logo")[0].color);
            Assert.False(logo.gameObject.activeSelf);
            Assert.Equal(0f, bike.BoostValue);
            Ride(() => player.transform.position.z > boostPlace.z + 2f, 20 * 60);
            Assert.InRange(bike.BoostValue, 0.95f, 1f);
            Assert.True(boost.gameObject.activeSelf);
            // A respawning boost drops 20 m below its place and is back there within 5 s.
            Assert.Equal(boostPlace.y - 20f, boost.transform.position.y);
            Engine.RunSeconds(5f);
            Assert.Equal(boostPlace, boost.transform.position);
        }

        // ---- 5. Laps and finish ----

        [Fact]
        public void LapCountsOnlyAfterCheckpointTwoAndTheLeaderCountsTheRaceLaps()
        {
            ToStartPrompt();
            StartRace(1f);
            GameObject player = Rider("Player");
            RaceId id = player.GetComponent<RaceId>();
            RaceController race = Manager.Game.RaceController;
            // The first line crossing after the start makes lap 1, and the race lap count follows.
            Ride(() => id.CurrentLap == 1, 5 * 60);
            Engine.Run(5);
            Assert.Equal(1, race.CurrentLaps);

            // Jumping back to -10 and crossing again without reaching checkpoint two leaves the
            // lap at 1.
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, -10f);
            Ride(() => player.transform.position.z > 5f, 5 * 60);
            Assert.Equal(1, id.CurrentLap);

            // Lap × 2/3 − 10 ≈ 359.5 m is past checkpoint two, and riding past Lap + 5 = 559.3 m
            // crosses the line into lap 2; the leader's lap sets the race's lap count.
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, Lap * 2f / 3f - 10f);
            Ride(() => player.transform.position.z > Lap + 5f, 10 * 60);
            Assert.Equal(2, id.CurrentLap);
            Assert.Equal(2, race.CurrentLaps);

            // A slower lap, then a faster one: each lap is timed from the crossing before it.
            float best = id.CurrentBestLapTime;
            Engine.RunSeconds(5f);
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, Lap * 5f / 3f - 10f);
            Ride(() => id.CurrentLap == 3, 10 * 60);
            Assert.Equal(best, id.CurrentBestLapTime);
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, Lap * 8f / 3f - 10f);
            Ride(() => id.CurrentLap == 4, 10 * 60);
            Assert.InRange(id.CurrentBestLapTime, 1f, best - 0.1f);
        }

        [Fact]
        public void ADroidWinWaitsForThePlayersNextCrossingOfTheLine()
        {
            // Throttle 0.89 is just under the droids' 0.9, so a droid finishes first and the
            // player ends third.
            string shown = RaceToResults(0.89f);
            RaceId player = Rider("Player").GetComponent<RaceId>();
            Assert.True(reached[RaceControllerActivity.FinishedWaitForPlayer] < reached[RaceControllerActivity.Finished]);
            // The player's finish came within the half-second guard after the droid's and was dropped:
            // the race ends on its next crossing, a lap on.
            Assert.Equal(5, player.CurrentLap);
            // The race ends at the player's counted finish: start to finish equals FinalTime
            // within 0.02 s.
            Assert.InRange(reached[RaceControllerActivity.Finished] - reached[RaceControllerActivity.Started] - player.FinalTime, 0f, 0.02f);
            Assert.Contains("textResultsPositionValue: 3rd", shown);
            Assert.Contains("textProgressInfo: Finish first to unlock the next track.", shown);
            Assert.False(Field<Button>(Object.FindObjectOfType<UIMenuResults>(), "buttonNavigationContinue").interactable);
            // A third place leaves the next track locked and Continue unusable.
            Assert.True(Module.Stages.Data.Y15.Indonesia.Locked);

            Run("press UIMenuResults.OnClick buttonNavigationMenuMain");
            Run("wait 1");
            Assert.Equal("MenuMain", Engine.CurrentScene);
        }

        // ---- 6. Pause ----

        [Fact]
        public void EscapePausesTheRaceUntilCloseAndOkayReturnsToARunningMenu()
        {
            ToStartPrompt();
            StartRace(1f);
            RaceController race = Manager.Game.RaceController;
            Run("key Escape");
            // Escape stops time and shows the leave prompt; the race timer does not move while
            // paused.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("popup popupMessage: Leave this race and return to the main menu?", Run("show"));
            float paused = race.CurrentTimer.CurrentTime();
            Run("wait 1");
            Assert.Equal(paused, race.CurrentTimer.CurrentTime());

            // Close resumes at normal speed, hides the popup and lets the timer run again.
            Run("press CanvasManager.OnClick buttonClose");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Manager.Canvas.IsShowing);
            Assert.True(race.CurrentTimer.CurrentTime() > paused);

            Run("key Escape");
            // Okay on the leave prompt returns to the main menu with time running.
            Run("press CanvasManager.OnClick buttonOkay");
            Run("wait 1");
            Assert.Equal("MenuMain", Engine.CurrentScene);
            Assert.Equal(1f, Time.timeScale);
        }

        // ---- 7. Results ----

        [Fact]
        public void RaceFromTheStartPromptToTheResultsUnlocksTheNextTrack()
        {
            string shown = RaceToResults(1f);
            RaceController race = Manager.Game.RaceController;
            RaceId player = Rider("Player").GetComponent<RaceId>();
            // The player wins, so the race never waits for them.
            Assert.False(reached.ContainsKey(RaceControllerActivity.FinishedWaitForPlayer));
            Assert.Equal(3, race.CurrentLaps);
            // Three race laps leave the player's counter on 4, and the HUD reads Final.
            Assert.Equal(4, player.CurrentLap);
            Assert.Equal("Final", Hud<Text>("textRaceLapValue").text);
            // Results open 2 s after the finish.
            Assert.InRange(reached[RaceControllerActivity.Results] - reached[RaceControllerActivity.Finished], 1.99f, 2.02f);
            Assert.False(Object.FindObjectOfType<MobileControlRigSetup>().bikeTiltRight.activeSelf);

            // Three logo letters at 1 s and three time pickups at 0.15 s come off the final time:
            // 100 s would give 96.55 s.
            float time = player.FinalTime, total = time - 3 * 1f - 3 * 0.15f;
            Assert.Contains("textResultsPositionValue: 1st", shown);
            Assert.Contains("textResultsRalleriaBonusValue: 3", shown);
            Assert.Contains("textResultsTimeBonusValue: 3", shown);
            Assert.Contains("textResultsPositionTime: " + LapSpan(time), shown);
            Assert.Contains("textResultsTotalTime: " + LapSpan(total), shown);
            Assert.Contains("textProgressInfo: You won! The next track is now unlocked.", shown);
            StageData saved;
            // The stage file on disk must record the pass, the unlock, the progress track and the
            // bonus-reduced best time.
            Assert.True(Utilities.FileSerializer.DeSerialize("stage.dat", Utilities.SaveMode.Normal, out saved));
            Assert.True(saved.Y15.Malaysia.Passed);
            Assert.False(saved.Y15.Indonesia.Locked);
            Assert.Equal(TrackLocation.Indonesia, saved.ProgressTrack);
            Assert.Equal(total, saved.Y15.Malaysia.BestTime);

            Assert.True(Field<Button>(Object.FindObjectOfType<UIMenuResults>(), "buttonNavigationContinue").interactable);
            Run("press UIMenuResults.OnClick buttonNavigationContinue");
            Run("wait 1");
            Assert.Equal("TrackIndonesia", Engine.CurrentScene);
            Assert.Contains("textStartRaceHeader: Welcome to Indonesia", Run("show"));
            // Continue keeps the Y15 and goes on to Indonesia's start prompt.
            Assert.StartsWith("Y15_Race", Rider("Player").name);
        }

        [Fact]
        public void ResultsNameThePositionTakeOffTheBonusesAndContinueOnTheNewBike()
        {
            ToStartPrompt();
            UIMenuResults results = Object.FindObjectOfType<UIMenuResults>();
            // Position suffixes: 11 takes th, not st.
            int[] positions = { 2, 3, 11 };
            string[] shownAs = { "2nd", "3rd", "11th" };
            for (int i = 0; i < positions.Length; i++)
            {
                results.Show(positions[i], 95f, 3, 10);
                Assert.Equal(shownAs[i], Field<Text>(results, "textResultsPositionValue").text);
            }
            string shown = Run("show");
            // 95 s less 3 letters at 1 s and 10 pickups at 0.15 s: 95 − 3 − 1.5 = 90.5 s, shown as
            // 01:30.50.
            Assert.Contains("textResultsPositionTime: 01:35.00", shown);
            Assert.Contains("textResultsRalleriaBonusTime: -00:03.00", shown);
            Assert.Contains("textResultsTimeBonusTime: -00:01.50", shown);
            Assert.Contains("textResultsTotalTime: 01:30.50", shown);

            RaceController before = Manager.Game.RaceController;
            Run("press UIMenuResults.OnClick buttonNavigationReplay");
            Assert.Equal("TrackMalaysia", Engine.CurrentScene);
            // Replay reloads the track with a new RaceController.
            Assert.NotSame(before, Manager.Game.RaceController);

            // A win on the Y15's last track, as its race would report it: Continue takes the R25 to Malaysia.
            Module.Stages.Data.ProgressTrack = TrackLocation.Japan;
            Module.Stages.Data.CurrentTrack = TrackLocation.Japan;
            results = Object.FindObjectOfType<UIMenuResults>();
            results.Show(1, 95f, 0, 0);
            Assert.Contains("textProgressInfo: You won on every track! A new bike is now unlocked.", Run("show"));
            Run("press UIMenuResults.OnClick buttonNavigationContinue");
            Run("wait 1");
            Assert.Equal("TrackMalaysia", Engine.CurrentScene);
            Assert.StartsWith("R25_Race", Rider("Player").name);
            // The canvas highlight switches to the R25's colour.
            Assert.Equal(UIColor32.R25, Manager.Canvas.CurrentHilight);
        }

        // ---- 8. Engine-driven pieces ----

        [Fact]
        public void RaceNumberPutsOneNumberTextureOnAllThreePlates()
        {
            // Builds a bike from the Y15_Race prefab outside any scene.
            GameObject bike = (GameObject)Object.Instantiate(Resources.Load("Bikes/Y15_Race", typeof(GameObject)));
            RaceNumber number = bike.GetComponent<RaceNumber>();
            // Nothing in the game calls SetNumber: a scene's setup would.
            number.SetNumber(7);
            // All three plates must share the same texture object, not copies.
            Texture front = number.frontPlate.renderer.material.GetTexture("_MainTex");
            Assert.Same(front, number.rearPlateLeft.renderer.material.GetTexture("_MainTex"));
            Assert.Same(front, number.rearPlateRight.renderer.material.GetTexture("_MainTex"));
            Color[] seven = ((Texture2D)front).GetPixels();
            // The number texture holds both white and black pixels.
            Assert.Contains(Color.white, seven);
            Assert.Contains(new Color(0f, 0f, 0f, 1f), seven);
            // The string form must draw a different texture, again shared by the plates.
            number.SetNumber("12");
            Texture twelve = number.frontPlate.renderer.material.GetTexture("_MainTex");
            Assert.NotEqual(seven, ((Texture2D)twelve).GetPixels());
            Assert.Same(twelve, number.rearPlateRight.renderer.material.GetTexture("_MainTex"));
        }

        [Fact]
        public void TimerPausesRestartsStopsAndFormatsItsTime()
        {
            Timer timer = new GameObject("Timer").AddComponent<Timer>();
            List<Timer.TimerActivity> events = new List<Timer.TimerActivity>();
            timer.OnTimer += events.Add;
            timer.InitTimer();
            timer.StartTimer();
            // 77 frames at 1/60 s is 1.283 s; the 60 paused frames add nothing, so it shows as
            // 00:01.28, or 00:00:01.2 at one decimal.
            Engine.Run(77);
            timer.PauseTimer();
            Engine.Run(60);
            Assert.Equal("00:01.28", timer.CurrentLapFormatted());
            Assert.Equal("00:00:01.2", timer.CurrentTimeFormatted());
            Assert.Equal("1.28", timer.CurrentTimeFormatted(2));
            timer.RestartTimer();
            Engine.Run(60);
            // RestartTimer resumes: 77 + 60 = 137 frames, 137/60 ≈ 2.283 s.
            Assert.Equal(137f / 60f, timer.CurrentTime(), 3);
            float stoppedAt = 0f;
            timer.OnTimer += activity => stoppedAt = activity == Timer.TimerActivity.Stopped ? timer.CurrentTime() : stoppedAt;
            timer.StopTimer();
            Assert.Equal(137f / 60f, stoppedAt, 3);
            // After StopTimer a further StartTimer leaves the timer stopped at the same time.
            timer.StartTimer();
            Engine.Run(30);
            Assert.Equal(137f / 60f, timer.CurrentTime(), 3);
            Assert.False(timer.isRunning);

            timer.ResetTimer();
            // A 2 s countdown: 30 frames leave 1.5 s; 91 more make 121 frames, past 120, so it
            // stops at zero with TimesUp.
            timer.InitTimer(2f);
            timer.StartTimer();
            Engine.Run(30);
            Assert.Equal("1.5", timer.CountdownTimeFormatted(1));
            Assert.Equal("00:00:01.5", timer.CurrentCountdownFormatted());
            Engine.Run(91);
            Assert.False(timer.isRunning);
            Assert.Equal("00:00:00.0", timer.CurrentCountdownFormatted());
            // The full order of activities across both runs of the timer.
            Assert.Equal(new[] { Timer.TimerActivity.Init, Timer.TimerActivity.Started, Timer.TimerActivity.Paused, Timer.TimerActivity.Restarted,
                Timer.TimerActivity.Stopped, Timer.TimerActivity.Reset, Timer.TimerActivity.Init, Timer.TimerActivity.Started, Timer.TimerActivity.TimesUp }, events);
        }

        [Fact]
        public void ScoringCountsTheBonusUpToItsTotal()
        {
            Scoring score = new GameObject("Scoring").AddComponent<Scoring>();
            // The shown bonus climbs towards 200 in steps: 108 after one frame, 161 after two, 199
            // after forty and 200 within five more, padded to four digits.
            score.AddTimeBonus(200);
            Engine.Step();
            Assert.Equal(108, score.TimeBonus());
            Engine.Step();
            Assert.Equal(161, score.TimeBonus());
            Engine.Run(38);
            Assert.Equal(199, score.TimeBonus());
            Engine.Run(5);
            Assert.Equal("0200", score.TimeBonusFormatted(4));
        }

        [Fact]
        public void SampleCarScriptsRunOnACar()
        {
            CarController car = null;
            Wheel wheel = null;
            Transform mudguard = null, suspension = null;
            GameObject trail = null;
            // Builds a car, one wheel and its parts in a single Build call.
            Engine.Build(() =>
            {
                car = new GameObject("Car").AddComponent<CarController>();
                car.gameObject.AddComponent<Rigidbody>();
                car.gameObject.AddComponent<CarUserControl>();
                car.gameObject.AddComponent<CarSelfRighting>();
                wheel = Part("Wheel", car.transform, new Vector3(1f, 0.4f, 1.5f)).gameObject.AddComponent<Wheel>();
                wheel.wheelModel = Part("WheelModel", wheel.transform, Vector3.zero);
                mudguard = Part("Mudguard", car.transform, new Vector3(1.2f, 0.9f, 1.5f));
                mudguard.gameObject.AddComponent<Mudguard>().wheel = wheel;
                suspension = Part("Suspension", car.transform, new Vector3(0.8f, 0.5f, 1.5f));
                suspension.gameObject.AddComponent<Suspension>().wheel = wheel;
                trail = Part("SkidTrail", wheel.transform, Vector3.zero).gameObject;
                trail.AddComponent<Renderer>();
                SkidTrail skid = trail.AddComponent<SkidTrail>();
                // The skid trail persists 1 s, then fades over 2 s.
                SetField(skid, "persistTime", 1f);
                SetField(skid, "fadeDuration", 2f);
            });
            Engine.SetAxis("Horizontal", 1f);
            Engine.SetAxis("Vertical", 1f);
            Engine.RunSeconds(2f);
            // Full steering reaches the car's 25° limit, and full throttle moves it over 10 m in 2
            // s.
            Assert.Equal(25f, car.CurrentSteerAngle);
            Assert.True(car.transform.position.z > 10f);
            // The car turned a quarter: the mudguard stays over its wheel, its offset turned with the car.
            car.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Engine.Step();
            Assert.Equal(25f, mudguard.localEulerAngles.y, 3);
            Assert.InRange((mudguard.position - wheel.wheelModel.position - car.transform.rotation * new Vector3(0.2f, 0.5f, 0f)).magnitude, 0f, 1e-4f);
            // The suspension keeps its local position.
            Assert.Equal(new Vector3(0.8f, 0.5f, 1.5f), suspension.localPosition);

            // Detached from the wheel, the trail is fading at 2.5 s and destroyed by 4.5 s.
            trail.transform.SetParent(null);
            Engine.RunSeconds(2.5f);
            Assert.InRange(trail.GetComponent<Renderer>().material.color.a, 0.2f, 0.8f);
            Engine.RunSeconds(2f);
            Assert.True(trail == null);

            Engine.SetAxis("Vertical", 0f);
            Vector3 at = car.transform.position;
            // Upside down with throttle off: still inverted after 2.5 s and righted within one
            // more second.
            car.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
            Engine.RunSeconds(2.5f);
            Assert.True(car.transform.up.y < 0f);
            Engine.RunSeconds(1f);
            Assert.True(car.transform.up.y > 0f);
        }

        static Transform Part(string name, Transform parent, Vector3 localPosition)
        {
            Transform t = new GameObject(name).transform;
            // worldPositionStays is false, so the local position is set relative to the parent.
            t.SetParent(parent, false);
            t.localPosition = localPosition;
            return t;
        }
    }
}
