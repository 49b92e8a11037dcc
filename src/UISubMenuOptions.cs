/*
 * Runs an options screen with four tabbed panels, keeping a snapshot of every setting so the
 * screen can either commit changes or roll them back. Init copies the current language,
 * preferences and audio levels into cached and revert fields, refreshes every label and shows the
 * Main panel. Button and slider callbacks then change values. Language, steering, horizon, hand,
 * sensitivity and volumes take effect at once, while units and graphics stay in the cached fields
 * until Save. Close restores the snapshot and Save writes the cached fields and saves preferences;
 * both return to the parent menu, which is only looked up in Start. Language and canvas events,
 * subscribed only while enabled, relabel and recolor the controls.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralleria.Defaults;

public class UISubMenuOptions : MonoBehaviour
{
	//------------------------------------------------------------------------
	// OPTION MENU IDENTIFIERS
	//------------------------------------------------------------------------

	[SerializeField] private Text textOptionsHeader = null;
	/// <summary>
	/// The close button discards this visit's changes through RevertAllSettings, and the save
	/// button commits them through SaveSettings.
	/// </summary>
	[SerializeField] private Button buttonOptionsClose = null;
	[SerializeField] private Button buttonOptionsSave = null;

	/// <summary>
	/// These are the tab buttons. ShowCurrentPanel makes the one for the shown panel
	/// non-interactable, and HideAllPanels enables them all again.
	/// </summary>
	[SerializeField] private Button buttonOptionMain = null;
	[SerializeField] private Button buttonOptionSteering = null;
	[SerializeField] private Button buttonOptionVolumes = null;
	[SerializeField] private Button buttonOptionReset = null;

	//------------------------------------------------------------------------
	// OPTION MENU IDENTIFIERS
	//------------------------------------------------------------------------
	
	[SerializeField] private RectTransform panelMain = null;
	/// <summary>
	/// Panels are hidden by moving them to local y offScreen, not by deactivating their objects.
	/// </summary>
	[SerializeField] private RectTransform panelSteering = null;
	[SerializeField] private RectTransform panelVolumes = null;
	[SerializeField] private RectTransform panelReset = null;

	//------------------------------------------------------------------------
	// MAIN OPTION IDENTIFIERS
	//------------------------------------------------------------------------

	[SerializeField] private Text textLanguage = null;
	[SerializeField] private Text textUnits = null;
	[SerializeField] private Text textGraphics = null;

	/// <summary>
	/// Each setting button steps through its enum on click and shows the current choice in its
	/// child Text.
	/// </summary>
	[SerializeField] private Button buttonLanguage = null;
	[SerializeField] private Button buttonUnits = null;
	[SerializeField] private Button buttonGraphics = null;
	/// <summary>
	/// Describes the current graphics choice and is set together with the graphics button label.
	/// </summary>
	[SerializeField] private Text textGraphicsInfo = null;

	//------------------------------------------------------------------------
	// STEERING OPTION IDENTIFIERS
	//------------------------------------------------------------------------

	[SerializeField] private Text textSteering = null;
	[SerializeField] private Text textHorizon = null;
	[SerializeField] private Text textHand = null;
	[SerializeField] private Text textSensitivity = null;

	[SerializeField] private Button buttonSteering = null;
	[SerializeField] private Button buttonHorizon = null;
	/// <summary>
	/// Reads and writes the value Preference exposes through GetControllerSensitivity and
	/// SetControllerSensitivity, shown with two decimals.
	/// </summary>
	[SerializeField] private Slider sliderSensitivity = null;
	[SerializeField] private Button buttonSensitivityReset = null;
	/// <summary>
	/// This fill and the volume slider fills are tinted with the canvas highlight in
	/// OnCanvasRefresh.
	/// </summary>
	[SerializeField] private Image sliderSensitivityFill = null;
	[SerializeField] private Button buttonHand = null;
	[SerializeField] private Text textSensitivityValue = null;

	//------------------------------------------------------------------------
	// VOLUME OPTION IDENTIFIERS
	//------------------------------------------------------------------------

	[SerializeField] private Text textMusic = null;
	[SerializeField] private Text textRaceFx = null;
	[SerializeField] private Text textSoundFx = null;

	/// <summary>
	/// Volume sliders push each change straight to Audio, and their text shows the value times 100,
	/// rounded, through SliderVolumeValue.
	/// </summary>
	[SerializeField] private Slider sliderMusic = null;
	[SerializeField] private Slider sliderRaceFx = null;
	[SerializeField] private Slider sliderSoundFx = null;
	[SerializeField] private Image sliderMusicFill = null;
	[SerializeField] private Image sliderRaceFxFill = null;
	[SerializeField] private Image sliderSoundFxFill = null;

	[SerializeField] private Text textMusicValue = null;
	[SerializeField] private Text textRaceFxValue = null;
	[SerializeField] private Text textSoundFxValue = null;

	//------------------------------------------------------------------------
	// RESET OPTION IDENTIFIERS
	//------------------------------------------------------------------------

	[SerializeField] private Text textResetInfo = null;
	/// <summary>
	/// Opens a confirmation popup before stage progress is wiped, and is tinted a fixed red rather
	/// than the theme highlight.
	/// </summary>
	[SerializeField] private Button buttonReset = null;

	//------------------------------------------------------------------------
	// PRIVATE MEMBERS
	//------------------------------------------------------------------------

	private UIMenuMain parent;

	/// <summary>
	/// Holds the panel that ShowCurrentPanel brings on screen; SwapPanels compares against it to
	/// skip a swap to the panel already shown.
	/// </summary>
	private Panels currentPanel;
	/// <summary>
	/// Never assigned, so it stays 0 and the shown panel sits at local y 0.
	/// </summary>
	private float onScreen;
	/// <summary>
	/// HideAllPanels moves panels to this local y, 800 units above the shown position.
	/// </summary>
	private float offScreen = 800.0f;
	/// <summary>
	/// Stays true until Start runs, and OnValueChanged ignores slider events while it is set.
	/// </summary>
	private bool initOnly = true;

	public enum Panels
	{
		Main,
		Steering,
		Volumes,
		Reset
	}

	//------------------------------------------------------------------------
	// SETTINGS VALUES CACHE
	//------------------------------------------------------------------------

	private int language;
	/// <summary>
	/// Choices are cached as enum indices. Units and graphics live only here until SaveSettings
	/// writes them, while steering, horizon and hand are also written to preferences as they
	/// change.
	/// </summary>
	private int units;
	private int graphics;
	private int steering;
	private int horizon;
	private int hand;

	/// <summary>
	/// Init fills this snapshot, and RevertAllSettings restores it when the screen is closed
	/// without saving.
	/// </summary>
	private int revertLanguage;
	private int revertUnits;
	private int revertGraphics;
	private int revertSteering;
	private int revertHorizon;
	private int revertHand;
	private float revertTiltSensitivity;
	private float revertJoystickSensitivity;
	private float revertMusicVolume;
	private float revertRaceFxVolume;
	private float revertSoundFxVolume;

	//------------------------------------------------------------------------
	// SUBSCRIPTIONS
	//------------------------------------------------------------------------

	void OnEnable()
	{
		// Handlers are attached only while the object is enabled, and OnDisable removes the same
		// two, so re-enabling the menu doesn't add them a second time.
		Managers.LanguageManager.OnLanguageChanged += OnLanguageChanged;
		Managers.CanvasManager.OnCanvasRefresh += OnCanvasRefresh;
	}

	//------------------------------------------------------------------------
	// SUBSCRIPTIONS
	//------------------------------------------------------------------------

	void OnDisable()
	{
		Managers.LanguageManager.OnLanguageChanged -= OnLanguageChanged;
		Managers.CanvasManager.OnCanvasRefresh -= OnCanvasRefresh;
	}

	//------------------------------------------------------------------------
	// START
	//------------------------------------------------------------------------

	void Start()
	{
		// parent is looked up on this same GameObject. The close and save branches of OnClick call
		// it, so they need Start to have run.
		parent = this.gameObject.GetComponent<UIMenuMain>();
		// Clearing the flag lets OnValueChanged act on slider events from here on.
		initOnly = false;
	}

	//------------------------------------------------------------------------
	// INIT
	//------------------------------------------------------------------------

	public void Init()
	{
		// Caching must come first because the language, units and graphics refreshers read the
		// cached indices.
		CacheSettings();
		RefreshAllSettings();

		// Revert values are taken after the cache is filled, so they match what the screen showed
		// on opening.
		revertLanguage = language;
		revertUnits = units;
		revertGraphics = graphics;
		revertSteering = steering;
		revertHorizon = horizon;
		revertHand = hand;
		// Sensitivities and volumes are read from their managers because this class keeps no
		// cached copy of them.
		revertTiltSensitivity = Managers.Manager.Preference.Data.TiltSensitivity;
		revertJoystickSensitivity = Managers.Manager.Preference.Data.JoystickSensitivity;
		revertMusicVolume = Managers.Manager.Audio.MusicVolume;
		revertRaceFxVolume = Managers.Manager.Audio.RaceFxVolume;
		revertSoundFxVolume = Managers.Manager.Audio.SoundFxVolume;

		// Every visit opens on the Main panel, whichever panel was shown last.
		SetPanels();
	}

	//------------------------------------------------------------------------
	// BUTTON CLICK
	//------------------------------------------------------------------------

	public void OnClick(Button button)
	{
		// Close undoes the live changes before returning. A button that matches no branch does
		// nothing here.
		if (button == buttonOptionsClose)
		{
			Managers.Manager.Audio.PlayMenuBack();
			RevertAllSettings();
			parent.ShowParent();
		}
		else if (button == buttonOptionsSave)
		{
			Managers.Manager.Audio.PlayMenuChange();
			// The revert snapshot is left as it is, and the next Init takes a new one.
			SaveSettings();
			parent.ShowParent();
		}
		else if (button == buttonOptionMain)
		{
			Managers.Manager.Audio.PlayMenuClick();
			SwapPanels(Panels.Main);
		}
		else if (button == buttonOptionSteering)
		{
			Managers.Manager.Audio.PlayMenuClick();
			SwapPanels(Panels.Steering);
		}	
		else if (button == buttonOptionVolumes)
		{
			Managers.Manager.Audio.PlayMenuClick();
			SwapPanels(Panels.Volumes);
		}
		else if (button == buttonOptionReset)
		{
			Managers.Manager.Audio.PlayMenuClick();
			SwapPanels(Panels.Reset);
		}
	}

	//------------------------------------------------------------------------
	// BUTTON CLICK
	//------------------------------------------------------------------------

	public void OnSettingChange(Button button)
	{
		// The click sound plays for every button, including one that matches no branch.
		Managers.Manager.Audio.PlayMenuClick();

		if (button == buttonLanguage)
		{
			// Each cycle steps to the next index and wraps to 0 once it reaches the number of enum
			// names, so members are treated as numbered 0 to count-1. With two names, 1 steps to 2
			// and wraps to 0.
			language++;
			if (language >= System.Enum.GetNames(typeof(Vernacular)).Length)
			{
				language = 0;
			}
			// Language is applied at once, unlike units and graphics, and is put back on close
			// from revertLanguage.
			Managers.Manager.Language.Change((Vernacular)language);
			RefreshSettingLanguage();
		}
		else if (button == buttonUnits)
		{
			// Only the cached index and the label change here; preferences see the new units on
			// Save.
			units++;
			if (units >= System.Enum.GetNames(typeof(UnitSetting)).Length)
			{
				units = 0;
			}
			RefreshSettingUnits();
		}
		else if (button == buttonGraphics)
		{
			graphics++;
			if (graphics >= System.Enum.GetNames(typeof(GraphicSetting)).Length)
			{
				graphics = 0;
			}
			RefreshSettingGraphics();
		}
		else if (button == buttonSteering)
		{
			steering++;
			if (steering >= System.Enum.GetNames(typeof(SteeringControl)).Length)
			{
				steering = 0;
			}
			// Steering is written to preferences immediately because RefreshSettingSteering builds
			// its labels and sensitivity from preferences, not from the cached index. Horizon and
			// hand below follow the same rule.
			Managers.Manager.Preference.Data.Steering = (SteeringControl)steering;
			RefreshSettingSteering();
		}
		else if (button == buttonHorizon)
		{
			horizon++;
			if (horizon >= System.Enum.GetNames(typeof(HorizonControl)).Length)
			{
				horizon = 0;
			}
			Managers.Manager.Preference.Data.Horizon = (HorizonControl)horizon;
			RefreshSettingSteering();
		}
		else if (button == buttonHand)
		{
			hand++;
			if (hand >= System.Enum.GetNames(typeof(SteeringHand)).Length)
			{
				hand = 0;
			}
			Managers.Manager.Preference.Data.Hand = (SteeringHand)hand;
			RefreshSettingSteering();
		}
		else if (button == buttonSensitivityReset)
		{
			// The slider, the preference and the text are each set to 0 here so they agree, with
			// the text reading 0.00.
			sliderSensitivity.value = 0.0f;
			Managers.Manager.Preference.SetControllerSensitivity(0.0f);
			textSensitivityValue.text = (0.0f).ToString("F2");
		}
	}

	//------------------------------------------------------------------------
	// BUTTON CLICK RESET
	//------------------------------------------------------------------------

	public void OnClickReset(Button button)
	{
		if (button == buttonReset)
		{
			Managers.Manager.Audio.PlayMenuClick();
			// Progress is only reset in OnResetGameProgress once the popup reports a confirmation.
			Managers.Manager.Canvas.ShowPopup("Tornado Run 2", "Reset your game progress?", "Confirm", OnResetGameProgress);
		}
	}

	//------------------------------------------------------------------------
	// SLIDER CHANGED
	//------------------------------------------------------------------------

	public void OnValueChanged(Slider slider)
	{
		// bail because we're only initializing
		// the start value that triggers this.
		if (initOnly)
		{
			return;
		}

		// Slider changes apply immediately; closing without saving rolls them back from the revert
		// fields.
		if (slider == sliderSensitivity)
		{
			Managers.Manager.Preference.SetControllerSensitivity(slider.value);
			// Two decimals, so 0.5 shows as 0.50.
			textSensitivityValue.text = slider.value.ToString("F2");
		}
		else if (slider == sliderMusic)
		{
			Managers.Manager.Audio.SetMusicVolume(slider.value);
			textMusicValue.text = SliderVolumeValue(slider.value);
		}
		else if (slider == sliderRaceFx)
		{
			Managers.Manager.Audio.SetRaceFxVolume(slider.value);
			textRaceFxValue.text = SliderVolumeValue(slider.value);
		}
		else if (slider == sliderSoundFx)
		{
			Managers.Manager.Audio.SetSoundFxVolume(slider.value);
			textSoundFxValue.text = SliderVolumeValue(slider.value);
		}
	}

	//----------------------------------------------------------------
	// SLIDER VLAUE
	//----------------------------------------------------------------

	private string SliderVolumeValue(float val)
	{
		// Scales to a percentage and rounds with Convert.ToInt32, which sends halves to the even
		// integer. For example, 0.5 gives 50, and 0.125 gives 12.5, which becomes 12. The D format
		// prints the bare digits.
		return System.Convert.ToInt32(val * 100.0f).ToString("D");
	}

	//----------------------------------------------------------------
	// SET PANELS
	//----------------------------------------------------------------

	private void SetPanels()
	{
		// Main is forced before hiding and showing, so this always displays the first tab.
		currentPanel = Panels.Main;
		HideAllPanels();
		ShowCurrentPanel();
	}

	//----------------------------------------------------------------
	// SWAP PANELS
	//----------------------------------------------------------------

	private void SwapPanels(Panels panel)
	{
		// Selecting the panel already shown changes nothing.
		if (currentPanel == panel)
		{
			return;
		}
		currentPanel = panel;
		// Hiding everything first resets all positions and tab states, so ShowCurrentPanel only
		// brings back one panel; the reverse order would leave it hidden.
		HideAllPanels();
		ShowCurrentPanel();
	}

	//----------------------------------------------------------------
	// HIDE ALL PANELS
	//----------------------------------------------------------------

	private void HideAllPanels()
	{
		// Only y carries the offset, and x and z are set to 0 as well.
		panelMain.localPosition 	= new Vector3( 0.0f, offScreen, 0.0f );
		panelSteering.localPosition = new Vector3( 0.0f, offScreen, 0.0f );
		panelVolumes.localPosition 	= new Vector3( 0.0f, offScreen, 0.0f );
		panelReset.localPosition 	= new Vector3( 0.0f, offScreen, 0.0f );

		// All tabs are enabled here, and ShowCurrentPanel then disables the one for the shown
		// panel.
		buttonOptionMain.interactable = true;
		buttonOptionSteering.interactable = true;
		buttonOptionVolumes.interactable = true;
		buttonOptionReset.interactable = true;

	}

	//----------------------------------------------------------------
	// SHOW CURRENT PANELS
	//----------------------------------------------------------------

	private void ShowCurrentPanel()
	{
		// Each case moves one panel to onScreen and locks its tab, so the active tab can't be
		// pressed again.
		switch (currentPanel)
		{
			case Panels.Main:
				panelMain.localPosition = new Vector3( 0.0f, onScreen, 0.0f );
				buttonOptionMain.interactable = false;
				break;
			case Panels.Steering:
				panelSteering.localPosition = new Vector3( 0.0f, onScreen, 0.0f );
				buttonOptionSteering.interactable = false;
				break;
			case Panels.Volumes:
				panelVolumes.localPosition = new Vector3( 0.0f, onScreen, 0.0f );
				buttonOptionVolumes.interactable = false;
				break;
			case Panels.Reset:
				panelReset.localPosition = new Vector3( 0.0f, onScreen, 0.0f );
				buttonOptionReset.interactable = false;
				break;
			default:
				break;
		}
	}

	//----------------------------------------------------------------
	// SET ALL SETTINGS VALUES
	//----------------------------------------------------------------

	private void CacheSettings()
	{
		// Enum values are stored as ints so OnSettingChange can step and wrap them with
		// arithmetic.
		language = (int)Managers.Manager.Language.CurrentLanguage;
		units = (int)Managers.Manager.Preference.Data.Units;
		graphics = (int)Managers.Manager.Preference.Data.Graphics;
		steering = (int)Managers.Manager.Preference.Data.Steering;
		horizon = (int)Managers.Manager.Preference.Data.Horizon;
		hand = (int)Managers.Manager.Preference.Data.Hand;
	}

	//----------------------------------------------------------------
	// REFRESH ALL SETTINGS VALUES
	//----------------------------------------------------------------

	private void RefreshAllSettings()
	{
		// This is the only caller of RefreshSettingVolume. OnLanguageChanged skips volumes because
		// their text is numeric.
		RefreshSettingLanguage();
		RefreshSettingUnits();
		RefreshSettingGraphics();
		RefreshSettingSteering();
		RefreshSettingVolume();
	}

	//----------------------------------------------------------------
	// REFRESH SETTINGS VALUES
	//----------------------------------------------------------------

	private void RefreshSettingLanguage()
	{
		// Any index other than English shows the Bahasa label.
		if (language == (int)Vernacular.English)
		{
			buttonLanguage.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listLanguageEnglish");
		}
		else
		{
			buttonLanguage.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listLanguageBahasa");
		}
	}

	//----------------------------------------------------------------
	// REFRESH SETTINGS VALUES
	//----------------------------------------------------------------

	private void RefreshSettingUnits()
	{
		// Any index other than Metric shows the US label.
		if (units == (int)UnitSetting.Metric)
		{
			buttonUnits.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listUnitsMetric");
		}
		else
		{
			buttonUnits.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listUnitsUS");
		}
	}

	//----------------------------------------------------------------
	// REFRESH SETTINGS VALUES
	//----------------------------------------------------------------

	private void RefreshSettingGraphics()
	{
		// Any index other than Fast or Good shows the Advanced texts.
		if (graphics == (int)GraphicSetting.Fast)
		{
			buttonGraphics.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listGraphicsFast");
			textGraphicsInfo.text = Managers.Manager.Language.GetString("lableGraphicsFast");
		}
		else if (graphics == (int)GraphicSetting.Good)
		{
			buttonGraphics.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listGraphicsGood");
			textGraphicsInfo.text = Managers.Manager.Language.GetString("lableGraphicsGood");
		}
		else
		{
			buttonGraphics.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listGraphicsAdvanced");
			textGraphicsInfo.text = Managers.Manager.Language.GetString("lableGraphicsAdvanced");
		}
	}

	//----------------------------------------------------------------
	// REFRESH SETTINGS VALUES
	//----------------------------------------------------------------

	private void RefreshSettingSteering()
	{
		// STEERING
		//---------
		if (Managers.Manager.Preference.Data.Steering == SteeringControl.Tilt)
		{
			// Unlike the other refreshers, this one reads preferences, so it shows values already
			// written by OnSettingChange. A value matching neither branch leaves that label as it
			// was.
			buttonSteering.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listSteeringTilt");
		}
		else if (Managers.Manager.Preference.Data.Steering == SteeringControl.Joystick)
		{
			buttonSteering.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listSteeringJoystick");
		}

		// HORIZON
		//--------
		if (Managers.Manager.Preference.Data.Horizon == HorizonControl.None)
		{
			buttonHorizon.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listHorizonNone");
		}
		else if (Managers.Manager.Preference.Data.Horizon == HorizonControl.KeepLevel)
		{
			buttonHorizon.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listHorizonKeepLevel");
		}

		// HAND
		//-----
		if (Managers.Manager.Preference.Data.Hand == SteeringHand.Left)
		{
			buttonHand.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listSteeringLeft");
		}
		else if (Managers.Manager.Preference.Data.Hand == SteeringHand.Right)
		{
			buttonHand.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("listSteeringRight");
		}

		// SENSITIVITY
		//------------
		sliderSensitivity.value = Managers.Manager.Preference.GetControllerSensitivity();
		// The text is taken from the slider after it is set, so any clamping to the slider's range
		// shows in the label.
		textSensitivityValue.text = sliderSensitivity.value.ToString("F2");
	}

	//----------------------------------------------------------------
	// REFRESH SETTINGS VALUES
	//----------------------------------------------------------------

	private void RefreshSettingVolume()
	{
		// Sliders are loaded from the audio manager, so each visit starts from the live levels.
		sliderMusic.value = Managers.Manager.Audio.MusicVolume;
		sliderRaceFx.value = Managers.Manager.Audio.RaceFxVolume;
		sliderSoundFx.value = Managers.Manager.Audio.SoundFxVolume;

		textMusicValue.text = SliderVolumeValue(sliderMusic.value);
		textRaceFxValue.text = SliderVolumeValue(sliderRaceFx.value);
		textSoundFxValue.text = SliderVolumeValue(sliderSoundFx.value);
	}

	//----------------------------------------------------------------
	// RESET SETTINGS VALUES
	//----------------------------------------------------------------

	private void RevertAllSettings()
	{
		// REVERT LANGUAGE
		//----------------
		Managers.Manager.Language.Change((Vernacular)revertLanguage);
		
		// REVERT PLAYER PREFS
		//--------------------
		Managers.Manager.Preference.Data.Units = (UnitSetting)revertUnits;
		// Units and graphics were only changed in the cached indices, so this writes back what
		// preferences already held. The cached indices stay as they are until the next Init reads
		// them again.
		Managers.Manager.Preference.Data.Graphics = (GraphicSetting)revertGraphics;
		// Both captured sensitivities are reapplied: either may have changed live, whichever
		// steering mode was shown at the time.
		Managers.Manager.Preference.Data.Steering = (SteeringControl)revertSteering;
		Managers.Manager.Preference.Data.Horizon = (HorizonControl)revertHorizon;
		Managers.Manager.Preference.Data.Hand = (SteeringHand)revertHand;

		Managers.Manager.Preference.Data.TiltSensitivity = revertTiltSensitivity;
		Managers.Manager.Preference.Data.JoystickSensitivity = revertJoystickSensitivity;

		// REVERT AUDIO
		//-------------
		Managers.Manager.Audio.FadeToMusicVolume(revertMusicVolume);
		// Music fades back to its old level, while race and sound effects are set directly.
		Managers.Manager.Audio.SetRaceFxVolume(revertRaceFxVolume);
		Managers.Manager.Audio.SetSoundFxVolume(revertSoundFxVolume);
	}

	//----------------------------------------------------------------
	// SAVE SETTINGS VALUES
	//----------------------------------------------------------------

	private void SaveSettings()
	{
		// Language, sensitivities and volumes were applied live and aren't written here;
		// SavePlayerPrefs is then called on the whole preference data.
		Managers.Manager.Preference.Data.Units = (UnitSetting)units;
		Managers.Manager.Preference.Data.Graphics = (GraphicSetting)graphics;
		Managers.Manager.Preference.Data.Steering = (SteeringControl)steering;
		Managers.Manager.Preference.Data.Horizon = (HorizonControl)horizon;
		Managers.Manager.Preference.Data.Hand = (SteeringHand)hand;

		Managers.Manager.Preference.SavePlayerPrefs();
		// Runs after the preference fields are written, so it sees the new values.
		Managers.Manager.Canvas.Refresh();
	}

	//----------------------------------------------------------------
	// RESET GAME CALLBACK
	//----------------------------------------------------------------

	private void OnResetGameProgress(bool confirm)
	{
		// A declined popup passes false, and nothing is changed.
		if (confirm)
		{
			// Stage progress is reset and saved, and then the stored racing name is deleted.
			Modules.Module.Stages.ResetAndSave();
			Modules.Module.ParseWrapper.DeleteRacingName();
		}
	}

	//----------------------------------------------------------------
	// REFRESH THEME COLORS
	//----------------------------------------------------------------

	private void OnCanvasRefresh()
	{
		// The save button and every slider fill follow the current theme highlight.
		buttonOptionsSave.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;
		sliderSensitivityFill.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;
		sliderMusicFill.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;
		sliderRaceFxFill.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;
		sliderSoundFxFill.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;

		// The reset button keeps a fixed red whatever the theme.
		buttonReset.GetComponent<Image>().color = UIColor32.RalleriaRed;
	}

	//----------------------------------------------------------------
	// UPDATE UI STRINGS WHEN LANGUAGE CHANGES
	//----------------------------------------------------------------

	void OnLanguageChanged()
	{
		// Fixed labels are fetched again from the string table in the new language.
		textOptionsHeader.text = Managers.Manager.Language.GetString("labelOptionsHeader");
		textLanguage.text = Managers.Manager.Language.GetString("labelLanguage");
		textUnits.text = Managers.Manager.Language.GetString("labelUnits");
		textGraphics.text = Managers.Manager.Language.GetString("labelGraphics");

		textSteering.text = Managers.Manager.Language.GetString("labelSteeringControl");
		textHorizon.text = Managers.Manager.Language.GetString("labelHorizonControl");
		textHand.text = Managers.Manager.Language.GetString("labelSteeringOrientation");
		textSensitivity.text = Managers.Manager.Language.GetString("labelSensitivity");
		buttonSensitivityReset.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonReset");

		textMusic.text = Managers.Manager.Language.GetString("labelMusic");
		textRaceFx.text = Managers.Manager.Language.GetString("labelRaceFx");
		textSoundFx.text = Managers.Manager.Language.GetString("labelSoundFx");

		textResetInfo.text = Managers.Manager.Language.GetString("labelResetGame");
		
		// UPDATE BUTTONS
		//---------------
		buttonOptionsSave.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonSave");
		buttonOptionMain.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonMain");
		buttonOptionSteering.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonSteering");
		buttonOptionVolumes.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonVolumes");
		buttonOptionReset.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonReset");
		buttonReset.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonReset");

		// Value labels are rebuilt as well because their text also comes from the string table.
		// RefreshSettingSteering also reloads the sensitivity slider.
		RefreshSettingLanguage();
		RefreshSettingUnits();
		RefreshSettingGraphics();
		RefreshSettingSteering();
	}
}
