/*
 * Drives the start menu through command strings and direct calls, checking the shown texts and the
 * scene name. It covers the language switch, the way through loading to the main menu, the quit
 * popup, and bad commands that leave the start menu as it was.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The start: the start menu, the way to the main menu and the quit popup.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void StartMenuShowsTheVersionAndSwitchesLanguage()
        {
            string shown = Run("show");
            Assert.Contains("_textSoftwareVersion: Track Racer 3 - v1.2", shown);
            Assert.Contains("_buttonStartText: Start", shown);

            // Each press switches the language: one press gives the Bahasa Malaysia texts, and a
            // second press returns to English.
            Run("press UIMenuStart.OnSettingChange _buttonLanguage");
            shown = Run("show");
            Assert.Contains("_buttonStartText: Mula", shown);
            Assert.Contains("_buttonLanguageText: Bahasa Malaysia", shown);

            Run("press UIMenuStart.OnSettingChange _buttonLanguage");
            Assert.Contains("_buttonStartText: Start", Run("show"));
        }

        [Fact]
        public void StartLeadsThroughTheLoadingScreenToTheMainMenu()
        {
            UIMenuStart menu = Object.FindObjectOfType<UIMenuStart>();
            // Calls OnClick directly, and one Engine.Step is enough to reach MenuLoading; the main
            // menu comes only later, so RunUntil waits for it with a limit of 60.
            menu.OnClick(Field<UnityEngine.UI.Button>(menu, "_buttonStart"));
            Engine.Step();
            Assert.Equal("MenuLoading", Engine.CurrentScene);
            RunUntil(() => Engine.CurrentScene == "MenuMain", 60);
            Run("wait 1");
            Assert.Contains("buttonMainRaceText: Race", Run("show"));
        }

        [Fact]
        public void EscapeOpensTheQuitPopupAndOkayEndsTheRun()
        {
            // Return is the key that submits a focused button: it opens no popup.
            Run("key Return");
            Assert.DoesNotContain("popup", Run("show"));
            Run("key Escape");
            Assert.Contains("popup popupMessage: Do you want to quit the game?", Run("show"));
            // Okay both moves to MenuEnd and asks the engine to quit.
            Run("press CanvasManager.OnClick buttonOkay");
            Assert.Equal("MenuEnd", Engine.CurrentScene);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void UnknownCommandsAndNamesChangeNothing()
        {
            // Bad commands and names answer with a message instead of failing, and the scene stays
            // MenuStart.
            Assert.Contains("unknown command: fly", Run("fly"));
            Assert.Contains("no such", Run("press UIMenuStart.OnClick buttonNowhere"));
            Assert.Equal("MenuStart", Engine.CurrentScene);
        }
    }
}
