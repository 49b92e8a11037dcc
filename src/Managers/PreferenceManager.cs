/*
 * Loads, saves and exposes the player's settings through PlayerPrefs, with a PrefsData object as
 * the in-memory copy. Start compares the stored "Version" key with PrefsData.Version. It then
 * loads, upgrades or writes defaults, and pushes language and audio levels to the language and
 * audio managers. Setters change only the in-memory copy until SavePlayerPrefs writes every key
 * and calls PlayerPrefs.Save. SaveBikeClass is the exception: it writes only the bike key. Each
 * setting maps to one fixed PlayerPrefs key that is shared by LoadPrefs, SaveAllPrefs and
 * SaveDefaultPrefs, so renaming a key means changing all three.
 */
using UnityEngine;
using Defaults = Ralleria.Defaults;

namespace Managers {

public class PreferenceManager : MonoBehaviour {
	
	/// <summary>
	/// Chooses the prefix Version() puts on the version string. It defaults to Published.
	/// </summary>
	Defaults.ReleaseSetting	_release = Defaults.ReleaseSetting.Published;
	
	bool			_debugEnabled;
	PrefsData		_data;
	/// <summary>
	/// Start compares the stored "Version" with it, then keeps PrefsData.Version, the version now stored.
	/// </summary>
	int				_dataVersion			= DATAVERSION;
	const int		DATAVERSION				= 1;
	
	public Defaults.ReleaseSetting Release {
		get { return _release; }
		set { _release = value; }
	}

	public int DataVersion {
		get { return _dataVersion; }
	}

	public bool DebugEnabled {
		get { return _debugEnabled; }
	}
	
	public PrefsData Data {
		get { return _data; }
	}
	
	/// <summary>
	/// The language and audio managers must exist when this runs, because UpdateManagers calls them
	/// at the end.
	/// </summary>
	void Start(){
		
		_data = new PrefsData();
			
		if(PlayerPrefs.HasKey("Version")){
			_dataVersion = PlayerPrefs.GetInt("Version");
			// A matching stored version reads the saved keys. Any other stored value goes through
			// UpgradePreferences.
			if(_data.Version == _dataVersion){
				LoadPrefs();
			}else{
				UpgradePreferences();
			}
		}else{
			// First run: the stored keys are created from PrefsData's initial values.
			Manager.Debug.Display("Using default preferences", Extensions.MessageType.Debug);
			SaveDefaultPrefs();
		}
		// From here on, DataVersion reports the in-memory PrefsData version, whatever number was
		// stored.
		_dataVersion = _data.Version;
		
		UpdateManagers();
	}
	
	/// <summary>
	/// Reads through Manager.Preference rather than _data. A release value that matches no case
	/// yields an empty string.
	/// </summary>
	public string Version(){
		string result = string.Empty;
		switch(_release){
		case Ralleria.Defaults.ReleaseSetting.Debug:
			result = "DEBUG - " + Manager.Preference.Data.SoftwareVersion;
			break;
		case Ralleria.Defaults.ReleaseSetting.Beta:
			result = "BETA - " + Manager.Preference.Data.SoftwareVersion;
			break;
		case Ralleria.Defaults.ReleaseSetting.Published:
			result = Manager.Preference.Data.SoftwareName + " - " + Manager.Preference.Data.SoftwareVersion;
			break;
		}
		return result;
	}
	
	public void SavePlayerPrefs(){
		SaveAllPrefs();
	}
	
