/*
 * Drives the start menu. On Start it resets the time scale, shows the version, and refreshes
 * language and canvas. It then either runs the logo introduction with the start canvas hidden, or
 * shows the canvas at once, and starts the menu music. While the menu is enabled, handlers for
 * language change, canvas refresh and introduction completion relabel or recolour the buttons, or
 * reveal the canvas. The start button saves preferences and loads the main menu asynchronously,
 * and Escape raises a quit popup whose confirmation loads the end scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ralleria;
using Managers;
using Ralleria.Defaults;

public class UIMenuStart : MonoBehaviour
{
    [SerializeField][Header("BRIDENIX Logo Introduction")] private bool _playIntroduction = false;
    [SerializeField] private BRIDENIXIntroduction bridenixIntroduction;
    [SerializeField][Header("Start Menu")] private UICanvasSwitcher _canvasStart;
    [SerializeField] private Animator _animator;
    [SerializeField] private Text _labelStart;
    [SerializeField] private Button _buttonStart;
    [SerializeField] private Button _buttonLanguage;
    [SerializeField] private Button _buttonStartInfo;
    [SerializeField] private Text _textStartInfo;
    [SerializeField] private Text _textSoftwareVersion;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static events from calling into a
    /// disabled or destroyed menu.
    /// </summary>
    private void OnEnable()
    {
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        CanvasManager.OnCanvasRefresh += OnCanvasRefresh;
        BRIDENIXIntroduction.OnIntroductionComplete += OnIntroductionComplete;
    }

    private void OnDisable()
    {
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
        CanvasManager.OnCanvasRefresh -= OnCanvasRefresh;
        BRIDENIXIntroduction.OnIntroductionComplete -= OnIntroductionComplete;
    }

    private void Start()
    {
        // Restores normal time in case an earlier scene left the game paused or slowed.
        Time.timeScale = 1;
        _textSoftwareVersion.text = Manager.Preference.Version();
        Manager.Language.Refresh();
        Manager.Canvas.Refresh();

        // In this branch only OnIntroductionComplete shows the start canvas, with a fade-in, so
        // the menu stays hidden until the introduction raises its completion event.
        if (_playIntroduction) {
            Manager.Canvas.Hide(_canvasStart);
            _animator.Play("PanelStart_standby");
            bridenixIntroduction.StartAnimation();
            Camera.main.GetComponent<Animator>().Play("IntroductionBackground");
        }
        else {
            Manager.Canvas.Show(_canvasStart);
            _animator.Play("PanelStart_instant");
        }
        Manager.Audio.PlayMenuMusic(2.0f);
    }

    private void Update()
    {
        // Escape opens the quit popup; Return is left to submit the focused button or the popup.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Manager.Audio.PlayMenuChange();
            Manager.Canvas.ShowPopup(
                Manager.Language.GetString("messagePopupHeader"),
                Manager.Language.GetString("messagePopupQuit"),
                Manager.Language.GetString("buttonOkay"),
                ReturnCallback
            );
        }
    }

    public void OnClick(Button button)
    {
        // Any button other than the start button is ignored here.
        if (button == _buttonStart)
        {
            Manager.Preference.SavePlayerPrefs();
            Manager.Audio.PlayMenuChange();
            Manager.Scene.SetSceneAsync(Ralleria.Defaults.SceneNames.MenuMain);
        }
    }

    public void OnSettingChange(Button button)
    {
        Manager.Audio.PlayMenuClick();
        if (button == _buttonLanguage)
        {
            // Toggles the language: English becomes Bahasa Malaysia, and any other current
            // language becomes English.
            Vernacular language = Vernacular.English;
            if (Manager.Language.CurrentLanguage == Vernacular.English) {
                language = Vernacular.BahasaMalaysia;
            }
            else {
                language = Vernacular.English;
            }
            Manager.Language.Change(language);
            // The label is set directly after the change so the button text reflects the new
            // language.
            _buttonLanguage.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonLanguage");
        }
    }

    /// <summary>
    /// Passed to the quit popup; a false value does nothing.
    /// </summary>
    void ReturnCallback(bool submit) {
        if (submit) {
            Manager.Scene.SetScene(SceneNames.MenuEnd);
        }
    }

    void OnIntroductionComplete()
    {
        Manager.Canvas.Show(_canvasStart);
        _animator.Play("PanelStart_fadeIn");
    }

    void OnCanvasRefresh()
    {
        _buttonLanguage.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonLanguage");
        _buttonStart.GetComponent<Image>().color = UIColor32.RalleriaRed;
        _buttonStartInfo.GetComponent<Image>().color = UIColor32.RalleriaBlue;
    }

    void OnLanguageChanged()
    {
        _labelStart.text = Manager.Language.GetString("labelStart");
        _buttonStart.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonStart");
        _buttonLanguage.GetComponentInChildren<Text>().text = Manager.Language.GetString("buttonLanguage");
        _textStartInfo.GetComponentInChildren<Text>().text = Manager.Language.GetString("labelSelectLangauge");
    }
}
