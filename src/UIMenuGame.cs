/*
 * Drives the in-race HUD. It listens for the race controller's activity and player events to move
 * between the start prompt, the start lights, the live HUD and the results panel. It fills the HUD
 * from the scene's telemetry and from the controller's placings, timer and score. Start shows the
 * start prompt, and the Yes button calls StartRace, after which Standby, Countdown, Started and
 * Results activities arrive in OnRaceController. Countdown sets displayActive, which lets
 * LateUpdate refresh the text every displayDelay seconds, while Update handles the Escape/Return
 * pause popup and sets the rpm and boost sliders every frame. The player entry and placing cached
 * by LateUpdate are reused by the lap handler and the final results.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using RaceController = Ralleria.Race.RaceController;
using RaceControllerActivity = Ralleria.Race.RaceControllerActivity;
using RaceId = Ralleria.Race.RaceId;
using RaceTelemetry = Ralleria.Race.RaceTelemetry;

public class UIMenuGame : MonoBehaviour
{
    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // The UI Canvases:

    [SerializeField]
    private UICanvasSwitcher canvasGame;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // The Race UI Elements:

    [SerializeField]
    private Text textRaceLap;
    [SerializeField]
    private Text textRacePlacing;

    [SerializeField]
    private Text textRaceLapValue;
    [SerializeField]
    private Text textRacePlacingValue;
    [SerializeField]
    private Text textRaceBonusValue;

    [SerializeField]
    private Text textSpeedUnits;
    [SerializeField]
    private Text textRpmUnits;

    [SerializeField]
    private Text textSpeedValue;
    [SerializeField]
    private Text textGearValue;

    [SerializeField]
    private Slider sliderRpm;
    
    [SerializeField]
    private Text textTimerBestLap;
    [SerializeField]
    private Text textTimerCurrent;

    [SerializeField]
    private Text textTimerBestLapValue;
    [SerializeField]
    private Text textTimerCurrentValue;

    [SerializeField]
    private Slider sliderBoost;
    [SerializeField]
    private Slider sliderDamage;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // The Lights UI Element:

    [SerializeField]
    private UICanvasSwitcher canvasLights;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // The StartRace UI Element:

    [SerializeField]
    private UICanvasSwitcher canvasStartRace;

    [SerializeField]
    private Text textStartRaceHeader;
    [SerializeField]
    private Text textStartRaceInfo;

    [SerializeField]
    private Button buttonStartYes;
    [SerializeField]
    private Button buttonStartNo;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // Components that Adjust the Race UI:

    private RaceLogo raceLogo;
    /// <summary>
    /// Found by FindObjectOfType in Start, so it is whichever RaceTelemetry the scene holds, or
    /// null if there is none; LateUpdate checks it before use.
    /// </summary>
    private RaceTelemetry raceTelem;
    private RaceLights raceLights;

    /// <summary>
    /// Sibling component on this GameObject; Update puts it into standby when the return popup
    /// opens, and OnRaceController reveals it on Results.
    /// </summary>
    private UIMenuResults panelResults;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // Update of display information happens on a delay for performance:

    private bool displayActive;
    /// <summary>
    /// Seconds between HUD text refreshes in LateUpdate; at 0.2 the text updates about five times a
    /// second.
    /// </summary>
    private float displayDelay = 0.2f;
    /// <summary>
    /// Time.time after which LateUpdate next refreshes; it is advanced only after a refresh that
    /// found telemetry.
    /// </summary>
    private float displayNext = 0f;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // Race data holders:

    private float lastLapTime = 0f;
    /// <summary>
    /// Latest placings entry flagged IsPlayer, cached by LateUpdate; its FinalTime and
    /// CurrentBestLapTime feed the results panel and the best-lap label.
    /// </summary>
    private RaceId player;
    /// <summary>
    /// Highest lap number already handled, so each lap crossing updates the lap label and resets
    /// lastLapTime once.
    /// </summary>
    private int laps;
    private float speed;
    /// <summary>
    /// Telemetry speed (km/h or mph) is scaled by this before it is shown. For example, 108 km/h
    /// shows as "72".
    /// </summary>
    private float speedReductionFactor = 0.667f;

    private float speedUnitsMultiplier;
    /// <summary>
    /// One-based placing of the player from the last LateUpdate scan, e.g. index 0 in
    /// CurrentPlacings gives 1.
    /// </summary>
    private int currentPosition;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

    #region Initializing

    private void OnEnable()
    {
        // These events are reached through their types, so they are static; pairing each += here
        // with a -= in OnDisable stops them calling into this component after it is disabled or
        // destroyed.
        Managers.LanguageManager.OnLanguageChanged += OnLanguageChanged;
        Collectable.OnLogoCollected += OnLogoCollected;

        RaceController.OnRaceController += OnRaceController;
        RaceController.OnRaceControllerPlayer += OnRaceControllerPlayer;
    }

    private void OnDisable()
    {
        Managers.LanguageManager.OnLanguageChanged -= OnLanguageChanged;
        Collectable.OnLogoCollected -= OnLogoCollected;

        RaceController.OnRaceController -= OnRaceController;
        RaceController.OnRaceControllerPlayer -= OnRaceControllerPlayer;
    }

    private void Start()
    {
        // Unity runs OnEnable before Start, so OnLanguageChanged is already subscribed when the
        // language refresh is requested here.
        Managers.Manager.Language.Refresh();
        raceLogo = this.gameObject.GetComponent<RaceLogo>();
        raceTelem = FindObjectOfType<RaceTelemetry>();
        raceLights = this.gameObject.GetComponent<RaceLights>();

        // The first HUD refresh cannot happen before displayDelay has passed, and none happens at
        // all until Countdown sets displayActive.
        displayNext = Time.time + displayDelay;
        panelResults = this.gameObject.GetComponent<UIMenuResults>();

        // The Yes button is tinted with the canvas manager's current highlight colour before the
        // start prompt is shown.
        buttonStartYes.GetComponentInChildren<Image>().color = Managers.Manager.Canvas.CurrentHilight;
        canvasStartRace.Show();
    }

    #endregion

    #region Update

    private void Update()
    {
        // With the popup open, Escape closes it and resumes the race, returning early so the
        // sliders skip this frame. With no popup, Escape or Return puts the results panel in
        // standby, opens the return-to-menu popup with ReturnCallback and pauses the race.
        if (Managers.Manager.Canvas.IsShowing)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Managers.Manager.Canvas.HidePopup();
                Managers.Manager.Game.RaceController.PauseRace(false);
                return;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return))
        {
            Managers.Manager.Audio.PlayMenuChange();

            panelResults.Standby();

            Managers.Manager.Canvas.ShowPopup(
                Managers.Manager.Language.GetString("messagePopupHeader"),
                Managers.Manager.Language.GetString("messagePopupReturn"),
                Managers.Manager.Language.GetString("buttonOkay"),
                ReturnCallback
            );

            Managers.Manager.Game.RaceController.PauseRace(true);                                  
        }

        // Rpm and boost sliders are set every frame, unlike the throttled text in LateUpdate.
        sliderRpm.value = raceTelem.Rpm();
        sliderBoost.value = raceTelem.Boost();
    }

    private void LateUpdate()
    {
        if (!displayActive)
            return;

        // Example: with six placings and the player at index 2, currentPosition becomes 3 and the
        // label reads "3 / 6". If no entry is flagged IsPlayer, player and currentPosition keep
        // their previous values.
        if (Time.time > displayNext)
        {
            int max = Managers.Manager.Game.RaceController.CurrentPlacings.Count;

            for (int i = 0; i < max; i++)
            {
                if (Managers.Manager.Game.RaceController.CurrentPlacings[i].IsPlayer)
                {
                    player = Managers.Manager.Game.RaceController.CurrentPlacings[i];
                    currentPosition = i + 1;
                    break;
                }
            }

            // displayNext moves forward only inside this block, so while there is no telemetry the
            // placings scan repeats every frame.
            if (raceTelem)
            {
                speed = raceTelem.Speed() * speedReductionFactor;

                // The telemetry already converts to the units setting. The units label is set in
                // OnLanguageChanged.
                textSpeedValue.text = speed.ToString("F0");

                textGearValue.text = raceTelem.Gear();

                sliderDamage.value = raceTelem.Damage();

                // Current lap time is the race timer minus the time at the last lap crossing; e.g.
                // 95.5 - 62.0 gives 33.5 s, shown as "00:33.50".
                textTimerCurrentValue.text = this.BuildLapSpan(Managers.Manager.Game.RaceController.CurrentTimer.CurrentTime() - lastLapTime);

                textRaceBonusValue.text = Managers.Manager.Game.RaceController.CurrentScore.TimeBonusFormatted(4);
                textRacePlacingValue.text = currentPosition + " / " + max;

                displayNext = Time.time + displayDelay;
            }
        }
    }

    #endregion

    #region Public Methods

    public void OnClick(Button button)
    {
        Managers.Manager.Audio.PlayMenuChange();

        // Buttons are matched by reference against the serialized fields; any other button only
        // plays the menu sound.
        if (button == this.buttonStartYes)
        {
            canvasStartRace.Hide();
            canvasLights.Show();

            Managers.Manager.Game.RaceController.StartRace(); // start the game, which runs the lights then starts timer
        }
        else if (button == this.buttonStartNo)
        {
            // No hides the prompt and loads the main menu asynchronously without starting the
            // race.
            canvasStartRace.Hide();
            Managers.Manager.Scene.SetSceneAsync(Ralleria.Defaults.SceneNames.MenuMain);
        }
    }

    #endregion

    #region Private Methods

    private string CalcGear()
    {
        string gear = string.Empty;

        if (Modules.Module.Stages.Data.CurrentBike == Ralleria.Defaults.BikeClass.Y15)
        {
            if (speed == 0f)
                gear = "N";

            else if (speed <= 8.33)
                gear = "1";

            else if (speed <= 16.66)
                gear = "2";

            else if (speed <= 25)
                gear = "3";

            else if (speed <= 30.55)
                gear = "4";

            else
                gear = "5";
        }
        else if (Modules.Module.Stages.Data.CurrentBike == Ralleria.Defaults.BikeClass.R25)
        {
            if (speed == 0f)
                gear = "N";

            else if (speed <= 11.11)
                gear = "1";

            else if (speed <= 19.44)
                gear = "2";

            else if (speed <= 27.77)
                gear = "3";

            else if (speed <= 33.33)
                gear = "4";

            else
                gear = "5";
        }
        else
        {
            gear = raceTelem.Gear();
        }

        return gear;
    }

    /// <summary>
    /// Formats seconds as minutes, seconds and hundredths; e.g. 75.456 s has 456 ms, so 45
    /// hundredths, giving "01:15.45". TimeSpan.Minutes is only the minutes component, so whole
    /// hours are dropped: 3675 s shows as "01:15.00".
    /// </summary>
    private string BuildLapSpan(float secs)
    {
        TimeSpan ts = TimeSpan.FromSeconds(secs);
        int hs = ts.Milliseconds / 10;

        return string.Format(
            "{0:D2}:{1:D2}.{2:D2}",
            ts.Minutes,
            ts.Seconds,
            hs
        );
    }

    private void PauseCallback(bool okay)
    {
        Managers.Manager.Game.RaceController.PauseRace(false); // sets time back to 1
    }

    /// <summary>
    /// Bound to the return popup: confirming loads the main menu asynchronously, any other answer
    /// resumes the race.
    /// </summary>
    private void ReturnCallback(bool okay)
    {
        if (okay)
        {
            Managers.Manager.Scene.SetSceneAsync(Ralleria.Defaults.SceneNames.MenuMain);
        }
        else
        {
            Managers.Manager.Game.RaceController.PauseRace(false); // sets time back to 1
        }
    }

    #endregion

    #region Event Handlers

    private void OnRaceController(Ralleria.Race.RaceControllerActivity activity)
    {
        // Activities not listed here are ignored.
        switch (activity)
        {
            case (RaceControllerActivity.Standby):
                canvasGame.Show();
                break;

            case (RaceControllerActivity.Countdown):
                // Countdown is the point where the throttled HUD refresh in LateUpdate starts.
                displayActive = true;
                raceLights.SetOn();
                break;           

            case (RaceControllerActivity.Started):
                raceLights.SetOff();
                // WaitForSeconds runs on scaled time, so a pause within that second delays hiding
                // the lights canvas.
                StartCoroutine(DelayAndHide(1f));
                break;

            case (RaceControllerActivity.Results):
                canvasGame.Hide();
                // Position and player come from the most recent LateUpdate scan rather than a
                // fresh look at the placings.
                panelResults.Show(currentPosition, player.FinalTime, raceLogo.Collected(), Managers.Manager.Game.RaceController.CurrentScore.TimeBonus());

                Managers.Manager.Audio.PlayRaceFinish();

                break;
        }
    }

    private IEnumerator DelayAndHide(float t)
    {
        yield return new WaitForSeconds(t);

        canvasLights.Hide();
    }

    private void OnRaceControllerPlayer(RaceId bike)
    {
        // Example with TotalLaps 3: CurrentLap 2 shows "2 / 3", and CurrentLap 3 shows "Final".
        // Both branches need a lap above laps, so repeated events for the same lap change neither
        // the label nor lastLapTime.
        if (bike.CurrentLap > laps && bike.CurrentLap < Managers.Manager.Game.RaceController.TotalLaps)
        {
            textRaceLapValue.text = bike.CurrentLap.ToString() + " / " + Managers.Manager.Game.RaceController.TotalLaps.ToString();            
            laps = bike.CurrentLap;
            // The current lap's timer starts again from this crossing.
            lastLapTime = Managers.Manager.Game.RaceController.CurrentTimer.CurrentTime();
        }
        else if (bike.CurrentLap > laps && bike.CurrentLap >= Managers.Manager.Game.RaceController.TotalLaps)
        {
            textRaceLapValue.text = "Final";           
            laps = bike.CurrentLap;
            lastLapTime = Managers.Manager.Game.RaceController.CurrentTimer.CurrentTime();
        }

        // Best lap comes from the cached player entry, not from the bike argument; a value of zero
        // or less clears the label.
        if (player.CurrentBestLapTime > 0f)    
            textTimerBestLapValue.text = this.BuildLapSpan(player.CurrentBestLapTime);
        else
            textTimerBestLapValue.text = string.Empty;
    }

    private void OnLogoCollected(int index)
    {
        raceLogo.SetLogo(index);
    }

    /// <summary>
    /// Sets every fixed label of the HUD and start prompt from the language manager; the speed unit
    /// label follows the Metric or other units preference, and the start header appends the current
    /// track's name.
    /// </summary>
    private void OnLanguageChanged()
    {
        textRaceLap.text = Managers.Manager.Language.GetString("labelRaceLap");
        textRacePlacing.text = Managers.Manager.Language.GetString("labelRacePlacing");

        if (Managers.Manager.Preference.Data.Units == Ralleria.Defaults.UnitSetting.Metric)        
            textSpeedUnits.text = Managers.Manager.Language.GetString("labelRaceKmh");
        else
            textSpeedUnits.text = Managers.Manager.Language.GetString("labelRaceMph");

        textRpmUnits.text = Managers.Manager.Language.GetString("labelRaceRpm");

        textTimerBestLap.text = Managers.Manager.Language.GetString("labelTimerBestLap");
        textTimerCurrent.text = Managers.Manager.Language.GetString("labelTimerCurrent");

        textStartRaceHeader.text = Managers.Manager.Language.GetString("textStartRaceHeader") + " " + Modules.Module.Stages.Data.CurrentTrack.ToString();
        textStartRaceInfo.text = Managers.Manager.Language.GetString("textStartRaceInfo");

        buttonStartYes.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonYes");
        buttonStartNo.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonMenu");
    }


    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    #endregion

    #region Private Helper Methods

    private float Convert_Mph_To_Ms(float value)
    {
        return ClampZero(value * 0.44704f);
    }

    private float Convert_Ms_Mph(float value)
    {
        return ClampZero(value * 2.237f);
    }

    private float Convert_Kmh_To_Ms(float value)
    {
        return ClampZero(value * 0.277778f);
    }

    private float Convert_Ms_Kmh(float value)
    {
        return ClampZero(value * 3.599f);
    }

    private float ClampZero(float value)
    {
        return (value < 0f) ? 0f : value;
    }

    #endregion
    
}