	/// <summary>
	/// Writes and saves only the CurrentBike key, leaving the other settings unsaved.
	/// </summary>
	public void SaveBikeClass(){
		PlayerPrefs.SetInt("CurrentBike", (int)_data.CurrentBikeClass);	
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Tilt steering updates TiltSensitivity. Any other steering value updates JoystickSensitivity,
	/// so WheelSensitivity is never touched here.
	/// </summary>
	public void SetControllerSensitivity(float val){
		if(_data.Steering == Defaults.SteeringControl.Tilt){
			_data.TiltSensitivity = val;
		}else{
			_data.JoystickSensitivity = val;
		}
	}
	
	
	public float GetControllerSensitivity(){
		if(_data.Steering == Defaults.SteeringControl.Tilt){
			return _data.TiltSensitivity;
		}else{
			return _data.JoystickSensitivity;
		}
	}
	
	/// <summary>
	/// Offsets the active sensitivity by one. For example, a stored 0.5 returns 1.5.
	/// </summary>
	public float GetControllerSensitivityNormalized(){
		if(_data.Steering == Defaults.SteeringControl.Tilt){
			return 1f + _data.TiltSensitivity;
		}else{
			return 1f + _data.JoystickSensitivity;
		}
	}
	
	void UpdateManagers(){
		Manager.Language.SetPrevious(_data.Language);
		Manager.Audio.SetMusicVolume(_data.MusicVolume);
		Manager.Audio.SetRaceFxVolume(_data.RaceFxVolume);
		Manager.Audio.SetSoundFxVolume(_data.SoundFxVolume);
	}
	
	/// <summary>
	/// Each key that is present overwrites its PrefsData field. Each missing key clears prefsOK and
	/// leaves that field at its PrefsData initial value.
	/// </summary>
	void LoadPrefs(){
		bool prefsOK = true;
		Manager.Debug.Display("Loading preferences", Extensions.MessageType.Debug);
		if(PlayerPrefs.HasKey("Language")){
			_data.Language = (Defaults.Vernacular)PlayerPrefs.GetInt("Language");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Units")){
			_data.Units = (Defaults.UnitSetting)PlayerPrefs.GetInt("Units");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Graphics")){
			_data.Graphics = (Defaults.GraphicSetting)PlayerPrefs.GetInt("Graphics");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Steering")){
			_data.Steering = (Defaults.SteeringControl)PlayerPrefs.GetInt("Steering");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Horizon")){
			_data.Horizon = (Defaults.HorizonControl)PlayerPrefs.GetInt("Horizon");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Hand")){
			_data.Hand = (Defaults.SteeringHand)PlayerPrefs.GetInt("Hand");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Tilt")){
			_data.TiltSensitivity = PlayerPrefs.GetFloat("Tilt");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Joystick")){
			_data.JoystickSensitivity = PlayerPrefs.GetFloat("Joystick");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("Wheel")){
			_data.WheelSensitivity = PlayerPrefs.GetFloat("Wheel");
		}else{
			prefsOK = false;
		}
		if(PlayerPrefs.HasKey("CurrentBike")){
			_data.CurrentBikeClass = (Defaults.BikeClass)PlayerPrefs.GetInt("CurrentBike");
		}else{
			prefsOK = false;
		}
		
		// Audio settings
		
		if (PlayerPrefs.HasKey("MusicVolume")) {
			_data.MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
		} else {
			prefsOK = false;
		}
		
		if (PlayerPrefs.HasKey("RaceFxVolume")) {
			_data.RaceFxVolume = PlayerPrefs.GetFloat("RaceFxVolume");
		} else {
			prefsOK = false;
		}

		if (PlayerPrefs.HasKey("SoundFxVolume")) {
			_data.SoundFxVolume = PlayerPrefs.GetFloat("SoundFxVolume");
		} else {
			prefsOK = false;
		}

		// If prefs are not OK, for example if a user updates the app after a crash...
		
		if (!prefsOK) {
			// Rewrites every key from _data. Keys that were read keep their loaded values, and
			// missing ones get PrefsData's initial values.
			SaveDefaultPrefs();
		}
		
	}
	
	void SaveAllPrefs(){
		
		// Unlike SaveDefaultPrefs, this first pulls the current language and volumes back from the
		// managers, so changes made there are saved.
		_data.Language			= Manager.Language.CurrentLanguage;
		_data.MusicVolume		= Manager.Audio.MusicVolume;
		_data.RaceFxVolume		= Manager.Audio.RaceFxVolume;
		_data.SoundFxVolume		= Manager.Audio.SoundFxVolume;
		
		Manager.Debug.Display("Saving preferences", Extensions.MessageType.Debug);
		PlayerPrefs.SetInt("Version", _data.Version);
		PlayerPrefs.SetInt("Language", (int)_data.Language);
		PlayerPrefs.SetInt("Units", (int)_data.Units);
		PlayerPrefs.SetInt("Graphics", (int)_data.Graphics);
		PlayerPrefs.SetInt("Steering", (int)_data.Steering);
		PlayerPrefs.SetInt("Horizon", (int)_data.Horizon);
		PlayerPrefs.SetInt("Hand", (int)_data.Hand);
		PlayerPrefs.SetFloat("Tilt", _data.TiltSensitivity);
		PlayerPrefs.SetFloat("Joystick", _data.JoystickSensitivity);
		PlayerPrefs.SetFloat("Wheel", _data.WheelSensitivity);
		PlayerPrefs.SetInt("CurrentBike", (int)_data.CurrentBikeClass);
		
		// Audio settings
		
		PlayerPrefs.SetFloat("MusicVolume", _data.MusicVolume);
		PlayerPrefs.SetFloat("RaceFxVolume", _data.RaceFxVolume);
		PlayerPrefs.SetFloat("SoundFxVolume", _data.SoundFxVolume);
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Writes the same keys as SaveAllPrefs, but takes every value from _data as it stands.
	/// </summary>
	void SaveDefaultPrefs(){
		Manager.Debug.Display("Saving default preferences", Extensions.MessageType.Debug);
		PlayerPrefs.SetInt("Version", _data.Version);
		PlayerPrefs.SetInt("Language", (int)_data.Language);
		PlayerPrefs.SetInt("Units", (int)_data.Units);
		PlayerPrefs.SetInt("Graphics", (int)_data.Graphics);
		PlayerPrefs.SetInt("Steering", (int)_data.Steering);
		PlayerPrefs.SetInt("Horizon", (int)_data.Horizon);
		PlayerPrefs.SetInt("Hand", (int)_data.Hand);
		PlayerPrefs.SetFloat("Tilt", _data.TiltSensitivity);
		PlayerPrefs.SetFloat("Joystick", _data.JoystickSensitivity);
		PlayerPrefs.SetFloat("Wheel", _data.WheelSensitivity);
		PlayerPrefs.SetInt("CurrentBike", (int)_data.CurrentBikeClass);
		
		// Audio settings
		
		PlayerPrefs.SetFloat("MusicVolume", _data.MusicVolume);
		PlayerPrefs.SetFloat("RaceFxVolume", _data.RaceFxVolume);
		PlayerPrefs.SetFloat("SoundFxVolume", _data.SoundFxVolume);
		
		PlayerPrefs.Save();
	}
	
	void UpgradePreferences(){
		Manager.Debug.Display("Preferences mismatch " + _data.Version + ":" + _dataVersion + " Upgrading..." );
		// This overwrites the stored keys, including Version, with the current in-memory values.
		// LoadPrefs then reads those same values back.
		SaveAllPrefs();
		LoadPrefs();
	}

}

}
