using Managers;
using Modules;
using Parse;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ralleria;
using Ralleria.Defaults;

//----

public class UISubMenuTeam : MonoBehaviour
{
	// Header
	[SerializeField] Text		textTeamHeader = null;

	// Controls
	[SerializeField] Button		buttonTeamClose = null;
	[SerializeField] Button		buttonTeamRace = null;
	[SerializeField] Button		buttonTeamGarage = null;
	[SerializeField] Button		buttonTeamProfile = null;

	// Tab Drawer
	[SerializeField] Animator	gearTabDrawer = null;
	[SerializeField] UIButtonTabDrawer		buttonGearSelect = null;
	[SerializeField] UIButtonTabDrawerItem	buttonGearRalleria1 = null;
	[SerializeField] UIButtonTabDrawerItem	buttonGearRalleria2 = null;
	[SerializeField] UIButtonTabDrawerItem	buttonGearRalleria3 = null;

	// Actual 3D Ginyu Force Station
	[SerializeField] CharacterParent	characterParent = null;

	// Profile Box Details
	[SerializeField] Text		labelProfileDetails = null;
	[SerializeField] Text		textProfileName = null;
	[SerializeField] Text		textProfileNumber = null;
	[SerializeField] Text		textProfileCountry = null;
	[SerializeField] Text		textProfileCode = null;
	[SerializeField] Image		imageFlag = null;

	///////////////////////////////////////////
	// INPUT FIELDS ///////////////////////////

	// Canvas Profile Edit
	[SerializeField] UICanvasSwitcher	canvasProfileEdit = null;
	[SerializeField] Button				buttonProfileEditOkay = null;
	[SerializeField] Button				buttonProfileEditCancel = null;
	[SerializeField] Text				textProfileEditHeader = null;
	[SerializeField] Text				textProfileEditName = null;
	[SerializeField] Text				textProfileEditNumber = null;
	[SerializeField] Text				textProfileEditCountry = null;
	[SerializeField] Text				textProfileEditCode = null;
	[SerializeField] Text				inputProfileEditName = null;
	[SerializeField] Text				inputProfileEditNumber = null;
	[SerializeField] Text				inputProfileEditCountry = null;
	[SerializeField] Text				inputProfileEditCode = null;

	// Canvas Custom Keyboard
	[SerializeField] UICanvasSwitcher	canvasCustomKeyboard = null;

	// Canvas Select Country
	[SerializeField] UICanvasSwitcher	canvasSelectCountry = null;
	[SerializeField] Text		textSelectCountryHeader = null;
	[SerializeField] GameObject	countryItem = null;

	[SerializeField] BikesParent		bikesParent = null;

	UIMenuMain					parent;

	//---- Unity - BuildIn

	void OnEnable()
	{
		// The camera drag subscription lets a drag over the 3D view close an open gear drawer.
		LanguageManager.OnLanguageChanged += OnLanguageChanged;
		CanvasManager.OnCanvasRefresh += OnCanvasRefresh;
		CameraDrag.OnCameraDrag += OnCameraDrag;
	}

	void OnDisable()
	{
		LanguageManager.OnLanguageChanged -= OnLanguageChanged;
		CanvasManager.OnCanvasRefresh -= OnCanvasRefresh;
		CameraDrag.OnCameraDrag -= OnCameraDrag;
	}

	void Start()
	{
		parent = gameObject.GetComponent<UIMenuMain>();
	}

	//---- Custom

	public void Init()
	{
		// Init - Player Name
		textProfileName.text = Module.Profile.Data.PlayerName;

		// Init - Player Number
		textProfileNumber.text = Module.Profile.Data.PlayerNumber;

		// Init - Player Country and Code
		if (parent.IC.IsCountryCode(Module.Profile.Data.PlayerCountryCode))
		{
			textProfileCountry.text = parent.IC.GetCountryName(Module.Profile.Data.PlayerCountryCode);
			textProfileCode.text = Module.Profile.Data.PlayerCountryCode;
			imageFlag.sprite = parent.IC.GetFlag(Module.Profile.Data.PlayerCountryCode);
		}
		else
		{
			textProfileCountry.text = string.Empty;
			textProfileCode.text = string.Empty;
		}
	}

