/*
 * Runs the garage screen of the main menu, where the player picks a bike class and its paint
 * colour and reads that bike's specification table. The public handlers take the pressed control
 * as an argument and write the choice into Module.Stages.Data and the preference data. They then
 * ask BikesParent to redraw the model and refresh the labels, and leave through the UIMenuMain
 * found on the same GameObject. While the component is enabled it listens for language changes,
 * canvas refreshes and camera drags, which relabel the text, recolour and lock the buttons, and
 * close any open drawer. Each drawer's state is held twice, in the UIButtonTabDrawer isOpen flag
 * and in its Animator state, and every path changes both together.
 */
using Modules;
using Ralleria;

using Ralleria.Defaults;


using UnityEngine;
using UnityEngine.UI;


public class UISubMenuGarage : MonoBehaviour {

    #region SERIALIZABLE FIELDS

    // 'GARAGE' Screen Components //

    [SerializeField] private Text   textGarageHeader    = null;
    [SerializeField] private Button buttonGarageClose   = null;
    [SerializeField] private Button buttonGarageRace    = null;
    [SerializeField] private Button buttonGarageTeam    = null;
    [SerializeField] private Text   textBikeSpecsAnnounce   = null;
    [SerializeField] private Button buttonBikeSpecsAnnounce = null;

    /// <summary>
    /// The bike-select drawer: this Animator plays its states while buttonBikeSelect keeps the
    /// matching open flag.
    /// </summary>
    [SerializeField] private Animator           bikeTabDrawer       = null;
    [SerializeField] private UIButtonTabDrawer  buttonBikeSelect    = null;
    [SerializeField] private UIButtonTabDrawerItem  buttonBikeY15   = null;
    [SerializeField] private UIButtonTabDrawerItem  buttonBikeR25   = null;

    /// <summary>
    /// Colour drawer for the Y15 class; Init, OnBikeSelect and HideTabDrawers show it only while
    /// Y15 is the current bike and play the hidden state otherwise.
    /// </summary>
    [SerializeField] private Animator           colorY15TabDrawer   = null;
    [SerializeField] private UIButtonTabDrawer  buttonY15Colors     = null;
    [SerializeField] private Text   textY15BikeClass    = null;
    [SerializeField] private Image  imageY15Color1      = null;
    [SerializeField] private Image  imageY15Color2      = null;
    [SerializeField] private Image  imageY15Color3      = null;
    [SerializeField] private Button buttonY15Color1     = null;
    [SerializeField] private Button buttonY15Color2     = null;
    [SerializeField] private Button buttonY15Color3     = null;

    /// <summary>
    /// Colour drawer for the R25 class, shown and hidden as the mirror image of the Y15 drawer.
    /// </summary>
    [SerializeField] private Animator           colorR25TabDrawer   = null;
    [SerializeField] private UIButtonTabDrawer  buttonR25Colors     = null;
    [SerializeField] private Text   textR25BikeClass    = null;
    [SerializeField] private Image  imageR25Color1      = null;
    [SerializeField] private Image  imageR25Color2      = null;
    [SerializeField] private Button buttonR25Color1     = null;
    [SerializeField] private Button buttonR25Color2     = null;

    [SerializeField] private BikesParent bikesParent = null;
    /// <summary>
    /// One specification table is shared by all three drawers: it plays its open state whenever any
    /// drawer opens and its close state whenever one closes.
    /// </summary>
    [SerializeField] private Animator    bikeSpecsTable          = null;
    [SerializeField] private Text   textBikeName            = null;
    [SerializeField] private Text   textBikeDisclaimer      = null;
    [SerializeField] private Text   textBikeType            = null;
    [SerializeField] private Text   textBikeDisp            = null;
    [SerializeField] private Text   textBikePower           = null;
    [SerializeField] private Text   textBikeTorque          = null;
    [SerializeField] private Text   textBikeTrans           = null;
    [SerializeField] private Text   textBikeTypeDetail      = null;
    [SerializeField] private Text   textBikeDispDetail      = null;
    [SerializeField] private Text   textBikePowerDetail     = null;
    [SerializeField] private Text   textBikeTorqueDetail    = null;
    [SerializeField] private Text   textBikeTransDetail     = null;

