/*
 * Drives the game's main menu end to end through the text commands that Run takes ("press
 * Class.Handler field", "key", "drag", "slider", "wait", "show") and checks the scene, the saved
 * data and the widgets' state. Each test walks in from the start menu with EnterMainMenu, which
 * also sets the shared main field, and most of them read private widgets through Field. Restart
 * boots again on the same DataPath, so a test can save something, relaunch and check what was read
 * back. The helpers build on one another: Shown and CameraAngles read what EnterMainMenu reached,
 * Printed captures console output, and VisitMainMenuAgain re-enters the main menu from a track.
 */
using System;
using System.IO;
using Example;
using Managers;
using Modules;
using Parse;
using Ralleria.Defaults;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The main menu's jobs: navigation, race menu, garage, team room, options, social popups,
    /// the server announcement and the menu scene's pieces.</summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// The UIMenuMain found by the last EnterMainMenu call; Shown(main, ...) needs that call
        /// first, because each scene load makes a new menu object.
        /// </summary>
        UIMenuMain main;

        /// <summary>From the start menu through the loading screen into the main menu.</summary>
        void EnterMainMenu()
        {
            // The team room reads the profile, signed in (on other threads) since the boot.
            RunUntil(() => Module.Profile.Data != null);
            // The command names the handler and the button field handed to it, just as a click on
            // _buttonStart would.
            Run("press UIMenuStart.OnClick _buttonStart");
            // The start button passes through the loading scene, so this steps the game until the
            // main menu scene is current.
            RunUntil(() => Engine.CurrentScene == "MenuMain", 60);
            // One second for the menu's own start-up (canvases, camera) before the tests look at
            // it.
            Run("wait 1");
            // Looked up again on every entry, because the field from an earlier pass belongs to a
            // scene that has since been unloaded.
            main = Object.FindObjectOfType<UIMenuMain>();
        }

        /// <summary>The app launched again on the same data folder.</summary>
        void Restart()
        {
            // Startup runs again on the folder the last run wrote, so the prefs, PlayerPrefs.txt
            // and the JPEG from earlier steps are all still there.
            Boot.Start(DataPath, "http://127.0.0.1:9/");
        }

        /// <summary>
        /// A canvas counts as shown only while its CanvasGroup blocks raycasts, that is, while it
        /// takes input. A canvas still fading but no longer blocking reads as hidden.
        /// </summary>
        bool Shown(Component menu, string canvas)
        {
            return Field<UICanvasSwitcher>(menu, canvas).GetComponent<CanvasGroup>().blocksRaycasts;
        }

        Vector3 CameraAngles()
        {
            // Unity gives local Euler angles in 0 to 360, so a yaw of -20 degrees reads 340. This
            // is why the garage row below expects "5,340".
            return Object.FindObjectOfType<CameraDrag>().dragCam.transform.localEulerAngles;
        }

        [Fact]
        public void MainMenuButtonsShowTheirCanvasesAndCloseButtonsReturn()
        {
            EnterMainMenu();
            // Each row holds the main menu button, the canvas it opens, the command that closes it
            // and the camera's rounded pitch and yaw while it is open. About has no close button
            // and goes back through UIMenuMain.ShowParent.
            string[][] menus =
            {
                new[] { "buttonMainRace", "canvasRace", "UISubMenuRace.OnClick buttonRaceClose", "10,0" },
                new[] { "buttonMainTeam", "canvasTeam", "UISubMenuTeam.OnClick buttonTeamClose", "5,20" },
                new[] { "buttonMainGarage", "canvasGarage", "UISubMenuGarage.OnClick buttonGarageClose", "5,340" },
                new[] { "buttonMainLeaderboard", "canvasLeaderboard", "UISubMenuLeaderboard.OnClick buttonLeaderboardClose", "10,0" },
                new[] { "buttonMainOptions", "canvasOptions", "UISubMenuOptions.OnClick buttonOptionsClose", "10,0" },
                new[] { "buttonMainAbout", "canvasAbout", "UIMenuMain.ShowParent", "10,0" }
            };
            foreach (string[] menu in menus)
            {
                // Each button swaps canvasMain for its own canvas, so the two checks below go in
                // opposite directions.
                Run("press UIMenuMain.OnClick " + menu[0]);
                Assert.True(Shown(main, menu[1]), menu[1]);
                Assert.False(Shown(main, "canvasMain"));
                Vector3 angles = CameraAngles();
                // The angles are rounded to whole degrees before they are compared as text, so
                // pitch 9.98 and yaw 0.02 match "10,0".
                Assert.Equal(menu[3], Math.Round(angles.x) + "," + Math.Round(angles.y));
                // Closing must bring canvasMain back before the next row opens a menu from it.
                Run("press " + menu[2]);
                Assert.False(Shown(main, menu[1]), menu[1]);
                Assert.True(Shown(main, "canvasMain"));
            }
        }

        [Fact]
        public void EscapeReturnAndExitWorkAndThePublishedBuildHidesTheBetaButton()
        {
            EnterMainMenu();
            Button beta = Field<Button>(main, "buttonMainBetaGroup");
            // The button is hidden three ways: not interactable, image off and label off. The
            // check fails if any one of them is still on.
            Assert.False(beta.interactable || beta.GetComponent<Image>().enabled || Field<Text>(main, "textMainBetaGroup").enabled);
            // Run answers this line instead of calling the handler, and no popup opens, as the
            // next line checks.
            Assert.Equal("not interactable: buttonMainBetaGroup", Run("press UIMenuMain.OnClick buttonMainBetaGroup").Trim());
            Assert.False(Manager.Canvas.IsShowing);

            // Return asks to quit only on the main canvas: over another popup it leaves that popup's answer alone.
            Run("press UIMenuMain.OnClick buttonMainRace");
            // Over the race canvas, Return does not ask to quit.
            Run("key Return");
            Assert.False(Manager.Canvas.IsShowing);
            Run("press UISubMenuRace.OnClickSocial buttonWinnerMalaysia");
            // Return over the social popup must not swap it for the quit question. Okay then
            // answers the social popup, so the scene stays MenuMain.
            Run("key Return");
            Run("press CanvasManager.OnClick buttonOkay");
            Assert.Equal("MenuMain", Engine.CurrentScene);
            Run("press UISubMenuRace.OnClickSocial buttonWinnerMalaysia");
            // Escape steps back one layer at a time: first the popup, then the race canvas, and
            // only on the main canvas does it ask to quit.
            Run("key Escape");
            Assert.False(Manager.Canvas.IsShowing);
            Assert.True(Shown(main, "canvasRace"));
            Run("key Escape");
            Assert.True(Shown(main, "canvasMain"));
            Assert.False(Manager.Canvas.IsShowing);
            Run("key Escape");
            Assert.Contains("popup popupMessage: Do you want to quit the game?", Run("show"));
            // A second Escape dismisses the quit question without quitting.
            Run("key Escape");
            Assert.False(Manager.Canvas.IsShowing);
            Run("key Return");
            Assert.Contains("popup popupMessage: Do you want to quit the game?", Run("show"));
            // Close declines the question, so the Exit button below is what actually leaves.
            Run("press CanvasManager.OnClick buttonClose");

            Run("press UIMenuMain.OnClick buttonMainExit");
            // Exit goes to the MenuEnd scene and also sets the engine's quit flag.
            Assert.Equal("MenuEnd", Engine.CurrentScene);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void RaceMenuLoadsOnlyUnlockedTracksShowsDetailsAndSharesTheWinner()
        {
            EnterMainMenu();
            Run("press UIMenuMain.OnClick buttonMainRace");
            // The default metric units show the Malaysia track's length in km.
            Assert.Contains("textDetailsMalaysia: Distance: 5.543 km / Corners: 15", Run("show"));
            Run("press UISubMenuRace.OnClickSocial buttonWinnerMalaysia");
            Assert.Contains("popup popupMessage: I won the race in Malaysia, riding the Ralleria Y15ZR", Run("show"));
            Run("press CanvasManager.OnClick buttonClose");

            Run("press UIMenuMain.OnClick buttonMainOptions");
            // One units press switches to imperial; Save keeps it, so the race menu opened again
            // shows miles.
            Run("press UISubMenuOptions.OnSettingChange buttonUnits");
            Run("press UISubMenuOptions.OnClick buttonOptionsSave");
            Run("press UIMenuMain.OnClick buttonMainRace");
            Assert.Contains("textDetailsIndonesia: Distance: 2.464 miles / Corners: 11", Run("show"));

            UISubMenuRace race = Object.FindObjectOfType<UISubMenuRace>();
            // Japan is locked, so the press loads nothing and the scene stays the same.
            Run("press UISubMenuRace.OnClickLockable buttonTrackJapan");
            Assert.Equal("MenuMain", Engine.CurrentScene);

            // Calling the handler directly with one Engine.Step lets the next line catch the
            // loading scene on the very next frame.
            race.OnClickLockable(Field<UIButtonLockable>(race, "buttonTrackMalaysia"));
            Engine.Step();
            Assert.Equal("MenuLoading", Engine.CurrentScene);
            // The chosen track is stored before the scene switch.
            Assert.Equal(TrackLocation.Malaysia, Module.Stages.Data.CurrentTrack);
            // The menu music is turned down as loading starts, and the track scene later stops it
            // altogether.
            Assert.True(Manager.Audio.MusicVolume < 0.2f);
            RunUntil(() => Engine.CurrentScene == "TrackMalaysia" && !Manager.Audio.MusicSource.isPlaying, 120);
        }

        /// <summary>The name of the texture painted on a model part.</summary>
        static string Paint(GameObject part)
        {
            // Reads the main texture of the part's material; a part with no texture yields null
            // instead of throwing.
            Texture texture = part.GetComponent<Renderer>().material.GetTexture("_MainTex");
            return texture == null ? null : texture.name;
        }

        [Fact]
        public void GarageSwitchesBikesAndColoursAndSavesOnLeaving()
        {
            EnterMainMenu();
            UISubMenuGarage garage = Object.FindObjectOfType<UISubMenuGarage>();
            Bike[] bikes = Object.FindObjectOfType<BikesParent>().bikes;
            Run("press UIMenuMain.OnClick buttonMainGarage");
            // Before it is chosen, the R25 button carries the disabled menu colour.
            Assert.Equal(UIColor32.MenuDisabled, (Color32)Field<UIButtonTabDrawerItem>(garage, "buttonBikeR25").GetComponent<Image>().color);

            Run("press UISubMenuGarage.OnClickTabDrawer buttonBikeSelect");
            Run("press UISubMenuGarage.OnBikeSelect buttonBikeR25");
            // By the order used here, bikes[0] is the Y15 and bikes[1] is the R25; only the chosen
            // one's parent object is active.
            Assert.True(bikes[1].bikeParent.activeSelf);
            Assert.False(bikes[0].bikeParent.activeSelf);
            Assert.Equal(BikeClass.R25, Module.Stages.Data.CurrentBike);
            Assert.Equal("R25_Red", Paint(bikes[1].bikeParts[0]));
            // The choice is written to the prefs file at once (1 for the R25), before any close or
            // save.
            Assert.Contains("i 1 CurrentBike", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.txt")));
            Assert.Contains("textBikeDispDetail: 250 cc", Run("show"));
            // The menu highlight colour follows the chosen bike's class.
            Assert.Equal(UIColor32.R25, Manager.Canvas.CurrentHilight);

            Run("press UISubMenuGarage.OnClickTabDrawer buttonR25Colors");
            // Opening the colour drawer closes the bike drawer, and its animator plays the closing
            // state.
            Assert.False(Field<UIButtonTabDrawer>(garage, "buttonBikeSelect").isOpen);
            Assert.True(Field<Animator>(garage, "bikeTabDrawer").GetCurrentAnimatorStateInfo(0).IsName("MenuSelect2_close"));
            Run("press UISubMenuGarage.OnColorSelect buttonR25Color1");
            Assert.Equal("R25_Blue", Paint(bikes[1].bikeParts[0]));
            // Each class keeps its own colour: the Y15 comes back silver, and switching back to
            // the R25 restores the blue picked just before.
            Run("press UISubMenuGarage.OnBikeSelect buttonBikeY15");
            Assert.Equal(BikeColors.Y15_Silver, Module.Stages.Data.CurrentBikeColor);
            Run("press UISubMenuGarage.OnBikeSelect buttonBikeR25");
            Assert.Equal(BikeColors.R25_Blue, Module.Stages.Data.CurrentBikeColor);

            Run("press UISubMenuGarage.OnClick buttonGarageClose");
            // Closing the garage puts the colour drawer's animator back in its standby state.
            Assert.True(Field<Animator>(garage, "colorR25TabDrawer").GetCurrentAnimatorStateInfo(0).IsName("MenuR25Colors_standby"));
            Restart();
            // After the relaunch, both the bike and its colour come from the saved data.
            Assert.Equal(BikeClass.R25, Module.Stages.Data.CurrentBike);
            Assert.Equal(BikeColors.R25_Blue, Module.Stages.Data.CurrentBikeColor);
        }

        [Fact]
        public void BikesParentAnnouncesOnlyRealChanges()
        {
            EnterMainMenu();
            int changes = 0;
            // OnBikeChange is static and outlives the test, so the handler is removed in the
            // finally block.
            BikesParent.BikeChangeEvent count = () => changes++;
            BikesParent.OnBikeChange += count;
            try
            {
                Run("press UIMenuMain.OnClick buttonMainGarage");
                Run("press UISubMenuGarage.OnBikeSelect buttonBikeY15");
                Run("press UISubMenuGarage.OnColorSelect buttonY15Color1");
                // The Y15 and its first colour were already current, as the zero count shows, so
                // choosing them again fires nothing.
                Assert.Equal(0, changes);
                Run("press UISubMenuGarage.OnColorSelect buttonY15Color3");
                Assert.Equal(1, changes);
                // A new class with its own colour: one event for each.
                Run("press UISubMenuGarage.OnBikeSelect buttonBikeR25");
                // The count goes from 1 to 3: one event for the class and one for the R25's
                // remembered colour.
                Assert.Equal(3, changes);
            }
            finally
            {
                BikesParent.OnBikeChange -= count;
            }
        }

        [Fact]
        public void EachR25ColourWearsTheSameTextureInGarageRaceMenuAndRace()
        {
            EnterMainMenu();
            // As a career that has reached the R25 has it.
            Module.Stages.Data.R25.Malaysia.Locked = false;
            Bike r25 = Object.FindObjectOfType<BikesParent>().bikes[1];
            Image logo = Field<Image>(Object.FindObjectOfType<UISubMenuRace>(), "footerBikeLogo");
            Run("press UIMenuMain.OnClick buttonMainGarage");
            Run("press UISubMenuGarage.OnBikeSelect buttonBikeR25");
            foreach (string button in new[] { "buttonR25Color1", "buttonR25Color2" })
            {
                Run("press UISubMenuGarage.OnColorSelect " + button);
                string texture = Paint(r25.bikeParts[0]);
                // The texture name equals the colour enum's name, and the race menu's footer logo
                // sprite has the same name.
                Assert.Equal(Module.Stages.Data.CurrentBikeColor.ToString(), texture);
                Assert.Equal(texture, logo.sprite.name);
            }
            // The garage's race button opens the race menu directly, and Malaysia loads from
            // there.
            Run("press UISubMenuGarage.OnClick buttonGarageRace");
            Run("press UISubMenuRace.OnClickLockable buttonTrackMalaysia");
            RunUntil(() => Engine.CurrentScene == "TrackMalaysia", 120);
            Run("wait 0.1");
            // The player's bike is the BikeRaceColors object tagged "Player"; the other bikes on
            // the track carry their own colours.
            BikeRaceColors player = Array.Find(Object.FindObjectsOfType<BikeRaceColors>(), b => b.tag == "Player");
            // The loop ended on buttonR25Color2, and since Color1 was R25_Blue earlier, R25_Red is
            // the colour carried into the race.
            Assert.Equal("R25_Red", Paint(Field<GameObject[]>(player, "bikeParts")[0]));
        }

        [Fact]
        public void TeamRoomShowsTheProfileAndDressesTheRiderInTheChosenGear()
        {
            EnterMainMenu();
            // The signed-in rider's profile as the server holds it; the next launch reads it.
            ParseUser.CurrentUser["playerName"] = "Aisyah";
            ParseUser.CurrentUser["playerNumber"] = "27";
            ParseUser.CurrentUser["playerCountry"] = "MY";
            System.Threading.Tasks.Task save = ParseUser.CurrentUser.SaveAsync();
            // SaveAsync runs off the game loop, so the test steps the game until the task
            // completes.
            RunUntil(() => save.IsCompleted);
            Restart();
            EnterMainMenu();
            Run("press UIMenuMain.OnClick buttonMainTeam");
            string shown = Run("show");
            Assert.Contains("textProfileName: Aisyah", shown);
            Assert.Contains("textProfileNumber: 27", shown);
            // The stored two-letter code is shown both as the country's name and as the raw code.
            Assert.Contains("textProfileCountry: Malaysia", shown);
            Assert.Contains("textProfileCode: MY", shown);

            CharacterParent rider = Object.FindObjectOfType<CharacterParent>();
            Animator animator = rider.GetComponent<Animator>();
            // The rider is idle on entry; choosing new gear starts an animation, which the last
            // check sees.
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Run("press UISubMenuTeam.OnClickTabDrawer buttonGearSelect");
            Run("press UISubMenuTeam.OnGearSelect buttonGearRalleria2");
            Assert.Equal(RiderColors.Ralleria2, Module.Stages.Data.CurrentRiderColor);
            Assert.Equal("RiderBlueSilver", Paint(rider.body));
            Assert.Equal("HelmetRalleria2", Paint(rider.helmet));
            Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        }

        [Fact]
        public void EachGearWearsTheSameTexturesOnTheStartMenuRiderAndInTheTeamRoom()
        {
            // Row i holds the body and helmet textures for gear Ralleria(i+1), in the order the
            // loop picks them.
            string[][] gear = { new[] { "RiderOrange", "HelmetRalleria1" }, new[] { "RiderBlueSilver", "HelmetRalleria2" },
                new[] { "RiderRalleria", "HelmetRalleria3" } };
            for (int i = 0; i < gear.Length; i++)
            {
                // The start menu rider must already wear the saved gear before the main menu is
                // entered.
                RiderLeathers start = Object.FindObjectOfType<RiderLeathers>();
                Assert.Equal(gear[i], new[] { Paint(Field<GameObject>(start, "body")), Paint(Field<GameObject>(start, "helmet")) });
                EnterMainMenu();
                CharacterParent rider = Object.FindObjectOfType<CharacterParent>();
                Assert.Equal(gear[i], new[] { Paint(rider.body), Paint(rider.helmet) });
                // The last pass only checks; each earlier pass picks the next gear, closes the
                // team room and relaunches. For example, pass 0 sees Ralleria1 and picks
                // Ralleria2, which pass 1 then expects.
                if (i + 1 < gear.Length)
                {
                    Run("press UIMenuMain.OnClick buttonMainTeam");
                    Run("press UISubMenuTeam.OnGearSelect buttonGearRalleria" + (i + 2));
                    Run("press UISubMenuTeam.OnClick buttonTeamClose");
                    Restart();
                }
            }
        }

        /// <summary>Every option changed once on the options screen: language, units, graphics, steering
        /// (to the joystick), horizon and hand, the joystick sensitivity and the music volume.</summary>
        string ChangeEveryOption()
        {
            // Each setting button is pressed once. From the defaults, this turns steering from
            // tilt to joystick, which makes the joystick sensitivity slider the one that counts.
            Run("press UIMenuMain.OnClick buttonMainOptions");
            foreach (string button in new[] { "buttonLanguage", "buttonUnits", "buttonGraphics", "buttonSteering", "buttonHorizon", "buttonHand" })
                Run("press UISubMenuOptions.OnSettingChange " + button);
            Run("slider UISubMenuOptions.OnValueChanged sliderSensitivity 0.3");
            Run("slider UISubMenuOptions.OnValueChanged sliderMusic 0.5");
            return Run("show");
        }

        [Fact]
        public void OptionsApplyLiveAndCloseRevertsThemAll()
        {
            EnterMainMenu();
            // Nothing is saved yet. The labels below are already in Malay, because the language
            // press applies at once.
            string shown = ChangeEveryOption();
            foreach (string label in new[] { "textOptionsHeader: Tetapan", "buttonUnitsText: Imperial (batu, mph)", "buttonGraphicsText: Baik",
                "buttonSteeringText: Joystick", "buttonHorizonText: Tiada", "buttonHandText: Kiri", "textMusicValue: 50", "textSensitivityValue: 0.30" })
                Assert.Contains(label, shown);
            PrefsData data = Manager.Preference.Data;
            Assert.Equal(0.3f, data.JoystickSensitivity);
            // With joystick steering, the tilt sensitivity stays at 0.
            Assert.Equal(0f, data.TiltSensitivity);
            Assert.Equal(0.5f, Manager.Audio.MusicVolume);
            // The reset button puts the joystick sensitivity back to 0.
            Run("press UISubMenuOptions.OnSettingChange buttonSensitivityReset");
            Assert.Equal(0f, data.JoystickSensitivity);
            // A live joystick change: Close undoes it too, though it brings back tilt steering.
            Run("slider UISubMenuOptions.OnValueChanged sliderSensitivity 0.4");

            Run("press UISubMenuOptions.OnClick buttonOptionsClose");
            // A second for the reverted language and volume to take effect before they are read.
            Run("wait 1");
            Assert.Equal(Vernacular.English, Manager.Language.CurrentLanguage);
            // Close drops every unsaved change: each setting is back to its default, including
            // both sensitivities and the 0.2 music volume.
            Assert.Equal(new object[] { UnitSetting.Metric, GraphicSetting.Fast, SteeringControl.Tilt, HorizonControl.KeepLevel, SteeringHand.Right, 0f, 0f },
                new object[] { data.Units, data.Graphics, data.Steering, data.Horizon, data.Hand, data.TiltSensitivity, data.JoystickSensitivity });
            Assert.Equal(0.2f, Manager.Audio.MusicVolume);
        }

        [Fact]
        public void OptionsSaveKeepsEverythingAcrossARestart()
        {
            EnterMainMenu();
            ChangeEveryOption();
            Run("press UISubMenuOptions.OnClick buttonOptionsSave");
            // After Save and a relaunch, every value from ChangeEveryOption is read back from the
            // data folder.
            Restart();
            PrefsData data = Manager.Preference.Data;
            Assert.Equal(Vernacular.BahasaMalaysia, Manager.Language.CurrentLanguage);
            Assert.Equal(new object[] { UnitSetting.US, GraphicSetting.Good, SteeringControl.Joystick, HorizonControl.None, SteeringHand.Left, 0f, 0.3f },
                new object[] { data.Units, data.Graphics, data.Steering, data.Horizon, data.Hand, data.TiltSensitivity, data.JoystickSensitivity });
            Assert.Equal(0.5f, Manager.Audio.MusicVolume);
        }

        [Fact]
        public void ResetAsksFirstAndOnlyOkayResetsTheProgress()
        {
            EnterMainMenu();
            Run("press UIMenuMain.OnClick buttonMainTeam");
            // Gear 3 is chosen first, so the reset has progress to undo.
            Run("press UISubMenuTeam.OnGearSelect buttonGearRalleria3");
            Run("press UIMenuMain.OnClick buttonMainOptions");
            Run("press UISubMenuOptions.OnClick buttonOptionReset");
            Run("press UISubMenuOptions.OnClickReset buttonReset");
            Assert.Contains("popup popupMessage: Reset your game progress?", Run("show"));
            // Closing the question leaves the progress alone; only Okay puts the gear back to the
            // first one.
            Run("press CanvasManager.OnClick buttonClose");
            Assert.Equal(RiderColors.Ralleria3, Module.Stages.Data.CurrentRiderColor);
            Run("press UISubMenuOptions.OnClickReset buttonReset");
            Run("press CanvasManager.OnClick buttonOkay");
            Assert.Equal(RiderColors.Ralleria1, Module.Stages.Data.CurrentRiderColor);
        }

        /// <summary>What the action printed to the console (the stand-in's OpenURL prints the address).</summary>
        static string Printed(Action action)
        {
            // Console.Out is restored in the finally block, even if the action throws, so later
            // output is not lost in the StringWriter.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        [Fact]
        public void SocialPopupsAreLocalizedAndOnlyOkayOpensTheAddressOrWritesThePromo()
        {
            // A beta build: the published one hides the beta group's button.
            Manager.Preference.Release = ReleaseSetting.Beta;
            EnterMainMenu();
            Run("press UIMenuMain.OnClick buttonMainOptions");
            // Switching the language and saving it gives the Malay popup headers checked below.
            Run("press UISubMenuOptions.OnSettingChange buttonLanguage");
            Run("press UISubMenuOptions.OnClick buttonOptionsSave");
            // Each row holds the command that opens a popup, its Malay header and the line that
            // Okay prints; for the share popup Okay writes the promo image instead.
            string[][] popups =
            {
                new[] { "UIMenuMain.OnClick buttonMainFacebook", "Peminat Ralleria", "OpenURL: https://www.facebook.com/" },
                new[] { "UISubMenuGarage.OnClick buttonBikeSpecsAnnounce", "Spesifikasi Motosikal", "OpenURL: http://www.motor-dealer.example/" },
                new[] { "UIMenuMain.OnClick buttonMainBetaGroup", "Komuniti Beta", "OpenURL: https://plus.google.com/" },
                new[] { "UIMenuMain.OnClick buttonMainShare", "Kongsi", null }
            };
            // The promo image is the only JPEG the game writes in its folder.
            Func<bool> promoWritten = () => Directory.GetFiles(DataPath, "*.jpg").Length == 1;
            foreach (string[] popup in popups)
            {
                // Each popup is opened twice: Close first, which must do nothing, then Okay.
                foreach (string button in new[] { "buttonClose", "buttonOkay" })
                {
                    Run("press " + popup[0]);
                    Assert.Contains("popup popupHeader: " + popup[1], Run("show"));
                    string printed = Printed(() => Run("press CanvasManager.OnClick " + button));
                    // The image is written off the game loop, so the test steps the game until the
                    // file exists before it checks.
                    if (popup[2] == null && button == "buttonOkay")
                        RunUntil(promoWritten);
                    // Okay must print the address or write the image, and Close must do neither.
                    // For share, the count is 0 after Close and 1 after Okay.
                    Assert.Equal(button == "buttonOkay", popup[2] == null ? promoWritten() : printed.Contains(popup[2]));
                }
            }
            byte[] jpeg = File.ReadAllBytes(Directory.GetFiles(DataPath, "*.jpg")[0]);
            // Every JPEG file starts with the bytes FF D8.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
        }

        /// <summary>Leaves the main menu for a track's start prompt and comes back through its Menu button.</summary>
        void VisitMainMenuAgain()
        {
            Run("press UIMenuMain.OnClick buttonMainRace");
            Run("press UISubMenuRace.OnClickLockable buttonTrackMalaysia");
            RunUntil(() => Engine.CurrentScene == "TrackMalaysia", 120);
            // On the track's start prompt, the No button goes back to the main menu.
            Run("press UIMenuGame.OnClick buttonStartNo");
            RunUntil(() => Engine.CurrentScene == "MenuMain", 120);
            // Half a second for the menu to decide whether to show the announcement.
            Run("wait 0.5");
        }

        [Fact]
        public void TheAnnouncementShowsFromFifteenSecondsUntilItsLinkIsOpened()
        {
            foreach (string language in new[] { "English", "Bahasa" })
            {
                // Both languages get their own header and message; the language press below
                // selects the Malay ones.
                ParseServer.SetConfig("announceHeader" + language, "News " + language);
                ParseServer.SetConfig("announceMessage" + language, "Message " + language);
            }
            ParseServer.SetConfig("announceLink", "https://news.example/");
            Restart();
            Run("press UIMenuStart.OnSettingChange _buttonLanguage");
            Run("press UIMenuStart.OnClick _buttonStart");
            RunUntil(() => Engine.CurrentScene == "MenuMain", 60);
            Run("wait 1");
            // The first arrival shows nothing, because the announcement only starts after 15
            // seconds.
            Assert.False(Manager.Canvas.IsShowing);

            // The config comes with the boot's first Parse answers, before the sign-in's.
            RunUntil(() => Module.Profile.Data != null);
            // After the profile has loaded and 15 more seconds have passed, the next visit to the
            // menu shows the announcement.
            Run("wait 15");
            VisitMainMenuAgain();
            Assert.Contains("popup popupMessage: Message Bahasa", Run("show"));
            // While the announcement is up, the main canvas takes no input.
            Assert.False(Field<UICanvasSwitcher>(Object.FindObjectOfType<UIMenuMain>(), "canvasMain").Interactable);
            // Close does not end it: the next visit shows it again.
            Run("press CanvasManager.OnClick buttonClose");
            VisitMainMenuAgain();
            Assert.Contains("popup popupHeader: News Bahasa", Run("show"));
            // Okay opens the link, and from then on, as the last visit shows, the announcement
            // stays away.
            Assert.Contains("OpenURL: https://news.example/", Printed(() => Run("press CanvasManager.OnClick buttonOkay")));
            VisitMainMenuAgain();
            Assert.False(Manager.Canvas.IsShowing);
        }

        [Fact]
        public void MenuCameraOrbitsWhileDraggedWithinItsLimitsAndJumpsOnChanges()
        {
            EnterMainMenu();
            CameraDrag drag = Object.FindObjectOfType<CameraDrag>();
            // A drag of 300 goes past the 25 degree yaw limit; the camera settles back below it
            // and returns to about 0 within five seconds.
            Run("drag 300 0");
            float yaw = CameraAngles().y;
            Assert.True(yaw > 1f && yaw < 25f, "eased back from the 25 degree limit: " + yaw);
            Run("wait 5");
            Assert.True(CameraAngles().y < 0.5f);
            // A drag moves the camera once; the pointer then held still moves it no further.
            Run("drag 10 0");
            // A drag of 10 turns the camera between 0.5 and 1.05 degrees of yaw.
            Assert.InRange(CameraAngles().y, 0.5f, 1.05f);
            Run("wait 5");

            UISubMenuGarage garage = Object.FindObjectOfType<UISubMenuGarage>();
            Run("press UIMenuMain.OnClick buttonMainGarage");
            Run("press UISubMenuGarage.OnClickTabDrawer buttonY15Colors");
            // A drag in the garage closes the open colour drawer.
            Run("drag 5 5");
            Assert.False(Field<UIButtonTabDrawer>(garage, "buttonY15Colors").isOpen);

            // Limits set as the inspector may set them: any jump lands between 24 and 25 degrees of yaw.
            drag.minYaw = 24f;
            garage.OnColorSelect(Field<Button>(garage, "buttonY15Color2"));
            Assert.InRange(CameraAngles().y, 23.9f, 25.1f);
            Run("wait 5");
            UISubMenuTeam team = Object.FindObjectOfType<UISubMenuTeam>();
            team.OnGearSelect(Field<UIButtonTabDrawerItem>(team, "buttonGearRalleria2"));
            Assert.InRange(CameraAngles().y, 23.9f, 25.1f);
        }

        [Fact]
        public void MusicCuesFireInOrderAgainAfterTheLoopAndTheRiderDancesOnThem()
        {
            // Listening from the main menu's first frame on (after the rider), for more than a loop of its 30 s music.
            UIMenuStart start = Object.FindObjectOfType<UIMenuStart>();
            // The start button is clicked directly so the listener below is added on the menu's
            // first frames, after the rider exists.
            start.OnClick(Field<Button>(start, "_buttonStart"));
            RunUntil(() => Engine.CurrentScene == "MenuMain", 60);
            Animator rider = Object.FindObjectOfType<CharacterParent>().GetComponent<Animator>();
            string heard = "";
            // Each cue is recorded with whether the rider is in the Gangnam state at that moment.
            AudioEvents.AudioEvent listen = activity => heard += activity + ":" + rider.GetCurrentAnimatorStateInfo(0).IsName("Gangnam") + " ";
            AudioEvents.OnAudioEvent += listen;
            try
            {
                // Forty seconds covers one 30 second loop and part of the next, so Standby and
                // Chorus_Starts are heard twice.
                Run("wait 40");
            }
            finally
            {
                AudioEvents.OnAudioEvent -= listen;
            }
            // The rider is in the Gangnam state only on the chorus start cues.
            Assert.Equal("Standby:False Chorus_Starts:True Chorus_Ends:False Standby:False Chorus_Starts:True ", heard);
        }

        [Fact]
        public void RaceBackgroundTakesTheBikeColoursTint()
        {
            EnterMainMenu();
            RawImage background = Field<RawImage>(Object.FindObjectOfType<UIRaceBackground>(), "background");
            // The background starts with the silver Y15's tint and takes the new colour's tint as
            // soon as Color3 is picked.
            Assert.Equal(UIColor32.Y15_SilverBg, (Color32)background.color);
            Run("press UIMenuMain.OnClick buttonMainGarage");
            Run("press UISubMenuGarage.OnColorSelect buttonY15Color3");
            Assert.Equal(UIColor32.Y15_BlackBg, (Color32)background.color);
        }

        [Fact]
        public void RotateAroundOrbitsItsObjectAboutTheOrigin()
        {
            Transform satellite = null;
            // The satellite starts 2 units from the y axis and 1 unit up.
            Engine.Build(() =>
            {
                satellite = new GameObject("Satellite").transform;
                satellite.position = new Vector3(2f, 1f, 0f);
                satellite.gameObject.AddComponent<RotateAround>();
            });
            // 250 degrees a second: 18 frames turn it 75 degrees about the y axis.
            Engine.Run(18);
            double angle = 75 * Math.PI / 180;
            // Turning (2, 1, 0) by 75 degrees about y gives x = 2cos75 ≈ 0.518 and z = −2sin75 ≈
            // −1.932, while y stays at 1. Each value is checked to 3 decimals.
            Assert.Equal(2 * Math.Cos(angle), satellite.position.x, 3);
            Assert.Equal(1, satellite.position.y, 3);
            Assert.Equal(-2 * Math.Sin(angle), satellite.position.z, 3);
        }
    }
}