	public void OnClick(Button button)
	{
		if (button == buttonTeamClose)
		{
			// UI action sound
			Manager.Audio.PlayMenuBack();

			// Display
			parent.ShowParent();

			// The drawer is reset to standby without the close animation or sound, because the
			// menu is leaving.
			HideTabDrawers();

			// Save Data for gear
			Module.Stages.Save();
			return;
		}
		else if (button == buttonProfileEditCancel)
		{
			// UI action sound
			Manager.Audio.PlayMenuBack();

			HideProfileEdit();

			return;
		}

		// UI action sound
		if (button == buttonTeamRace)
		{
			Manager.Audio.PlayMenuChange();

			// Display
			parent.ShowRace();

			HideTabDrawers();

			// Save Data for gear
			Module.Stages.Save();
		}
		else if (button == buttonTeamGarage)
		{
			Manager.Audio.PlayMenuChange();

			// Display
			parent.ShowGarage();

			HideTabDrawers();

			// Save Data
			Module.Stages.Save();
		}
		else if (button == buttonTeamProfile)
		{
			// UI typing sound
			Manager.Audio.PlayMenuClick();

			// Start From Scratch
			inputProfileEditName.text = Module.Profile.Data.PlayerName;
			inputProfileEditNumber.text = Module.Profile.Data.PlayerNumber;
			inputProfileEditCountry.text = parent.IC.GetCountryName(Module.Profile.Data.PlayerCountryCode);
			inputProfileEditCode.text = Module.Profile.Data.PlayerCountryCode;

			CloseAnyTabDrawers();

			// Open - Options Profile
			ShowProfileEdit();
		}
		else if (button == buttonProfileEditOkay)
		{
			// UI action sound
			Manager.Audio.PlayMenuClick();

			// Set new data
			Module.Profile.Data.PlayerName = inputProfileEditName.text;
			Module.Profile.Data.PlayerNumber = inputProfileEditNumber.text;
			// The code comes from the country name shown in the field, not from the code field.
			Module.Profile.Data.PlayerCountryCode = parent.IC.GetCountryCode(inputProfileEditCountry.text);

			// Save Data
			Module.Profile.ParseSave();

			// Sync with friend and rankings table
			Module.ParseWrapper.SendNewRacingName();

			// Refresh
			Init();
			HideProfileEdit();
		}
	}

	public void OnClickTabDrawer(UIButtonTabDrawer button)
	{
		// UI Tab sound
		Manager.Audio.PlayMenuTabDrawer();

		if (button == buttonGearSelect)
		{
			if (buttonGearSelect.isOpen)
			{
				// Transition out
				gearTabDrawer.Play("MenuSelect3_close");

				buttonGearSelect.Close();
			}
			else
			{
				// Transition in
				gearTabDrawer.Play("MenuSelect3_open");

				buttonGearSelect.Open();
			}
		}
	}

	public void OnGearSelect(UIButtonTabDrawerItem button)
	{
		// UI Tab sound
		Manager.Audio.PlayMenuClick();

		// Do nothing if button is locked
		if (button.isLocked)
			return;

		// Assign
		if (button == buttonGearRalleria1)
		{
			Module.Stages.ChangeRiderColor(RiderColors.Ralleria1);
			characterParent.ChangeLeathers(false);
		}
		else if (button == buttonGearRalleria2)
		{
			Module.Stages.ChangeRiderColor(RiderColors.Ralleria2);
			characterParent.ChangeLeathers(false);
		}
		else if (button == buttonGearRalleria3)
		{
			Module.Stages.ChangeRiderColor(RiderColors.Ralleria3);
			characterParent.ChangeLeathers(false);
		}

		// Update Selected
		SetSelectedGear();
	}