    #endregion


    #region FIELDS

    /// <summary>
    /// Set in Start from the same GameObject, so it stays null until Start has run, and OnClick
    /// with Close, Race or Team would throw a NullReferenceException before then.
    /// </summary>
    private UIMenuMain parent = null;

    #endregion


    #region UNITY EVENTS

    /// <summary>
    /// Subscribing here and removing the same handlers in OnDisable keeps one subscription per
    /// enable, so a disabled menu gets no relabel, refresh or drag callbacks.
    /// </summary>
    private void OnEnable() {
        Managers.LanguageManager     .OnLanguageChanged += OnLanguageChanged;
        Managers.CanvasManager       .OnCanvasRefresh   += OnCanvasRefresh;
        CameraDrag                   .OnCameraDrag      += OnCameraDrag;
    }

    private void OnDisable() {
        Managers.LanguageManager     .OnLanguageChanged -= OnLanguageChanged;
        Managers.CanvasManager       .OnCanvasRefresh   -= OnCanvasRefresh;
        CameraDrag                   .OnCameraDrag      -= OnCameraDrag;
    }

    private void Start() {
        parent = gameObject.GetComponent<UIMenuMain>();
    }

    #endregion


    #region PUBLIC METHODS

    /// <summary>
    /// Sets the two colour drawers to match the stored bike: the current class's drawer goes to
    /// standby and the other's goes to hidden. The isOpen flags are not touched, and a class other
    /// than Y15 or R25 leaves both animators as they are.
    /// </summary>
    public void Init() {
        if (Module.Stages.Data.CurrentBike == BikeClass.Y15) {
            colorR25TabDrawer.Play("MenuR25Colors_hidden");
            colorY15TabDrawer.Play("MenuY15Colors_standby");
        }
        else if (Module.Stages.Data.CurrentBike == BikeClass.R25) {
            colorY15TabDrawer.Play("MenuY15Colors_hidden");
            colorR25TabDrawer.Play("MenuR25Colors_standby");
        }
    }

    /// <summary>
    /// Close plays the back sound and returns early; every other button, including the website
    /// button and any unmatched one, plays the change sound first.
    /// </summary>
    public void OnClick(Button button) {

        // Close
        if (button == buttonGarageClose) {
            Managers.Manager.Audio.PlayMenuBack();

            // Drawers are snapped to standby after leaving, so the garage reopens with everything
            // closed, and the stage data, including colours picked with OnColorSelect, is saved
            // only on these three exits.
            parent.ShowParent();
            HideTabDrawers();

            Module.Stages.Save();
            return;
        }

        Managers.Manager.Audio.PlayMenuChange();

        // Race
        if (button == buttonGarageRace) {
            parent.ShowRace();
            HideTabDrawers();

            Module.Stages.Save();
        }

        // Team
        else if (button == buttonGarageTeam) {
            parent.ShowTeam();
            HideTabDrawers();

            Module.Stages.Save();
        }

        // Official Website
        if (button == buttonBikeSpecsAnnounce) {
            Module.Social.OpenRalleriaWebsite();
        }
    }

