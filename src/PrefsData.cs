/*
 * Holds the player's settings as one serializable object, with defaults set by the constructor.
 * Most values have public get and set accessors, while the version and the three software strings
 * are read-only and fixed at construction.
 */
using UnityEngine;
using Ralleria.Defaults;

[System.Serializable]
public class PrefsData{

	// Version
	private int _version;
	/// <summary>
	/// Read-only; the constructor sets it to 3, and the software name is built from it.
	/// </summary>
	public int Version{get{return _version;}}

	//PlayerPrefs
	private Vernacular _language;
	public Vernacular Language{get{return _language;}set{_language = value;}}

	private SteeringControl _steering;
	public SteeringControl Steering {get{return _steering;}set{_steering = value;}}

	private HorizonControl _horizon;
	public HorizonControl Horizon {get{return _horizon;}set{_horizon = value;}}

	private SteeringHand _hand;
	public SteeringHand Hand {get{return _hand;}set{_hand = value;}}

	private GraphicSetting _graphics;
	public GraphicSetting Graphics {get{return _graphics;}set{_graphics = value;}}

	private UnitSetting _units;
	public UnitSetting Units{get{return _units;}set{_units = value;}}

	/// <summary>
	/// The three sensitivity values start at 0, and their setters take any float without clamping.
	/// </summary>
	private float _tiltSensitivity;
	public float TiltSensitivity{get{return _tiltSensitivity;}set{_tiltSensitivity = value;}}

	private float _joystickSensitivity;
	public float JoystickSensitivity{get{return _joystickSensitivity;}set{_joystickSensitivity = value;}}
	
	private float _wheelSensitivity;
	public float WheelSensitivity{get{return _wheelSensitivity;}set{_wheelSensitivity = value;}}

	private BikeClass _currentBikeClass;
	public BikeClass CurrentBikeClass{get{return _currentBikeClass;}set{_currentBikeClass = value;}}
	
	/// <summary>
	/// Volumes default to 0.2 for music and 0.7 for both effect channels; the setters do not limit
	/// the range.
	/// </summary>
	private float _musicVolume;
	public float MusicVolume {get{ return _musicVolume;}set{_musicVolume = value;}}
	
	private float _raceFxVolume;
	public float RaceFxVolume {get{return _raceFxVolume;}set{_raceFxVolume = value;}}
	
	private float _soundFxVolume;
	public float SoundFxVolume {get{return _soundFxVolume;}set{_soundFxVolume = value;}}
	
	private string _softwareName;
	public string SoftwareName{get{return _softwareName;}}

	private string _softwareVersion;
	public string SoftwareVersion{get{return _softwareVersion;}}

	private string _softwareAuthor;
	public string SoftwareAuthor{get{return _softwareAuthor;}}


	public PrefsData () {
		_version = 3;
		_language = Vernacular.English;
		_steering = SteeringControl.Tilt;
		_horizon = HorizonControl.KeepLevel;
		_hand = SteeringHand.Right;
		_graphics = GraphicSetting.Fast;
		_units = UnitSetting.Metric;
		_tiltSensitivity = 0f;
		_joystickSensitivity = 0f;
		_wheelSensitivity = 0f;
		_currentBikeClass = BikeClass.Y15;
		_musicVolume = 0.2f;
		_raceFxVolume = 0.7f;
		_soundFxVolume = 0.7f;
		// Must come after the _version assignment: with _version at 3 this gives "Track Racer 3",
		// but placed earlier it would read the default 0.
		_softwareName = "Track Racer " + _version;
		_softwareVersion = "v1.2";
		_softwareAuthor = "Placeholder Games";
	}
}