	/// <summary>
	/// Limits: name is alphanumeric up to 24 characters, number numeric up to 2, country up to 80
	/// with live validation. A selectable matching none of the three still hides the edit canvas
	/// and shows the keyboard.
	/// </summary>
	public void OnInputCustom(Selectable select)
	{
		// UI action sound
		Manager.Audio.PlayMenuChange();

		// Reset the Input Field
		if (select == inputProfileEditName.GetComponent<Selectable>())
		{
			canvasCustomKeyboard.GetComponentInChildren<Keyboard>()
				.Init(inputProfileEditName.text, KeyboardInput.AlphaNumeric, 24, OnKeyboardName, null);
		}
		else if (select == inputProfileEditNumber.GetComponent<Selectable>())
		{
			canvasCustomKeyboard.GetComponentInChildren<Keyboard>()
				.Init(inputProfileEditNumber.text, KeyboardInput.Numeric, 2, OnKeyboardNumber, null);
		}
		else if (select == inputProfileEditCountry.GetComponent<Selectable>())
		{
			canvasCustomKeyboard.GetComponentInChildren<Keyboard>()
			.Init(inputProfileEditCountry.text, KeyboardInput.AlphaNumeric, 80, OnKeyboardCountry, OnValidateInput);
		}

		// The edit canvas is hidden before the keyboard is shown so the interactable flag ends up
		// disabled for the canvas underneath.
		HideProfileEdit();
		ShowCustomKeyboard();
	}

	public void OnSelectable(Selectable select)
	{
		// UI action sound
		Manager.Audio.PlayMenuChange();

		// Reset the Input Field
		inputProfileEditCountry.text = select.GetComponentInChildren<Text>().text;
		inputProfileEditCode.text = parent.IC.GetCountryCode(inputProfileEditCountry.text);

		HideSelectCountry();
		ShowProfileEdit();
	}

	/// <summary>
	/// Every gear option is unlocked here, so the disabled colour in OnCanvasRefresh does not show
	/// for now.
	/// </summary>
	void SetLocked()
	{
		// Unlock all gear
		buttonGearRalleria1.Locked = false;
		buttonGearRalleria2.Locked = false;
		buttonGearRalleria3.Locked = false;
	}

	void SetSelectedGear()
	{
		// Unselect All
		buttonGearRalleria1.Unselected();
		buttonGearRalleria2.Unselected();
		buttonGearRalleria3.Unselected();

		switch (Module.Stages.Data.CurrentRiderColor)
		{
			case RiderColors.Ralleria1: buttonGearRalleria1.Selected(); break;
			case RiderColors.Ralleria2: buttonGearRalleria2.Selected(); break;
			case RiderColors.Ralleria3: buttonGearRalleria3.Selected(); break;
		}
	}

	//---- Input Events

	void OnKeyboardName(bool submit, string name)
	{
		if (submit)
		{
			// Sound effect
			Manager.Audio.PlayMenuClick();

			// Print out final result; the profile takes it on the edit's Okay
			inputProfileEditName.text = name;
		}
		else
		{
			// Sound effect
			Manager.Audio.PlayMenuBack();
		}

		// Update position, be default it's just standby
		HideCustomKeyboard();
		ShowProfileEdit();
	}

	void OnKeyboardNumber(bool submit, string number)
	{
		if (submit)
		{
			// Sound effect
			Manager.Audio.PlayMenuClick();

			// Print out final result; the profile takes it on the edit's Okay
			inputProfileEditNumber.text = number;
		}
		else
		{
			// Sound effect
			Manager.Audio.PlayMenuBack();
		}

		// Update position, be default it's just standby
		HideCustomKeyboard();
		ShowProfileEdit();
	}

