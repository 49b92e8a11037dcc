/*
 * Drives the race sub-menu: navigation buttons, three lockable track buttons, share buttons, a
 * bike logo and per-track detail text. Clicks go to the sibling UIMenuMain component fetched in
 * Start and play menu sounds. An unlocked track click sets the current track and requests its
 * scene asynchronously. While enabled, the menu listens for canvas refresh, which reloads the
 * logo, lock and passed states and details, and for language change, which rewrites labels and
 * details.
 */
using Managers;
using Modules;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Ralleria;
using Ralleria.Defaults;

//----

public class UISubMenuRace : MonoBehaviour
{
	// Header
	[SerializeField] Text		textRaceHeader = null;

	// Controls
	[SerializeField] Button		buttonRaceClose = null;
	[SerializeField] Button		buttonRaceGarage = null;
	[SerializeField] Button		buttonRaceTeam = null;

	// Footer
	[SerializeField] Image		footerBikeLogo = null;

	// Locked Buttons
	[SerializeField] UIButtonLockable	buttonTrackMalaysia = null;
	[SerializeField] UIButtonLockable	buttonTrackIndonesia = null;
	[SerializeField] UIButtonLockable	buttonTrackJapan = null;

	[SerializeField] Text		textDetailsMalaysia = null;
	[SerializeField] Text		textDetailsIndonesia = null;
	[SerializeField] Text		textDetailsJapan = null;

	[SerializeField] Button		buttonWinnerMalaysia = null;
	[SerializeField] Button		buttonWinnerIndonesia = null;
	[SerializeField] Button		buttonWinnerJapan = null;

	/// <summary>
	/// Sibling menu controller on the same GameObject; it is null until Start runs, and every
	/// navigation click relies on it.
	/// </summary>
	UIMenuMain					parent;

	//---- Unity - BuildIn

	void OnEnable()
	{
		// Paired with the removals in OnDisable so the static events stop calling a disabled menu.
		LanguageManager.OnLanguageChanged += OnLanguageChanged;
		CanvasManager.OnCanvasRefresh += OnCanvasRefresh;
	}

	void OnDisable()
	{
		LanguageManager.OnLanguageChanged -= OnLanguageChanged;
		CanvasManager.OnCanvasRefresh -= OnCanvasRefresh;
	}

	void Start()
	{
		parent = gameObject.GetComponent<UIMenuMain>();
	}

	//---- Custom

	public void OnClick(Button button)
	{
		// UI Interaction sound
		if (button == buttonRaceClose)
		{
			// Close plays the back sound; every other button plays the change sound first, even
			// one that matches no branch below.
			Manager.Audio.PlayMenuBack();
			parent.ShowParent();
		}
		else
		{
			Manager.Audio.PlayMenuChange();

			if (button == buttonRaceGarage)
			{
				parent.ShowGarage();
			}
			else if (button == buttonRaceTeam)
			{
				parent.ShowTeam();
			}
		}
	}

	public void OnClickLockable(UIButtonLockable button)
	{
		// UI Interaction sound
		if (button.isLocked)
		{
			// A locked track only plays the locked sound, with no track or scene change.
			Manager.Audio.PlayMenuLocked();
		}
		else
		{
			if (button == buttonTrackMalaysia)
			{
				Manager.Audio.PlayMenuChange();

				Manager.Audio.FadeMenuMusic();
				// CurrentTrack is set before the async scene load is requested; each branch pairs
				// a TrackLocation with its scene name.
				Module.Stages.Data.CurrentTrack = TrackLocation.Malaysia;
				Manager.Scene.SetSceneAsync(SceneNames.TrackMalaysia);
			}
			else if (button == buttonTrackIndonesia)
			{
				Manager.Audio.PlayMenuChange();

				Manager.Audio.FadeMenuMusic();
				Module.Stages.Data.CurrentTrack = TrackLocation.Indonesia;
				Manager.Scene.SetSceneAsync(SceneNames.TrackIndonesia);
			}
			else if (button == buttonTrackJapan)
			{
				Manager.Audio.PlayMenuChange();

				Manager.Audio.FadeMenuMusic();
				Module.Stages.Data.CurrentTrack = TrackLocation.Japan;
				Manager.Scene.SetSceneAsync(SceneNames.TrackJapan);
			}
		}
	}

	public void OnClickSocial(Button button)
	{
		// The shared text is the first string, a space, the location, a comma, the second string,
		// a space, then the bike name. Any button other than Malaysia or Indonesia gives Japan,
		// and any bike other than R25 gives the Y15ZR name.
		string preMessage = Manager.Language.GetString("messagePopupShareWinner1") + " ";
		string postMessage = ", " + Manager.Language.GetString("messagePopupShareWinner2") + " ";

		// UI Action sound
		Manager.Audio.PlayMenuChange();

		string bikeName = string.Empty;

		if (Module.Stages.Data.CurrentBike == BikeClass.R25)
			bikeName = "Ralleria YZF-R25";
		else
			bikeName = "Ralleria Y15ZR";

		string location = string.Empty;

		if (button == buttonWinnerMalaysia)
			location = "Malaysia";
		else if (button == buttonWinnerIndonesia)
			location = "Indonesia";
		else
			location = "Japan";

		Module.Social.OpenShareWinner(preMessage + location + postMessage + bikeName);
	}