    /// <summary>
    /// Toggles the drawer that was pressed. Opening one first closes any other open drawer, so at
    /// most one is open at a time, and the spec table follows. Example: with the Y15 colour drawer
    /// open, pressing bike select closes the Y15 drawer, opens the bike drawer and plays the spec
    /// table's open state again.
    /// </summary>
    public void OnClickTabDrawer(UIButtonTabDrawer button) {

        Managers.Manager.Audio.PlayMenuTabDrawer();

        // Open Bike Select Tab Drawer & Close Bike Specs Table
        if (button == buttonBikeSelect) {
            // An open bike drawer is closed together with the spec table; otherwise both colour
            // drawers are checked, because only this branch can find either of them open.
            if (buttonBikeSelect.isOpen) {

                // Current Tab Drawer
                bikeTabDrawer.Play("MenuSelect2_close");
                buttonBikeSelect.Close();

                // Bike Specification Table
                bikeSpecsTable.Play("MenuBikeSpecs_close");
            }
            else {

                // Open Color Tab Drawer: Ralleria Facing Homeward Y (15)
                if (buttonY15Colors.isOpen) {

                    // Current Tab Drawer
                    colorY15TabDrawer.Play("MenuY15Colors_close");
                    buttonY15Colors.Close();
                }

                // Open Color Tab Drawer: Ralleria Facing Homeward R (25)
                if (buttonR25Colors.isOpen) {

                    // Current Tab Drawer
                    colorR25TabDrawer.Play("MenuR25Colors_close");
                    buttonR25Colors.Close();
                }

                // Current Tab Drawer
                bikeTabDrawer.Play("MenuSelect2_open");
                buttonBikeSelect.Open();

                // Bike Specification Table
                bikeSpecsTable.Play("MenuBikeSpecs_open");
            }
        }

        // Open Color Tab Drawer & Close Bike Specs Table: Ralleria Facing Homeward Y (15)
        else if (button == buttonY15Colors) {
            // The colour branches only need to close the bike drawer, since only the current
            // class's colour drawer is visible to be opened.
            if (buttonY15Colors.isOpen) {
                colorY15TabDrawer.Play("MenuY15Colors_close");
                buttonY15Colors.Close();

                // Bike Specification Table
                bikeSpecsTable.Play("MenuBikeSpecs_close");
            }
            else {

                // Close Bike Select Tab Drawer
                if (buttonBikeSelect.isOpen) {

                    // Current Tab Drawer
                    bikeTabDrawer.Play("MenuSelect2_close");
                    buttonBikeSelect.Close();
                }

                // Current Tab Drawer
                colorY15TabDrawer.Play("MenuY15Colors_open");
                buttonY15Colors.Open();

                // Bike Specification Table
                bikeSpecsTable.Play("MenuBikeSpecs_open");
            }
        }

        // Open Color Tab Drawer & Close Bike Specs Table: Ralleria Facing Homeward R (25)
        else if (button == buttonR25Colors) {
            if (buttonR25Colors.isOpen) {
                colorR25TabDrawer.Play("MenuR25Colors_close");
                buttonR25Colors.Close();

                // Bike Specification Table
                bikeSpecsTable.Play("MenuBikeSpecs_close");
            }
            else {

                // Close Bike Select Tab Drawer
                if (buttonBikeSelect.isOpen) {

                    // Current Tab Drawer
                    bikeTabDrawer.Play("MenuSelect2_close");
                    buttonBikeSelect.Close();
                }

                // Current Tab Drawer
                colorR25TabDrawer.Play("MenuR25Colors_open");
                buttonR25Colors.Open();

                // Bike Specification Table
                bikeSpecsTable.Play("MenuBikeSpecs_open");
            }
        }
    }