	void OnKeyboardCountry(bool submit, string country)
	{
		if (submit)
		{
			// Sound effect
			Manager.Audio.PlayMenuClick();

			// Exactly one prefix match fills the fields directly. Zero or several matches open the
			// selection grid, so zero matches gives an empty grid.
			int matches = parent.IC.FindStartsWithMatch(country);
			if (matches == 1)
			{
				// get the match
				string match = parent.IC.StringStartsWithMatch(country);

				// Print out final result; the profile takes it on the edit's Okay
				inputProfileEditCountry.text = match;
				inputProfileEditCode.text = parent.IC.GetCountryCode(match);
			}
		    else
			{
				// Build Select Countries
				BuildSelectCountry(country);

				// Update position, be default it's just standby
				HideCustomKeyboard();
				ShowSelectCountry();
				// Returns early so the profile edit canvas is not shown over the country list.
				return;
			}
		}
		else
		{
			// Sound effect
			Manager.Audio.PlayMenuBack();
		}

		// Update position, be default it's just standby
		HideCustomKeyboard();
		ShowProfileEdit();
	}

	/// <summary>
	/// Passed to the keyboard as its validator and returns the prefix match count; the display
	/// calls only report that count.
	/// </summary>
	int OnValidateInput(string search)
	{
		// if there is 0 matches found
		int matches = parent.IC.FindStartsWithMatch(search);

		if (matches == 0)
		{
			Manager.Debug.Display("Match: None");
		}
		else if (matches == 1)
		{
			// get the string match
			Manager.Debug.Display("Match: " + matches);
		}
		else
			Manager.Debug.Display("Matches: " + matches);

		return matches;
	}

	void BuildSelectCountry(string search)
	{
		// Get matches with a search
		List<string> matches = parent.IC.ListStartsWithMatch(search);

		// Clean Out the older one
		GridLayoutGroup gridLayout = canvasSelectCountry.GetComponentInChildren<GridLayoutGroup>();
		// Old items are destroyed before the grid is rebuilt. Destroy takes effect at the end of
		// the frame, so they still exist while the new items are added.
		foreach (RectTransform child in gridLayout.gameObject.transform)
			Destroy(child.gameObject);

		// Determine number of how many items it's going to place
		int childPerRow = 4;
		if (matches.Count > 30)
			childPerRow = 9;
		else if (matches.Count > 23)
			childPerRow = 8;
		else if (matches.Count > 15)
			childPerRow = 6;
		else if (matches.Count > 8)
			childPerRow = 5;

		// Adjust
		int rows = Mathf.CeilToInt(matches.Count / (float)childPerRow);

		RectTransform rectOfRoot = canvasSelectCountry.gameObject.GetComponent<RectTransform>();
		// Cells are 100 by 110, and the root adds 100 of margin in each direction. For example, 5
		// columns and 3 rows gives 600 by 430.
		rectOfRoot.sizeDelta = new Vector2((childPerRow * 100) + 100, (rows * 110) + 100);

		gridLayout.constraintCount = childPerRow;
		RectTransform rect = gridLayout.gameObject.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(childPerRow * 100, rows * 110);

		// Build a list again
		for (int i = 0; i < matches.Count; i++)
		{
			// Make it again
			GameObject temp = (GameObject)Instantiate(countryItem, Vector3.zero, Quaternion.identity);
			temp.transform.SetParent(gridLayout.gameObject.transform, false);

			// Override the data
			temp.GetComponentInChildren<Text>().text = matches[i];
			// The flag is looked up by going from name to code to sprite.
			temp.GetComponentInChildren<Image>().sprite = parent.IC.GetFlag(parent.IC.GetCountryCode(matches[i]));
		}
	}

	void ShowProfileEdit()
	{
		// Make the canvas clickable
		Manager.Canvas.LastInteractable(false);
		canvasProfileEdit.Show();
	}

	void HideProfileEdit()
	{
		// Make the canvas clickable
		Manager.Canvas.LastInteractable(true);
		canvasProfileEdit.Hide();
	}

	void ShowCustomKeyboard()
	{
		// Make the canvas clickable
		Manager.Canvas.LastInteractable(false);
		canvasCustomKeyboard.Show();
	}

