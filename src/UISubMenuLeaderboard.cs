/*
 * Drives a leaderboard submenu where the player picks a track and a bike class from two tab
 * drawers, fetches matching players through a Leaderboard component added at Start, and lays them
 * out as rows in a scrollable panel. The fetch runs in the background: Lookup sets waitingForParse
 * and calls GetPlayers, the OnLeaderboard handler only stores the latest activity value, and
 * Update polls that value each frame. When Update sees UPDATED or ERROR, it updates the loading
 * indicator, re-enables the drawers and, on success, builds the rows. Drawer taps are ignored
 * while a fetch is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using Managers;
using Ralleria.Defaults;
using Extensions;

public class UISubMenuLeaderboard : MonoBehaviour
{
    [SerializeField]
    private Text textLeaderboardHeader;
    [SerializeField]
    private Button buttonLeaderboardRefresh;
    [SerializeField]
    private Button buttonLeaderboardClose;
    [SerializeField]
    private GameObject panelItems;
    [SerializeField]
    private UILeaderboardItem leaderboardItem;
    [SerializeField]
    private UILeaderboardItem leaderboardItemBlank;
    [SerializeField]
    private Scrollbar scrollbar;
    [SerializeField]
    private Image scrollLeaderboardHandle;
    [SerializeField]
    private UILoadingIndicator loading;
    [SerializeField]
    private Animator trackTabDrawer;
    [SerializeField]
    private UIButtonTabDrawer buttonTrackSelect;
    [SerializeField]
    private UIButtonSelectable buttonTrack1;
    [SerializeField]
    private UIButtonSelectable buttonTrack2;
    [SerializeField]
    private UIButtonSelectable buttonTrack3;
    [SerializeField]
    private Animator bikeTabDrawer;
    [SerializeField]
    private UIButtonTabDrawer buttonBikeSelect;
    [SerializeField]
    private UIButtonSelectable buttonBike1;
    [SerializeField]
    private UIButtonSelectable buttonBike2;
    [SerializeField]
    private UIButtonSelectable buttonBike3;

    /// <summary>
    /// The UIMenuMain on the same GameObject, used to return to the parent menu and to look up flag
    /// sprites through its IC member.
    /// </summary>
    private UIMenuMain parent;
    /// <summary>
    /// True from Lookup until Update sees UPDATED or ERROR. It gates both the Update state machine
    /// and OnClickTabDrawer.
    /// </summary>
    private bool waitingForParse;
    private Leaderboard leaderboard;
    /// <summary>
    /// Written only by OnLeaderboard and read only by Update, so the UI reacts to it on the next
    /// frame rather than inside the event call.
    /// </summary>
    private LeaderboardActivity leaderboardActivity;
    /// <summary>
    /// Both current values start at the enum defaults until a drawer button is picked.
    /// </summary>
    private TrackLocation currentTrack;
    private BikeClass currentBike;
    /// <summary>
    /// Captured when a drawer button is tapped, so that picking the option that is already current
    /// skips a new lookup.
    /// </summary>
    private TrackLocation previousTrack;
    private BikeClass previousBike;

    #region MonoBehaviour methods
    /// <summary>
    /// The events are reached through their type names, so each handler added here must be removed
    /// in OnDisable, or it stays attached after this menu is disabled.
    /// </summary>
    protected void OnEnable()
    {
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        CanvasManager.OnCanvasRefresh += OnCanvasRefresh;
        Leaderboard.OnLeaderboard += OnLeaderboard;
    }

    protected void OnDisable()
    {
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
        CanvasManager.OnCanvasRefresh -= OnCanvasRefresh;
        Leaderboard.OnLeaderboard -= OnLeaderboard;
    }

    void Start()
    {
        // Start runs once per component, so a single Leaderboard component is added and reused for
        // every lookup.
        this.parent = gameObject.GetComponent<UIMenuMain>();
        this.leaderboard = gameObject.AddComponent<Leaderboard>();
        // Labels are set from the default track and bike values, because no selection has been
        // made yet.
        SetTabDrawerLabels();
    }

    /// <summary>
    /// ERROR leaves the indicator visible with the error text. The rows stay empty because Lookup
    /// already removed them.
    /// </summary>
    void Update()
    {
        if( waitingForParse)
        {
            switch(leaderboardActivity)
            {
                case LeaderboardActivity.REQUESTING:
                    this.loading.Information("Requesting");
                    this.loading.Show();
                    break;
                case LeaderboardActivity.PROCESSING:
                    this.loading.Information("Processing");
                    break;
                case LeaderboardActivity.UPDATED:
                    this.loading.Information("Updated");
                    this.loading.Hide();
                    this.waitingForParse = false;
                    EnableTabDrawers(true);
                    this.BuildList();
                    break;
                case LeaderboardActivity.ERROR:
                    this.loading.Information("*** ERROR ***");
                    this.waitingForParse = false;
                    EnableTabDrawers(true);
                    break;
                case LeaderboardActivity.IDLE:
                default:
                    break;
            }
        }
    }
#endregion

#region User Interaction Handlers
    /// <summary>
    /// The close button hides both drawers in their standby state and hides the loader before
    /// handing control back to the parent menu. Every other button plays a click sound, but only
    /// the refresh button starts a lookup.
    /// </summary>
    public void OnClick(Button button)
    {
        if (button == this.buttonLeaderboardClose)
        {
            Manager.Audio.PlayMenuBack();
            this.HideTabDrawers();
            this.loading.Hide();
            this.parent.ShowParent();
        }
        else
        {
            Manager.Audio.PlayMenuClick();
            if (button == this.buttonLeaderboardRefresh)
            {
                // Open drawers are closed before the lookup disables their buttons.
                CloseAnyTabDrawers();
                Lookup();
            }
        }
    }

    /// <summary>
    /// At most one drawer is open at a time: opening one closes the other first.
    /// </summary>
    public void OnClickTabDrawer(UIButtonTabDrawer button)
    {
        // Block tab drawers while waitingForParse is true
        if( this.waitingForParse )
        {
            return;
        }
        Manager.Audio.PlayMenuTabDrawer();
        if (button == this.buttonTrackSelect)
        {
            // Stored before the drawer toggles, so that OnTrackSelect can compare the new choice
            // against it.
            this.previousTrack = this.currentTrack;
            if (this.buttonTrackSelect.isOpen)
            {
                this.trackTabDrawer.Play("MenuTrack_close");
                this.buttonTrackSelect.Close();
            }
            else
            {
                if (this.buttonBikeSelect.isOpen)
                {
                    this.bikeTabDrawer.Play("MenuBike_close");
                    this.buttonBikeSelect.Close();
                }
                this.trackTabDrawer.Play("MenuTrack_open");
                this.buttonTrackSelect.Open();
            }
        }
        else if (button == this.buttonBikeSelect)
        {
            this.previousBike = this.currentBike;
            if (this.buttonBikeSelect.isOpen)
            {
                this.bikeTabDrawer.Play("MenuBike_close");
                this.buttonBikeSelect.Close();
            }
            else
            {
                if (this.buttonTrackSelect.isOpen)
                {
                    this.trackTabDrawer.Play("MenuTrack_close");
                    this.buttonTrackSelect.Close();
                }
                this.bikeTabDrawer.Play("MenuBike_open");
                this.buttonBikeSelect.Open();
            }
        }
    }

    /// <summary>
    /// Turning off the drawers and clearing the rows come before the flag and the request, so that
    /// Update can start reacting to events from GetPlayers right away.
    /// </summary>
    public void Lookup()
    {
        EnableTabDrawers(false);
        RemoveList();

        waitingForParse = true;

        this.leaderboard.GetPlayers(this.currentTrack, this.currentBike);
    }
#endregion

#region Tab Drawer Methods
    /// <summary>
    /// For example, with previousTrack set to Malaysia, tapping buttonTrack2 sets Indonesia. The
    /// values differ, so the highlight moves, the drawer label becomes "Indonesia" and a lookup
    /// starts. Tapping buttonTrack1 instead only closes the drawer.
    /// </summary>
    public void OnTrackSelect(UIButtonSelectable button)
    {
        Manager.Audio.PlayMenuClick();
        if (button == this.buttonTrack1)
        {
            this.currentTrack = TrackLocation.Malaysia;
        }
        else if (button == this.buttonTrack2)
        {
            this.currentTrack = TrackLocation.Indonesia;
        }
        else if (button == this.buttonTrack3)
        {
            this.currentTrack = TrackLocation.Japan;
        }

        if (this.currentTrack != this.previousTrack)
        {
            ClearSelectTrackButtons();
            button.Selected();
            // The track label is the enum name, not a localized string.
            this.buttonTrackSelect.GetComponentInChildren<Text>().text = this.currentTrack.ToString();
            Lookup();
        }

        CloseAnyTabDrawers();
    }

    /// <summary>
    /// This works like OnTrackSelect, but the drawer label comes from the language strings for the
    /// chosen bike class.
    /// </summary>
    public void OnBikeSelect(UIButtonSelectable button)
    {
        Manager.Audio.PlayMenuClick();
        if (button == this.buttonBike1)
        {
            // Y15
            this.currentBike = BikeClass.Y15;
        }
        else if (button == this.buttonBike2)
        {
            // R25
            this.currentBike = BikeClass.R25;
        }
        else if (button == this.buttonBike3)
        {
            // ANY
            this.currentBike = BikeClass.Any;
        }

        if (this.currentBike != this.previousBike)
        {
            ClearSelectBikeButtons();
            button.Selected();
            string bikeClass = string.Empty;
            switch( this.currentBike )
            {
                case BikeClass.Y15:
                    bikeClass = Manager.Language.GetString("labelBikeNameY15");
                    break;
                case BikeClass.R25:
                    bikeClass = Manager.Language.GetString("labelBikeNameR25");
                    break;
                case BikeClass.Any:
                    bikeClass = Manager.Language.GetString("labelBikeNameGeneric");
                    break;
            }
            Text buttonText = this.buttonBikeSelect.GetComponentInChildren<Text>();
            buttonText.text = bikeClass;
            // The layout is marked dirty so the button resizes to fit the new label.
            buttonText.SetLayoutDirty();
            Lookup();
        }

        CloseAnyTabDrawers();
    }
#endregion

#region Helper Methods
    /// <summary>
    /// This disables only the two drawer buttons. The option buttons inside the drawers are left as
    /// they are.
    /// </summary>
    private void EnableTabDrawers(bool mode)
    {
        this.buttonTrackSelect.interactable = mode;
        this.buttonBikeSelect.interactable = mode;
    }
    private void ClearSelectTrackButtons()
    {
        this.buttonTrack1.Unselected();
        this.buttonTrack2.Unselected();
        this.buttonTrack3.Unselected();
    }

    private void ClearSelectBikeButtons()
    {
        this.buttonBike1.Unselected();
        this.buttonBike2.Unselected();
        this.buttonBike3.Unselected();
    }

    /// <summary>
    /// The option highlights are fixed to the first track button and the first bike button,
    /// whatever currentTrack and currentBike hold.
    /// </summary>
    private void SetTabDrawerLabels()
    {
        this.buttonTrackSelect.GetComponentInChildren<Text>().text = this.currentTrack.ToString();
        this.buttonTrack1.GetComponentInChildren<Text>().text = "Malaysia";
        this.buttonTrack2.GetComponentInChildren<Text>().text = "Indonesia";
        this.buttonTrack3.GetComponentInChildren<Text>().text = "Japan";

        this.buttonTrack1.Selected();
        this.buttonTrack2.Unselected();
        this.buttonTrack3.Unselected();

        string bikeClass = string.Empty;
        switch( this.currentBike )
        {
            case BikeClass.Y15:
                bikeClass = Manager.Language.GetString("labelBikeNameY15");
                break;
            case BikeClass.R25:
                bikeClass = Manager.Language.GetString("labelBikeNameR25");
                break;
            case BikeClass.Any:
                bikeClass = Manager.Language.GetString("labelBikeNameGeneric");
                break;
        }

        Text buttonText = this.buttonBikeSelect.GetComponentInChildren<Text>();
        buttonText.text = bikeClass;
        buttonText.SetLayoutDirty();

        this.buttonBike1.GetComponentInChildren<Text>().text = Manager.Language.GetString("labelBikeNameY15");
        this.buttonBike2.GetComponentInChildren<Text>().text = Manager.Language.GetString("labelBikeNameR25");
        this.buttonBike3.GetComponentInChildren<Text>().text = Manager.Language.GetString("labelBikeNameGeneric");
        // Each bike option gets its own color. OnCanvasRefresh reapplies the first two.
        this.buttonBike1.GetComponent<Image>().color = UIColor32.RalleriaLightBlue;
        this.buttonBike2.GetComponent<Image>().color = UIColor32.RalleriaRed;
        this.buttonBike3.GetComponent<Image>().color = UIColor32.RalleriaBlack;
        this.buttonBike1.GetComponentInChildren<Text>().SetLayoutDirty();

        this.buttonBike1.Selected();
        this.buttonBike2.Unselected();
        this.buttonBike3.Unselected();
    }

    /// <summary>
    /// The close animation plays only for a drawer that is currently open.
    /// </summary>
    private void CloseAnyTabDrawers()
    {
        if (this.buttonTrackSelect.isOpen)
        {
            this.trackTabDrawer.Play("MenuTrack_close");
            this.buttonTrackSelect.Close();
        }

        if (this.buttonBikeSelect.isOpen)
        {
            this.bikeTabDrawer.Play("MenuBike_close");
            this.buttonBikeSelect.Close();
        }
    }

    /// <summary>
    /// Unlike CloseAnyTabDrawers, this sends both drawers to standby without checking whether they
    /// are open.
    /// </summary>
    private void HideTabDrawers()
    {
        this.trackTabDrawer.Play("MenuTrack_standby");
        this.bikeTabDrawer.Play("MenuBike_standby");
        this.buttonTrackSelect.Close();
        this.buttonBikeSelect.Close();
    }
	
    private void OnLeaderboard( LeaderboardActivity activity)
    {
        this.leaderboardActivity = activity;
    }
    /// <summary>
    /// Blank spacer rows are also UILeaderboardItem components, so they are removed too. Destroy
    /// takes effect at the end of the frame, so the old objects still exist during the rest of this
    /// frame.
    /// </summary>
    private void RemoveList()
    {
        UILeaderboardItem[] items = this.panelItems.GetComponentsInChildren<UILeaderboardItem>();
        foreach( UILeaderboardItem item in items )
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Builds rows in the order the players appear in leaderboard.Players. Rank is the 1-based
    /// position in that list.
    /// </summary>
    private void BuildList()
    {
        // bg is always true, so each XOR flips oe. The first row gets 0.9 gray, the second 0.8,
        // and so on, alternating.
        bool oe = true;
        RectTransform parentSize = this.panelItems.GetComponent<RectTransform>();
        bool bg = true;
        int rowCount = leaderboard.Players.Count;

        // Add a blank item as header offset
        UILeaderboardItem itemB = (UILeaderboardItem)Instantiate(this.leaderboardItemBlank, Vector3.zero, Quaternion.identity);
        itemB.transform.SetParent(this.panelItems.gameObject.transform, false);

        string y15label = Manager.Language.GetString("labelBikeNameY15");
        string r25label = Manager.Language.GetString("labelBikeNameR25");

        for ( int i = 0; i < rowCount; i++ )
        {
            UILeaderboardItem item = (UILeaderboardItem)Instantiate(this.leaderboardItem, Vector3.zero, Quaternion.identity);
            item.transform.SetParent(this.panelItems.gameObject.transform, false);
            item.Rank = (i+1).ToString();
            item.Name = this.leaderboard.Players[i].PlayerName;
            // A bike string that matches neither Y15 nor R25 leaves item.Bike at whatever the
            // prefab holds.
            if( this.leaderboard.Players[i].PlayerBike == BikeClass.Y15.ToString() )
            {
                item.Bike = y15label;
            }
            else if( this.leaderboard.Players[i].PlayerBike == BikeClass.R25.ToString() )
            {
                item.Bike = r25label;
            }
            item.Flag.sprite = parent.IC.GetFlag(this.leaderboard.Players[i].PlayerCountryCode);
            item.Country = this.leaderboard.Players[i].PlayerCountryCode;
            item.Time = this.leaderboard.Players[i].PlayerTime.BuildTimeSpan();
            // Simple banding mechanism
            oe ^= bg;
            if( oe )
            {
                item.Background.color = new Color(0.8f, 0.8f, 0.8f);
            }
            else
            {
                item.Background.color = new Color(0.9f, 0.9f, 0.9f);
            }
        }
        // Add a blank item as footer offset
        UILeaderboardItem itemF = (UILeaderboardItem)Instantiate(this.leaderboardItemBlank, Vector3.zero, Quaternion.identity);
        itemF.transform.SetParent(this.panelItems.gameObject.transform, false);

        // Resize the panel
        rowCount = rowCount + 2;
        parentSize.sizeDelta = new Vector2(0.0f, rowCount * 40.0f);

        // Set Scrollbar to top
        this.scrollbar.value = 1.0f;
    }

    /// <summary>
    /// Reapplies the current highlight color to the scrollbar handle, along with the colors of the
    /// first two bike options.
    /// </summary>
    private void OnCanvasRefresh()
    {
        // Set handle color
        scrollLeaderboardHandle.gameObject.GetComponent<Image>().color = Manager.Canvas.CurrentHilight;
        this.buttonBike1.GetComponent<Image>().color = UIColor32.RalleriaLightBlue;
        this.buttonBike2.GetComponent<Image>().color = UIColor32.RalleriaRed;
    }

    /// <summary>
    /// Only the header text is relocalized. The drawer labels keep the language they had when they
    /// were last set.
    /// </summary>
    private void OnLanguageChanged()
    {
        this.textLeaderboardHeader.text = Manager.Language.GetString ("labelLeaderboardHeader");
    }
#endregion
}