    /// <summary>
    /// Switches the bike class in the preference data and in the stages module, then restores the
    /// last colour chosen for that class. The class's colour drawer is brought to standby and the
    /// other hidden. A button matching neither item still redraws the model, saves the preference
    /// and refreshes the labels.
    /// </summary>
    public void OnBikeSelect(UIButtonTabDrawerItem button) {

        Managers.Manager.Audio.PlayMenuClick();

        // Ralleria Facing Homeward Y (15)
        if (button == buttonBikeY15) {
            Managers.Manager.Preference.Data.CurrentBikeClass = BikeClass.Y15;

            // Stages
            Module.Stages.ChangeBike(BikeClass.Y15);
            // Colour memory is per class. Example: pick Y15 red, switch to R25, then back to Y15;
            // PreviousY15Color is still Y15_Red, so red is applied again.
            Module.Stages.ChangeBikeColor(Module.Stages.Data.PreviousY15Color);

            // Open Color Tab Drawer: Ralleria Facing Homeward Y (15)
            colorY15TabDrawer.Play("MenuY15Colors_standby");
            colorR25TabDrawer.Play("MenuR25Colors_hidden");
        }

        // Ralleria Facing Homeward R (25)
        else if (button == buttonBikeR25) {
            Managers.Manager.Preference.Data.CurrentBikeClass = BikeClass.R25;

            // Stages
            Module.Stages.ChangeBike(BikeClass.R25);
            Module.Stages.ChangeBikeColor(Module.Stages.Data.PreviousR25Color);

            // Open Color Tab Drawer: Ralleria Facing Homeward R (25)
            colorR25TabDrawer.Play("MenuR25Colors_standby");
            colorY15TabDrawer.Play("MenuY15Colors_hidden");
        }

        // The bike view is updated only after the stage data and preference already hold the new
        // class, and the model is painted in its restored colour.
        bikesParent.ChangeBikeClass();
        bikesParent.ChangeBikeColor();
        // Only the preference is saved here; the stage data waits for one of the exits in OnClick.
        Managers.Manager.Preference.SaveBikeClass();

        // Button Component
        SetMenuSelectedBike();
        SetMenuBikeSpecification();
        Managers.Manager.Canvas.SetCurrentHilight();
    }

    /// <summary>
    /// Stores the chosen paint both as the current colour and in the class's own memory slot, which
    /// OnBikeSelect later reads back. An unmatched button leaves the data unchanged but still
    /// redraws the model and refreshes the labels. Nothing is saved until the screen is left
    /// through OnClick.
    /// </summary>
    public void OnColorSelect(Button button) {

        Managers.Manager.Audio.PlayMenuClick();

        // Ralleria Facing Homeward Y (15)
        if (button == buttonY15Color1) {
            Module.Stages.Data.CurrentBikeColor = BikeColors.Y15_Silver;
            Module.Stages.Data.PreviousY15Color = BikeColors.Y15_Silver;

        } else if (button == buttonY15Color2) {
            Module.Stages.Data.CurrentBikeColor = BikeColors.Y15_Red;
            Module.Stages.Data.PreviousY15Color = BikeColors.Y15_Red;

        } else if (button == buttonY15Color3) {
            Module.Stages.Data.CurrentBikeColor = BikeColors.Y15_Black;
            Module.Stages.Data.PreviousY15Color = BikeColors.Y15_Black;
        }

        // Ralleria Facing Homeward R (25)
        else if (button == buttonR25Color1) {
            Module.Stages.Data.CurrentBikeColor = BikeColors.R25_Blue;
            Module.Stages.Data.PreviousR25Color = BikeColors.R25_Blue;

        } else if (button == buttonR25Color2) {
            Module.Stages.Data.CurrentBikeColor = BikeColors.R25_Red;
            Module.Stages.Data.PreviousR25Color = BikeColors.R25_Red;
        }

        bikesParent.ChangeBikeColor();

        // Button Component
        SetMenuBikeSpecification();
        Managers.Manager.Canvas.SetCurrentHilight();
    }

    #endregion


    #region IMPLEMENTATIONS

    /// <summary>
    /// Copies the lock flags from the stages module: item1 locks the Y15 button and item2 the R25
    /// button.
    /// </summary>
    private void SetMenuLockedBikes() {

        Options options = Module.Stages.CurrentBikes();

        buttonBikeY15.Locked = options.item1;
        buttonBikeR25.Locked = options.item2;
    }