	void HideCustomKeyboard()
	{
		// Make the canvas clickable
		Manager.Canvas.LastInteractable(true);
		canvasCustomKeyboard.Hide();
	}

	void ShowSelectCountry()
	{
		// Make the canvas clickable
		Manager.Canvas.LastInteractable(false);
		canvasSelectCountry.Show();
	}

	void HideSelectCountry()
	{
		// Make the canvas clickable
		Manager.Canvas.LastInteractable(true);
		canvasSelectCountry.Hide();
	}

	void HideTabDrawers()
	{
		// Put the drawer back to standby
		gearTabDrawer.Play("MenuSelect3_standby");

		// Reset this to make it standby
		buttonGearSelect.Close();
	}

	/// <summary>
	/// Unlike HideTabDrawers, this acts only when the drawer is open and plays the close animation
	/// and sound.
	/// </summary>
	void CloseAnyTabDrawers()
	{
		if (buttonGearSelect.isOpen)
		{
			// UI Tab sound
			Manager.Audio.PlayMenuTabDrawer();

			// Transition out
			gearTabDrawer.Play("MenuSelect3_close");

			buttonGearSelect.Close();
		}
	}

	void OnCameraDrag()
	{
		CloseAnyTabDrawers();
	}

	//---- Event Delegates

	void OnCanvasRefresh()
	{
		SetLocked();

		SetSelectedGear();

		// Highlight Color
		buttonTeamRace.gameObject.GetComponent<Image>().color = Manager.Canvas.CurrentHilight;
		buttonProfileEditOkay.gameObject.GetComponent<Image>().color = Manager.Canvas.CurrentHilight;

		// Locked gear is greyed out. SetLocked runs first so these colours read the current lock
		// state.
		buttonGearRalleria1.GetComponent<Image>().color =
			(buttonGearRalleria1.isLocked) ? UIColor32.MenuDisabled : UIColor32.RalleriaOrange;
		buttonGearRalleria2.GetComponent<Image>().color =
			(buttonGearRalleria2.isLocked) ? UIColor32.MenuDisabled : UIColor32.RalleriaLightBlue;
		buttonGearRalleria3.GetComponent<Image>().color =
			(buttonGearRalleria3.isLocked) ? UIColor32.MenuDisabled : UIColor32.RalleriaRed;
	}

	void OnLanguageChanged()
	{
		// Set static text
		textTeamHeader.text = Manager.Language.GetString("labelTeamRoomHeader");

		buttonTeamRace.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonRace");
		buttonTeamGarage.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonGarage");
		buttonTeamProfile.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonEditProfile");

		buttonGearSelect.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonGearSelect");

		string ralleriaString = "Ralleria";
		buttonGearRalleria1.GetComponentInChildren<Text>().text = ralleriaString;
		buttonGearRalleria2.GetComponentInChildren<Text>().text = ralleriaString;
		buttonGearRalleria3.GetComponentInChildren<Text>().text = ralleriaString;

		labelProfileDetails.text = Manager.Language.GetString("labelProfileDetails")
			+ " (" + Manager.Language.GetString("labelProfileName")
			+ ", " + Manager.Language.GetString("labelProfileNumber")
			+ ", " + Manager.Language.GetString("labelProfileCountry")
			+ ", " + Manager.Language.GetString("labelProfileCode") + ")";

		textProfileEditHeader.text = Manager.Language.GetString("labelProfileEdit");
		textProfileEditName.text = Manager.Language.GetString("labelProfileName") + ":";
		textProfileEditNumber.text = Manager.Language.GetString("labelProfileNumber") + ":";
		textProfileEditCountry.text = Manager.Language.GetString("labelProfileCountry") + ":";
		textProfileEditCode.text = Manager.Language.GetString("labelProfileCode") + ":";
		textProfileEditCode.text = Manager.Language.GetString("labelProfileCode") + ":";

		buttonProfileEditOkay.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonOkay");
		buttonProfileEditCancel.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonCancel");

		textSelectCountryHeader.text = Manager.Language.GetString("labelSelectCountry");
	}
}