	void SetLocked()
	{
		// item1, item2 and item3 map in order to Malaysia, Indonesia and Japan, both here for
		// Locked and below for Passed.
		Options results = Module.Stages.CurrentTracks();

		// Assign results
		buttonTrackMalaysia.Locked = results.item1;
		buttonTrackIndonesia.Locked = results.item2;
		buttonTrackJapan.Locked = results.item3;

		Options passed = Module.Stages.CurrentPassed();

		// Assign passed
		buttonTrackMalaysia.Passed = passed.item1;
		buttonTrackIndonesia.Passed = passed.item2;
		buttonTrackJapan.Passed = passed.item3;
	}

	/// <summary>
	/// Multiplies by the km-to-mile factor and keeps three fixed decimals, so 10 km gives "6.214".
	/// </summary>
	string ConvertToMiles(float km)
	{
		// Convert km to miles
		double miles = km * 0.6213710;

		// Return with three decimals
		return miles.ToString("F3");
	}

	void SetBikeLogo()
	{
		// A colour outside the five cases leaves textureName empty, and the logo is then left
		// unchanged. A bike class other than Y15 or R25 leaves the directory empty.
		string textureName = string.Empty;

		// Set bike color to match logo
		switch (Module.Stages.Data.CurrentBikeColor)
		{
			case BikeColors.Y15_Silver: textureName = BikeTextures.Y15_Texture[0]; break;
			case BikeColors.Y15_Red: textureName = BikeTextures.Y15_Texture[1]; break;
			case BikeColors.Y15_Black: textureName = BikeTextures.Y15_Texture[2]; break;
			case BikeColors.R25_Red: textureName = BikeTextures.R25_Texture[0]; break;
			case BikeColors.R25_Blue: textureName = BikeTextures.R25_Texture[1]; break;
		}

		string bikeDirectory = string.Empty;

		// Load texture
		if (Module.Stages.Data.CurrentBike == BikeClass.Y15)
		{
			bikeDirectory = BikeTextures.Y15_Directory;
		}
		else if (Module.Stages.Data.CurrentBike == BikeClass.R25)
		{
			bikeDirectory = BikeTextures.R25_Directory;
		}

		if (textureName != string.Empty)
		{
			footerBikeLogo.sprite = (Sprite)Resources.Load("BikeLogos/" + bikeDirectory + "/" + textureName, typeof(Sprite));
		}
	}

	//---- Event Delegates

	void OnCanvasRefresh()
	{
		SetBikeLogo();
		SetLocked();
		DoTrackInfo();
	}

	void OnLanguageChanged()
	{
		textRaceHeader.text = Manager.Language.GetString("labelRaceHeader");

		buttonRaceGarage.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonGarage");
		buttonRaceTeam.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonTeam");

		// The details hold localized labels and units, so they are rebuilt here as well as on
		// canvas refresh.
		DoTrackInfo();
	}

	void DoTrackInfo()
	{
		// Starts as one space so the localized unit label sits one space after the distance.
		string units = " ";

		string malaysiaTotalDistance = string.Empty;
		string indonesiaTotalDistance = string.Empty;
		string japanTotalDistance = string.Empty;

		// Metric shows the raw length; any other setting converts to miles with three decimals.
		if (Manager.Preference.Data.Units == UnitSetting.Metric)
		{
			units += Manager.Language.GetString("labelDistanceKm");

			malaysiaTotalDistance = TracksInfo.Malaysia.length.ToString();
			indonesiaTotalDistance = TracksInfo.Indonesia.length.ToString();
			japanTotalDistance = TracksInfo.Japan.length.ToString();
		}
		else
		{
			units += Manager.Language.GetString("labelDistanceMiles");

			malaysiaTotalDistance = ConvertToMiles(TracksInfo.Malaysia.length);
			indonesiaTotalDistance = ConvertToMiles(TracksInfo.Indonesia.length);
			japanTotalDistance = ConvertToMiles(TracksInfo.Japan.length);
		}
		string distanceString = Manager.Language.GetString("labelDistance") + ": ";
		string distanceAndCorners = Manager.Language.GetString("labelDistanceCorners") + ": ";

		// Two lines per track: distance and units, then the corners label and count.
		textDetailsMalaysia.text = distanceString + malaysiaTotalDistance + units + "\n" + distanceAndCorners + TracksInfo.Malaysia.corners;

		textDetailsIndonesia.text = distanceString + indonesiaTotalDistance + units + "\n" + distanceAndCorners + TracksInfo.Indonesia.corners;

		textDetailsJapan.text = distanceString + japanTotalDistance + units + "\n" + distanceAndCorners + TracksInfo.Japan.corners;
	}
}
