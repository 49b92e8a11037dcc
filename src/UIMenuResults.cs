/*
 * Shows the end-of-race results. Show fills the time breakdown, subtracts the logo and time
 * bonuses from the race time, and asks the Stages module whether the result unlocks progress
 * before playing the reveal animation. The progress outcome decides the info message, the total's
 * background and whether Continue is usable. Continue copies the unlocked bike and track into the
 * current selection and loads that track's scene, while Menu leaves and Replay restarts. A first
 * place also records the bonus-adjusted time and, when the Stages module accepts it, sends it
 * through the ParseWrapper module.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuResults : MonoBehaviour
{
    /// <summary>
    /// Animator for the panel; Standby and Show play its named states.
    /// </summary>
    [SerializeField]
    private Animator panelResults;


    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    [SerializeField]
    private Text textResultsHeader;
    [SerializeField]
    private Text textResultsPosition;
    [SerializeField]
    private Text textResultsRalleriaBonus;
    [SerializeField]
    private Text textResultsTimeBonus;
    [SerializeField]
    private Text textResultsTotal;

    [SerializeField]
    private Text textResultsPositionValue;
    [SerializeField]
    private Text textResultsRalleriaBonusValue;
    [SerializeField]
    private Text textResultsTimeBonusValue;

    [SerializeField]
    private Text textResultsPositionTime;
    [SerializeField]
    private Text textResultsRalleriaBonusTime;
    [SerializeField]
    private Text textResultsTimeBonusTime;
    [SerializeField]
    private Text textResultsTotalTime;

    [SerializeField]
    private UIImageSwitch totalBackground;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    [SerializeField]
    private Text textProgressInfo;

    [SerializeField]
    private Button buttonNavigationMenuMain;
    [SerializeField]
    private Button buttonNavigationReplay;
    [SerializeField]
    private Button buttonNavigationContinue;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    [Header("Bonus Times")]

    [SerializeField]
    private float logoCollectable = 1f;

    /// <summary>
    /// Seconds deducted per collected logo (logoCollectable) and per time-bonus unit (this field);
    /// both can be changed in the Inspector.
    /// </summary>
    [SerializeField]
    private float timeCollectable = 0.15f;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    #region While Events Are Running

    private void OnEnable()
    {
        Managers.LanguageManager.OnLanguageChanged += OnLanguageChanged;
    }

    private void OnDisable()
    {
        Managers.LanguageManager.OnLanguageChanged -= OnLanguageChanged;
    }

    #endregion

    #region Standard Unity Methods

    private void Start()
    {
        Managers.Manager.Language.Refresh();

        buttonNavigationContinue.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;
        // Continue stays disabled until Show reports a new track or a new bike.
        buttonNavigationContinue.interactable = false;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Menu and Continue load asynchronously; Replay restarts the current scene.
    /// </summary>
    public void OnClick(Button button)
    {
        Managers.Manager.Audio.PlayMenuChange();

        if (button == this.buttonNavigationMenuMain)
        {
            // load the main menu
            Managers.Manager.Scene.SetSceneAsync(Ralleria.Defaults.SceneNames.MenuMain);
        }
        else if (button == this.buttonNavigationReplay)
        {
            // load this scene again
            Managers.Manager.Scene.RestartScene();
        }
        else if (button == this.buttonNavigationContinue)
        {
            // update the current*things and load the track
            Modules.Module.Stages.Data.CurrentBike = Modules.Module.Stages.Data.ProgressBike;
            // The current bike, the stored bike preference and the current track all take the
            // progress values before the highlight colour is refreshed and the scene is chosen.
            Managers.Manager.Preference.Data.CurrentBikeClass = Modules.Module.Stages.Data.ProgressBike;
            Modules.Module.Stages.Data.CurrentTrack = Modules.Module.Stages.Data.ProgressTrack;
            Managers.Manager.Canvas.SetCurrentHilight();

            Ralleria.Defaults.SceneNames nextLoad;

            // Any track other than Indonesia or Japan loads the Malaysia scene.
            if (Modules.Module.Stages.Data.CurrentTrack == Ralleria.Defaults.TrackLocation.Indonesia)
                nextLoad = Ralleria.Defaults.SceneNames.TrackIndonesia;
            else if (Modules.Module.Stages.Data.CurrentTrack == Ralleria.Defaults.TrackLocation.Japan)
                nextLoad = Ralleria.Defaults.SceneNames.TrackJapan;
            else
                nextLoad = Ralleria.Defaults.SceneNames.TrackMalaysia;

            Managers.Manager.Scene.SetSceneAsync(nextLoad);
        }
    }

    /// <summary>
    /// Called by the race HUD when its return popup opens.
    /// </summary>
    public void Standby()
    {
        panelResults.Play("Results_standby");
    }

    /// <summary>
    /// Example with the default rates: raceTime 125.5, 3 logos and 20 time bonus deduct 3 s and 3
    /// s, so the rows read "02:05.50", "-00:03.00", "-00:03.00" and the total reads "01:59.50".
    /// </summary>
    public void Show(int racePosition, float raceTime, int logoBonus, int timeBonus)
    {
        textResultsPositionValue.text = this.BuildPosition(racePosition);
        textResultsRalleriaBonusValue.text = logoBonus.ToString();
        textResultsTimeBonusValue.text = timeBonus.ToString();

        float tsbLogoBonus = logoBonus * logoCollectable;
        float tsbTimeBonus = timeBonus * timeCollectable;
        float tsbRaceTime = raceTime - tsbLogoBonus - tsbTimeBonus;

        textResultsPositionTime.text = this.BuildLapSpan(raceTime);
        textResultsRalleriaBonusTime.text = "-" + this.BuildLapSpan(tsbLogoBonus);
        textResultsTimeBonusTime.text = "-" + this.BuildLapSpan(tsbTimeBonus);
        textResultsTotalTime.text = this.BuildLapSpan(tsbRaceTime);

        // Progress is judged on the raw race time, while the best-time record below uses the
        // bonus-adjusted total.
        Ralleria.Defaults.UpgradedStage upgradeStatus = Modules.Module.Stages.UpgradeStage(racePosition, raceTime);
        
        // NewTrack and NewBike enable Continue; both completion outcomes highlight the total but
        // keep Continue off; any other outcome shows the default message with no highlight.
        switch (upgradeStatus)
        {
            case (Ralleria.Defaults.UpgradedStage.NewTrack):
                textProgressInfo.text = Managers.Manager.Language.GetString("labelProgressInfoTrack");
                totalBackground.Set(true);
                buttonNavigationContinue.interactable = true;
                break;

            case (Ralleria.Defaults.UpgradedStage.NewBike):
                textProgressInfo.text = Managers.Manager.Language.GetString("labelProgressInfoBike");
                totalBackground.Set(true);
                buttonNavigationContinue.interactable = true;
                break;

            case (Ralleria.Defaults.UpgradedStage.Completed_All):
                textProgressInfo.text = Managers.Manager.Language.GetString("labelProgressInfoCompletedAll");
                totalBackground.Set(true);
                buttonNavigationContinue.interactable = false;
                break;

            case (Ralleria.Defaults.UpgradedStage.Completed_Stage):
                textProgressInfo.text = Managers.Manager.Language.GetString("labelProgressInfoCompletedStage");
                totalBackground.Set(true);
                buttonNavigationContinue.interactable = false;
                break;

            default:
                textProgressInfo.text = Managers.Manager.Language.GetString("labelProgressInfoDefault");
                totalBackground.Set(false);
                buttonNavigationContinue.interactable = false;
                break;
        }

        panelResults.Play("Results_reveal");

        // Only a first place is recorded, and the result is sent only when UpdateRaceTime returns
        // true.
        if (racePosition == 1)
        {
            if (Modules.Module.Stages.UpdateRaceTime(tsbRaceTime))
                Modules.Module.ParseWrapper.SendRaceResult(Modules.Module.Stages.Data.CurrentTrack, Modules.Module.Stages.Data.CurrentBike, tsbRaceTime);
        }
            
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Same minutes, seconds and hundredths format as the race HUD, e.g. 119.5 gives "01:59.50".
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

    /// <summary>
    /// Example: 1 gives "1st" and 3 gives "3rd"; any index of 4 or more uses the last entry, so 7
    /// gives "7th".
    /// </summary>
    private string BuildPosition(int index)
    {
        // all special num ends
        string[] end = { 

            "xx",
            "st",
            "nd", 
            "rd", 
            "th",
        };

        int suffix = index;

        if (suffix >= end.Length)
            suffix = end.Length - 1;

        return string.Format(
            "{0}{1}",
            index,
            end[suffix]
        );
    }

    #endregion

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    #region Event Handlers

    private void OnLanguageChanged()
    {
        // Also resets textProgressInfo to the default message, replacing any outcome text Show
        // set.
        textResultsHeader.text = Managers.Manager.Language.GetString("labelResultsHeader");
        textResultsPosition.text = Managers.Manager.Language.GetString("labelResultsPosition");
        textResultsRalleriaBonus.text = Managers.Manager.Language.GetString("labelResultsRalleriaBonus");
        textResultsTimeBonus.text = Managers.Manager.Language.GetString("labelResultsTimeBonus");
        textResultsTotal.text = Managers.Manager.Language.GetString("labelResultsTotal");

        textProgressInfo.text = Managers.Manager.Language.GetString("labelProgressInfoDefault");

        buttonNavigationMenuMain.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonMenu");
        buttonNavigationReplay.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonReplay");
        buttonNavigationContinue.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonContinue");
    }

    #endregion
}
