/*
 * Runs the main menu. Each main button opens its canvas through the canvas manager, and some first
 * move the menu camera or initialise a sibling sub-menu component. Start sets up the beta feedback
 * button, resets the time scale, refreshes language and canvas colours, starts the menu music and
 * shows the main canvas. Escape steps back from a popup or sub-canvas toward the main canvas, and
 * on the main canvas Escape or Return offers to quit to the end scene. Language and canvas refresh
 * events relabel and recolour the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuMain : MonoBehaviour
{
    /// <summary>
    /// Null until Start adds the InternationalCodes component.
    /// </summary>
    public InternationalCodes IC { get { return this.ic; } }

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // The UI Canvases:

    [SerializeField]
    private UICanvasSwitcher canvasMain;
    [SerializeField]
    private UICanvasSwitcher canvasRace;
    [SerializeField]
    private UICanvasSwitcher canvasTeam;
    [SerializeField]
    private UICanvasSwitcher canvasGarage;
    [SerializeField]
    private UICanvasSwitcher canvasLeaderboard;
    [SerializeField]
    private UICanvasSwitcher canvasOptions;
    [SerializeField]
    private UICanvasSwitcher canvasAbout;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // The Camera:

    [SerializeField]
    private UICameraSwitcher cameraSwitcher;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // The Buttons:

    [SerializeField]
    private Button buttonMainRace;

    [SerializeField]
    private Button buttonMainTeam;

    [SerializeField]
    private Button buttonMainGarage;

    [SerializeField]
    private Button buttonMainLeaderboard;

    [SerializeField]
    private Button buttonMainOptions;
    [SerializeField]
    private Button buttonMainAbout;
    [SerializeField]
    private Button buttonMainExit;

    [SerializeField]
    private Button buttonMainFacebook;

    [SerializeField]
    private Button buttonMainShare;

    [SerializeField]
    private Button buttonMainBetaGroup;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // Text to switch langauge:

    [SerializeField]
    private Text textMainBetaGroup;

    /// <summary>
    /// Built in Start only for unpublished releases; OnLanguageChanged writes it into the beta
    /// text, so it stays null in published builds, where that text is disabled.
    /// </summary>
    private string betaCommunityMessage;
    private InternationalCodes ic;

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

    #region While Events Are Running

    private void OnEnable()
    {
        // Both events are static, so unsubscribing in OnDisable stops them reaching a disabled
        // menu.
        Managers.LanguageManager.OnLanguageChanged += OnLanguageChanged;
        Managers.CanvasManager.OnCanvasRefresh += OnCanvasRefresh;
    }

    private void OnDisable()
    {
        Managers.LanguageManager.OnLanguageChanged -= OnLanguageChanged;
        Managers.CanvasManager.OnCanvasRefresh -= OnCanvasRefresh;
    }

    #endregion

    #region Standard Unity Methods

    private void Start()
    {
        // This runs before the language refresh below because OnLanguageChanged copies
        // betaCommunityMessage into the beta text.
        if (Managers.Manager.Preference.Release != Ralleria.Defaults.ReleaseSetting.Published)
        {
            betaCommunityMessage = Managers.Manager.Preference.Data.SoftwareName + " " + Managers.Manager.Preference.Data.SoftwareVersion + " - Please post feedback or bugs >>";
        }
        else
        {
            buttonMainBetaGroup.interactable = false;
            buttonMainBetaGroup.gameObject.GetComponent<Image>().enabled = false;
            textMainBetaGroup.enabled = false;
        }

        // The race scene pauses with PauseRace and can load the main menu straight from its paused
        // return popup, so the time scale is set back to 1 here.
        Time.timeScale = 1f;
        Managers.Manager.Language.Refresh();
        Managers.Manager.Canvas.Refresh();                              

        Managers.Manager.Audio.PlayMenuMusic();

        // Added at run time rather than looked up, so each Start adds a new InternationalCodes to
        // this GameObject.
        ic = this.gameObject.AddComponent<InternationalCodes>();  

        ShowParent();
        Modules.Module.ParseWrapper.ShowAnnouncement();
    }

    private void Update()
    {
        // Escape closes an open popup, or otherwise returns to the main canvas. On the main canvas
        // (interactable only while shown with no popup over it) Escape or Return asks to quit.
        if (Input.GetKeyDown(KeyCode.Escape) && !canvasMain.Interactable)
        {
            if (Managers.Manager.Canvas.IsShowing)
                Managers.Manager.Canvas.HidePopup();
            else
                ShowParent();
        }
        else if ((Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return)) && canvasMain.Interactable)
        {
            Managers.Manager.Audio.PlayMenuChange();

            Managers.Manager.Canvas.ShowPopup(
                Managers.Manager.Language.GetString("messagePopupHeader"),
                Managers.Manager.Language.GetString("messagePopupQuit"),
                Managers.Manager.Language.GetString("buttonOkay"),
                ReturnCallback
            );                    
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Matches the clicked button by reference; Exit loads the end scene synchronously, and the
    /// social buttons open pages through the Social module.
    /// </summary>
    public void OnClick(Button button)
    {
        Managers.Manager.Audio.PlayMenuChange();

        if (button == this.buttonMainRace)
        {            
            this.ShowRace();
        }
        else if (button == this.buttonMainTeam)
        {            
            this.ShowTeam();
        }
        else if (button == this.buttonMainGarage)
        {            
            this.ShowGarage();
        }
        else if (button == this.buttonMainLeaderboard)
        {            
            this.ShowLeaderboard();
        }        
        else if (button == this.buttonMainOptions)
        {   
            this.ShowOptions();
        }
        else if (button == this.buttonMainAbout)
        {   
            this.ShowAbout();
        }
        else if (button == this.buttonMainExit)
        {
            Managers.Manager.Scene.SetScene(Ralleria.Defaults.SceneNames.MenuEnd);
        }
        else if (button == this.buttonMainFacebook)
        {
            Modules.Module.Social.OpenRalleriaFansPage();
        }
        else if (button == this.buttonMainShare)
        {
            Modules.Module.Social.OpenShareBrowser();
        }
        else if (button == this.buttonMainBetaGroup)
        {
            Modules.Module.Social.OpenBetaGroup();
        }
    }

    /// <summary>
    /// Returns the camera to its zero position and shows the main canvas.
    /// </summary>
    public void ShowParent()
    {
        cameraSwitcher.SetPosition(UICameraSwitcher.Setting.Zero);
        Managers.Manager.Canvas.Show(canvasMain);
    }

    public void ShowAbout()
    {
        Managers.Manager.Canvas.Show(canvasAbout);
    }

    /// <summary>
    /// Each sub-menu's Init or Lookup runs before its canvas is shown, so its content is ready when
    /// displayed. About, Options and Leaderboard leave the camera where it was, while Garage and
    /// Team move it to their own positions.
    /// </summary>
    public void ShowOptions()
    {
        this.gameObject.GetComponent<UISubMenuOptions>().Init();
        Managers.Manager.Canvas.Show(canvasOptions);
    }

    public void ShowRace()
    {
        cameraSwitcher.SetPosition(UICameraSwitcher.Setting.Zero);
        Managers.Manager.Canvas.Show(canvasRace);
    }

    public void ShowGarage()
    {
        this.gameObject.GetComponent<UISubMenuGarage>().Init();
        cameraSwitcher.SetPosition(UICameraSwitcher.Setting.Garage);
        Managers.Manager.Canvas.Show(canvasGarage);
    }

    public void ShowTeam()
    {
        this.gameObject.GetComponent<UISubMenuTeam>().Init();
        cameraSwitcher.SetPosition(UICameraSwitcher.Setting.TeamRoom);
        Managers.Manager.Canvas.Show(canvasTeam);
    }

    public void ShowLeaderboard()
    {
        this.gameObject.GetComponent<UISubMenuLeaderboard>().Lookup();
        Managers.Manager.Canvas.Show(canvasLeaderboard);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Only a true answer quits to the end scene; any other answer does nothing here.
    /// </summary>
    private void ReturnCallback(bool submit)
    {
        if (submit)
        {
            Managers.Manager.Scene.SetScene(Ralleria.Defaults.SceneNames.MenuEnd);
        }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Keeps the Race button in the current highlight colour after each canvas refresh.
    /// </summary>
    private void OnCanvasRefresh()
    {
        this.buttonMainRace.gameObject.GetComponent<Image>().color = Managers.Manager.Canvas.CurrentHilight;
    }

    /// <summary>
    /// Relabels only four of the main buttons plus the beta text.
    /// </summary>
    private void OnLanguageChanged()
    {
        this.buttonMainRace.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonRace");
        this.buttonMainTeam.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonTeam");
        this.buttonMainGarage.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonGarage");
        this.buttonMainLeaderboard.GetComponentInChildren<Text>().text = Managers.Manager.Language.GetString("buttonLeaderboard");

        textMainBetaGroup.text = betaCommunityMessage;
    }

    #endregion   
}