    /// <summary>
    /// Both items are cleared before the current one is marked, so exactly one is selected for Y15
    /// or R25 and none for any other class.
    /// </summary>
    private void SetMenuSelectedBike() {

        // Unselect
        buttonBikeY15.Unselected();
        buttonBikeR25.Unselected();

        // Current
        switch (Module.Stages.Data.CurrentBike) {

            case BikeClass.Y15: buttonBikeY15.Selected(); break;
            case BikeClass.R25: buttonBikeR25.Selected(); break;
        }
    }

    /// <summary>
    /// Fills only the value column of the table for the current class; the row titles are set in
    /// OnLanguageChanged. With any other class the previous values stay on screen.
    /// </summary>
    private void SetMenuBikeSpecification() {

        // Ralleria Facing Homeward Y (15)
        if (Module.Stages.Data.CurrentBike == BikeClass.Y15) {

            textBikeName        .text = Managers.Manager.Language.GetString("labelBikeNameY15");
            textBikeTypeDetail  .text = Managers.Manager.Language.GetString("labelBikeY15_Type");
            textBikeDispDetail  .text = Managers.Manager.Language.GetString("labelBikeY15_Displacement");
            textBikePowerDetail .text = Managers.Manager.Language.GetString("labelBikeY15_Power");
            textBikeTorqueDetail.text = Managers.Manager.Language.GetString("labelBikeY15_Torque");
            textBikeTransDetail .text = Managers.Manager.Language.GetString("labelBikeY15_Transmission");
        }

        // Ralleria Facing Homeward R (25)
        else if (Module.Stages.Data.CurrentBike == BikeClass.R25) {

            textBikeName        .text = Managers.Manager.Language.GetString("labelBikeNameR25");
            textBikeTypeDetail  .text = Managers.Manager.Language.GetString("labelBikeR25_Type");
            textBikeDispDetail  .text = Managers.Manager.Language.GetString("labelBikeR25_Displacement");
            textBikePowerDetail .text = Managers.Manager.Language.GetString("labelBikeR25_Power");
            textBikeTorqueDetail.text = Managers.Manager.Language.GetString("labelBikeR25_Torque");
            textBikeTransDetail .text = Managers.Manager.Language.GetString("labelBikeR25_Transmission");
        }
    }

    /// <summary>
    /// Used when leaving the screen: it jumps straight to the standby and hidden states without
    /// close animations or sound, and clears all three open flags whatever they held before.
    /// </summary>
    private void HideTabDrawers() {

        bikeTabDrawer   .Play("MenuSelect2_standby");
        bikeSpecsTable  .Play("MenuBikeSpecs_standby");

        // Current
        if (Module.Stages.Data.CurrentBike == BikeClass.Y15) {
            colorY15TabDrawer   .Play("MenuY15Colors_standby");
            colorR25TabDrawer   .Play("MenuR25Colors_hidden");
        }

        // Current
        else if (Module.Stages.Data.CurrentBike == BikeClass.R25) {
            colorY15TabDrawer   .Play("MenuY15Colors_hidden");
            colorR25TabDrawer   .Play("MenuR25Colors_standby");
        }

        buttonBikeSelect.Close();
        buttonY15Colors .Close();
        buttonR25Colors .Close();
    }

    /// <summary>
    /// Unlike HideTabDrawers, this plays the close animation and the drawer sound only for drawers
    /// that are open, so a drag with nothing open does nothing.
    /// </summary>
    private void CloseAnyTabDrawers() {

        // Bike Select Tab Drawer
        if (buttonBikeSelect.isOpen) {
            Managers.Manager.Audio.PlayMenuTabDrawer();

            bikeTabDrawer.Play("MenuSelect2_close");
            buttonBikeSelect.Close();
            bikeSpecsTable.Play("MenuBikeSpecs_close");
        }

        // 'Ralleria Facing Homeward Y (15)' Color Tab Drawer
        if (buttonY15Colors.isOpen) {
            Managers.Manager.Audio.PlayMenuTabDrawer();

            colorY15TabDrawer.Play("MenuY15Colors_close");
            buttonY15Colors.Close();
            bikeSpecsTable.Play("MenuBikeSpecs_close");
        }

        // 'Ralleria Facing Homeward R (25)' Color Tab Drawer
        if (buttonR25Colors.isOpen) {
            Managers.Manager.Audio.PlayMenuTabDrawer();

            colorR25TabDrawer.Play("MenuR25Colors_close");
            buttonR25Colors.Close();
            bikeSpecsTable.Play("MenuBikeSpecs_close");
        }
    }

    #region CALLBACK METHODS

    /// <summary>
    /// Dragging the camera closes whatever drawer is open.
    /// </summary>
    private void OnCameraDrag() {
        CloseAnyTabDrawers();
    }

    /// <summary>
    /// Lock flags are refreshed first because the bike button colours below read isLocked. A locked
    /// bike shows the disabled colour, and an unlocked one shows its class colour.
    /// </summary>
    private void OnCanvasRefresh() {

        SetMenuLockedBikes();
        SetMenuSelectedBike();

        // 'Garage' & 'Team' Screen: Button Colors
        //      Note: "Interactable" boolean is controlled at 'Unity' level.

        buttonGarageRace.gameObject.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;
        buttonBikeY15   .GetComponent<Image>().color = buttonBikeY15.isLocked ? UIColor32.MenuDisabled : UIColor32.RalleriaLightBlue;
        buttonBikeR25   .GetComponent<Image>().color = buttonBikeR25.isLocked ? UIColor32.MenuDisabled : UIColor32.RalleriaRed;

        // Y15 Colors
        imageY15Color1  .color = UIColor32.Y15_Silver;
        imageY15Color2  .color = UIColor32.Y15_Red;
        imageY15Color3  .color = UIColor32.Y15_Black;

        // R25 Colors
        imageR25Color1  .color = UIColor32.R25_Blue;
        imageR25Color2  .color = UIColor32.R25_Red;
    }

    /// <summary>
    /// Relabels every static text from the language manager; both colour drawer buttons share one
    /// key, so they always read the same.
    /// </summary>
    private void OnLanguageChanged() {

        // Garage
        textGarageHeader.text = Managers.Manager.Language.GetString("labelGarageHeader");
        buttonGarageRace.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonRace");
        buttonGarageTeam.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonTeam");

        textBikeSpecsAnnounce.text = Managers.Manager.Language.GetString("buttonBikeSpecsAnnounce");
        textBikeType .text = Managers.Manager.Language.GetString("labelBikeSpecs_Type");
        textBikeDisp .text = Managers.Manager.Language.GetString("labelBikeSpecs_Displacement");
        textBikePower.text = Managers.Manager.Language.GetString("labelBikeSpecs_Power");
        textBikeTrans.text = Managers.Manager.Language.GetString("labelBikeSpecs_Transmission");
        textBikeTorque.text = Managers.Manager.Language.GetString("labelBikeSpecs_Torque");
        textBikeDisclaimer.text = Managers.Manager.Language.GetString("labelBikeSpecs_Disclaimer");

        // Called again so the detail values also appear in the new language, not just the row
        // titles.
        SetMenuBikeSpecification();

        // Bikes
        buttonBikeY15.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("labelBikeNameY15");
        buttonBikeR25.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("labelBikeNameR25");
        buttonBikeSelect.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonBikeSelect");
        buttonY15Colors .GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonColorSelect");
        buttonR25Colors .GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonColorSelect");

        // The colour drawers' class captions reuse the same name keys as the bike buttons above.
        textY15BikeClass.text = Managers.Manager.Language.GetString("labelBikeNameY15");
        textR25BikeClass.text = Managers.Manager.Language.GetString("labelBikeNameR25");
    }

    #endregion

    #endregion
}
