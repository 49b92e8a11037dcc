/*
 * Drives the game's online paths end to end against ParseServer: sign-up and log-in at boot,
 * profile edits, the leaderboard, race records and the AppOpened event. Each test waits with
 * RunUntil for the asynchronous sign-in to fill Module.Profile.Data, then acts through Run's
 * scripted UI commands (press, type, show) and checks both the shown text and the objects the
 * server holds. Other players' records are written straight to the server with blocking saves
 * before the UI asks for them, so ranks and renames are known in advance. RunUntil covers answers
 * that come back on other threads, and Settle gives a fixed run of frames where the expected
 * outcome is that nothing changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Example;
using Extensions;
using Modules;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The online jobs through the Parse stand-in: sign-in, profile, leaderboard, race records, analytics.</summary>
    public class OnlineTests : GameTest
    {
        /// <summary>
        /// Address passed with DataPath to Boot.Start whenever a test in this class restarts the
        /// game.
        /// </summary>
        const string Url = "http://127.0.0.1:9/";
        /// <summary>
        /// Parse class names of the three tracks' record tables; SelectMany over them counts
        /// records across every track, as the rename and reset tests do.
        /// </summary>
        static readonly string[] Tracks = { "Malaysia", "Indonesia", "Japan" };

        [Fact]
        public void NewDeviceSignsUpAndLogsInWithTheServersProfile()
        {
            // Sign-up answers arrive asynchronously, so the test waits for a profile instead of
            // checking straight after boot; the single _User row must then be the current user
            // with the default name, number and country code.
            RunUntil(() => Module.Profile.Data != null);
            ParseObject user = Assert.Single(ParseServer.Objects("_User"));
            Assert.Equal(user.ObjectId, ParseUser.CurrentUser.ObjectId);
            Assert.Equal("player", Module.Profile.Data.PlayerName);
            Assert.Equal("00", Module.Profile.Data.PlayerNumber);
            Assert.Equal("--", Module.Profile.Data.PlayerCountryCode);
        }

        [Fact]
        public void KnownDeviceLogsStraightInAndATakenNameGetsNoProfile()
        {
            RunUntil(() => Module.Profile.Data != null);
            // ParseSave only sends the change; the wait on the server's playerName confirms it
            // landed before the restarts below rely on it.
            Module.Profile.Data.PlayerName = "Rossi";
            Module.Profile.ParseSave();
            RunUntil(() => (string)ParseServer.Objects("_User")[0]["playerName"] == "Rossi");
            // This device's _User row, kept for its username, which the rival sign-up later
            // reuses.
            ParseObject device = ParseServer.Objects("_User")[0];

            // New runs of a known device: with the session kept, then logged out; no second sign-up.
            Boot.Start(DataPath, Url);
            // The first restart keeps the cached session and the second follows LogOut; both must
            // end with the saved name and still a single _User row, so neither run signed up
            // again.
            RunUntil(() => Module.Profile.Data != null);
            ParseUser.LogOut();
            Boot.Start(DataPath, Url);
            RunUntil(() => Module.Profile.Data != null);
            Assert.Equal("Rossi", Module.Profile.Data.PlayerName);
            Assert.Single(ParseServer.Objects("_User"));

            // The name is taken with another password: the log-in fails, the sign-up is answered 202.
            ParseServer.Reset();
            // After Reset the server holds no users, so this creates one with the device's
            // username but a different password, which the game's stored credentials no longer
            // match.
            SignUp(device["username"], "another");
            // The original writer is kept so it can be put back in the finally block.
            TextWriter console = Console.Out;
            StringWriter text = new StringWriter();
            // Console output is written from other threads, so the buffer is wrapped with
            // TextWriter.Synchronized; reading it under lock(log) uses the same monitor as the
            // wrapper's writes.
            TextWriter log = TextWriter.Synchronized(text);
            Console.SetOut(log);
            try
            {
                Boot.Start(DataPath, Url);
                // The log-in's failure is logged just before the sign-up is sent.
                RunUntil(() => { lock (log) { return text.ToString().Contains("Got an error"); } });
                // The refused sign-up comes after the logged error; Settle leaves frames for its
                // answer so the null checks below see the final state.
                Settle();
            }
            finally
            {
                // Restored in finally so a failed wait does not leave Console pointed at the
                // buffer for the tests that follow.
                Console.SetOut(console);
            }
            // A refused sign-up leaves no profile and no current user, and the server's one user
            // keeps the other game's password.
            Assert.Null(Module.Profile.Data);
            Assert.Null(ParseUser.CurrentUser);
            Assert.Equal("another", Assert.Single(ParseServer.Objects("_User"))["password"]);
        }

        [Fact]
        public void AppOpenedEventReachesTheServerAtStart()
        {
            // The test waits for the profile as well as the event, so boot has finished before
            // AppOpened is checked as the first event recorded.
            RunUntil(() => ParseServer.Events.Count > 0 && Module.Profile.Data != null);
            Assert.Equal("AppOpened", ParseServer.Events[0].Key);
        }

        [Fact]
        public void EditProfileSavesToTheServerAndRenamesEveryTrackRecord()
        {
            ToMainMenu();
            string me = ParseUser.CurrentUser.ObjectId;
            // Two of this player's records under the default name on different tracks, plus a
            // rival's on Malaysia whose name must not change.
            Record("Malaysia", me, "player", "Y15", "--", 80f);
            Record("Japan", me, "player", "R25", "--", 90f);
            Record("Malaysia", "rival", "Budi", "Y15", "ID", 70f);
            Run("press UIMenuMain.OnClick buttonMainTeam");
            Run("press UISubMenuTeam.OnClick buttonTeamProfile");
            string form = Run("show");
            Assert.Contains("inputProfileEditName: player", form);
            Assert.Contains("inputProfileEditNumber: 00", form);

            Run("press UISubMenuTeam.OnInputCustom inputProfileEditName");
            Assert.Contains("display: player", Run("show"));
            // Six backspaces clear the six letters of the default "player"; Erase(2) below clears
            // the two digits of "00".
            Erase(6);
            Run("type Ali 7");
            Run("type! okay");
            Run("press UISubMenuTeam.OnInputCustom inputProfileEditNumber");
            Erase(2);
            Run("type 46");
            Run("type! okay");
            // The country is found by typing part of its name and picking from the list; picking
            // Malaysia also fills the code MY.
            Run("press UISubMenuTeam.OnInputCustom inputProfileEditCountry");
            Run("type Mal");
            Run("type! okay");
            Run("press UISubMenuTeam.OnSelectable Malaysia");
            form = Run("show");
            Assert.Contains("inputProfileEditName: Ali 7", form);
            Assert.Contains("inputProfileEditNumber: 46", form);
            Assert.Contains("inputProfileEditCountry: Malaysia", form);
            Assert.Contains("inputProfileEditCode: MY", form);

            // Okay saves the user and renames this player's records; the wait counts records named
            // Ali 7 across all tracks until both of them, on Malaysia and Japan, are renamed.
            Run("press UISubMenuTeam.OnClick buttonProfileEditOkay");
            RunUntil(() => Tracks.SelectMany(ParseServer.Objects).Count(r => (string)r["racingName"] == "Ali 7") == 2);
            ParseObject user = Assert.Single(ParseServer.Objects("_User"));
            Assert.Equal(new object[] { "Ali 7", "46", "MY" }, new[] { user["playerName"], user["playerNumber"], user["playerCountry"] });
            // The rival's record shares the Malaysia table but not the parentId, so it keeps the
            // name Budi.
            Assert.Equal("Budi", ParseServer.Objects("Malaysia").Single(r => (string)r["parentId"] == "rival")["racingName"]);
            // Once saved, the edit form closes and the profile box shows the new values.
            string box = Run("show");
            Assert.DoesNotContain("inputProfileEditName", box);
            Assert.Contains("textProfileName: Ali 7", box);
            Assert.Contains("textProfileNumber: 46", box);
            Assert.Contains("textProfileCountry: Malaysia", box);
            Assert.Contains("textProfileCode: MY", box);
        }

        [Fact]
        public void LeaderboardRanksTheTracksRecordsFastestFirst()
        {
            ToMainMenu();
            Rivals();
            Run("press UIMenuMain.OnClick buttonMainLeaderboard");
            UISubMenuLeaderboard board = Object.FindObjectOfType<UISubMenuLeaderboard>();
            // Rows include a blank item at each end; of the three rivals only Kenji and Ali ride
            // Y15, so with the default bike two records sit between the blanks, four rows in all.
            RunUntil(() => Rows(board).Length == 4);
            UILeaderboardItem[] rows = Rows(board);
            Assert.StartsWith("LeaderboardItemBlank", rows[0].name);
            Assert.StartsWith("LeaderboardItemBlank", rows[3].name);
            // Ali's 83.456 s reads 01:23.45 and Kenji's 90.25 s reads 01:30.25: hundredths are
            // cut, not rounded, and the lower time ranks first.
            Assert.Equal(new[] { "1 Ali Y15 MY 01:23.45", "2 Kenji Y15 JP 01:30.25" }, new[] { Line(rows[1]), Line(rows[2]) });
            Assert.NotNull(rows[1].Flag.sprite);
            // The loading indicator must be hidden once the rows are in.
            Assert.False(Field<UILoadingIndicator>(board, "loading").gameObject.activeSelf);
        }

        [Fact]
        public void LeaderboardPicksWaitForTheLookupAnyListsEveryBikeAndAnEmptyTrackNone()
        {
            ToMainMenu();
            Rivals();
            Run("press UIMenuMain.OnClick buttonMainLeaderboard");
            UISubMenuLeaderboard board = Object.FindObjectOfType<UISubMenuLeaderboard>();
            UIButtonTabDrawer tracks = Field<UIButtonTabDrawer>(board, "buttonTrackSelect");
            // The track drawer turns interactable only when the first lookup has ended.
            RunUntil(() => tracks.interactable);

            // While the lookup for Any runs, the drawers are blocked; they are freed when it ends.
            board.OnClickTabDrawer(Field<UIButtonTabDrawer>(board, "buttonBikeSelect"));
            board.OnBikeSelect(Field<UIButtonSelectable>(board, "buttonBike3"));
            // The new bike pick started a lookup, so the track drawer is blocked at once and
            // opening it has no effect.
            Assert.False(tracks.interactable);
            board.OnClickTabDrawer(tracks);
            Assert.False(tracks.isOpen);
            RunUntil(() => tracks.interactable);
            // With every bike listed, Budi's 75.5 s R25 record leads Ali and Kenji; five rows are
            // those three plus the two blanks.
            Assert.Equal(new[] { "Budi", "Ali", "Kenji" }, Rows(board).Skip(1).Take(3).Select(r => Field<Text>(r, "playerName").text));
            Assert.Equal(5, Rows(board).Length);

            Run("press UISubMenuLeaderboard.OnClickTabDrawer buttonTrackSelect");
            // This track has no records yet, so only the two blank rows remain.
            Run("press UISubMenuLeaderboard.OnTrackSelect buttonTrack2");
            RunUntil(() => tracks.interactable);
            Assert.Equal(2, Rows(board).Length);

            // Refresh looks again: a record set meanwhile appears.
            Record("Indonesia", "rival", "Dewi", "R25", "ID", 99f);
            Run("press UISubMenuLeaderboard.OnClick buttonLeaderboardRefresh");
            RunUntil(() => Rows(board).Length == 3);
            Assert.Equal("1 Dewi R25 ID 01:39.00", Line(Rows(board)[1]));
        }

        [Fact]
        public void FirstPlaceSendsTheRaceRecord()
        {
            ToMainMenu();
            // Full throttle for 70 s of game time is expected to carry the player from the
            // Malaysia start to a first-place finish, whose record then goes to the Malaysia
            // class.
            Run("press UIMenuMain.OnClick buttonMainRace");
            Run("press UISubMenuRace.OnClickLockable buttonTrackMalaysia");
            RunUntil(() => Engine.CurrentScene == "TrackMalaysia", 120);
            Run("wait 1");
            Run("press UIMenuGame.OnClick buttonStartYes");
            Run("axis Vertical 1");
            Run("wait 70");
            string results = Run("show");
            Assert.Contains("textResultsPositionValue: 1st", results);
            RunUntil(() => ParseServer.Objects("Malaysia").Count == 1);
            ParseObject record = ParseServer.Objects("Malaysia")[0];
            Assert.Equal(new object[] { ParseUser.CurrentUser.ObjectId, "player", "Y15", "--" },
                new[] { record["parentId"], record["racingName"], record["bikeClass"], record["countryCode"] });
            // The saved timeSecs, formatted by BuildTimeSpan, must be the total time the results
            // screen shows.
            Assert.Contains("textResultsTotalTime: " + ((float)record["timeSecs"]).BuildTimeSpan(), results);
        }

        [Fact]
        public void OnlyAFirstPlaceThatBeatsTheBestChangesTheRecord()
        {
            ToMainMenu();
            Run("press UIMenuMain.OnClick buttonMainRace");
            Run("press UISubMenuRace.OnClickLockable buttonTrackMalaysia");
            RunUntil(() => Engine.CurrentScene == "TrackMalaysia", 120);
            Run("wait 1");
            UIMenuResults results = Object.FindObjectOfType<UIMenuResults>();
            // Show posts results directly without racing; its arguments are position, time, logos
            // and time pickups, as the worked numbers further down show.
            results.Show(1, 80f, 0, 0);
            RunUntil(() => ParseServer.Objects("Malaysia").Count == 1);

            // 85 s is slower than the stored 80 s and second place is no win even at 60 s, so
            // neither call may change the record.
            results.Show(1, 85f, 0, 0);
            results.Show(2, 60f, 0, 0);
            Settle();
            Assert.Equal(80f, (float)Assert.Single(ParseServer.Objects("Malaysia"))["timeSecs"]);

            // 81 s less 2 logos (1 s each) and 4 time pickups (0.15 s each): 78.4 s.
            results.Show(1, 81f, 2, 4);
            // Waits for the faster total to replace the 80 s record.
            RunUntil(() => (float)ParseServer.Objects("Malaysia")[0]["timeSecs"] < 80f);
            Assert.Equal(78.4f, (float)Assert.Single(ParseServer.Objects("Malaysia"))["timeSecs"], 3);
        }

        [Fact]
        public void ResetProgressDeletesThePlayersRecordsOnceConfirmed()
        {
            ToMainMenu();
            string me = ParseUser.CurrentUser.ObjectId;
            // One record per track for this player plus a rival's on Japan: four records in all.
            foreach (string track in Tracks)
                Record(track, me, "player", "Y15", "--", 80f);
            Record("Japan", "rival", "Kenji", "R25", "JP", 70f);
            Run("press UIMenuMain.OnClick buttonMainOptions");
            Run("press UISubMenuOptions.OnClickReset buttonReset");
            // Closing the confirmation must delete nothing; Settle gives any request time to land
            // before the count.
            Run("press CanvasManager.OnClick buttonClose");
            Settle();
            Assert.Equal(4, Tracks.SelectMany(ParseServer.Objects).Count());

            Run("press UISubMenuOptions.OnClickReset buttonReset");
            Assert.Contains("popup popupMessage: Reset your game progress?", Run("show"));
            Run("press CanvasManager.OnClick buttonOkay");
            // After Okay only the rival's record is left.
            RunUntil(() => Tracks.SelectMany(ParseServer.Objects).Count() == 1);
            Assert.Equal("Kenji", ParseServer.Objects("Japan")[0]["racingName"]);
        }

        /// <summary>Waits for the sign-in, then takes the start menu to the main menu.</summary>
        void ToMainMenu()
        {
            // The start button is pressed only after sign-in, so the main menu can reach the
            // server.
            RunUntil(() => Module.Profile.Data != null);
            Run("press UIMenuStart.OnClick _buttonStart");
            RunUntil(() => Engine.CurrentScene == "MenuMain", 60);
            Run("wait 1");
        }

        /// <summary>Frames with time for Parse answers that should change nothing.</summary>
        static void Settle()
        {
            // Sixty frames with a 2 ms sleep each, so answers coming back on other threads have
            // wall-clock time to arrive as well as frames.
            for (int i = 0; i < 60; i++)
            {
                Engine.Step();
                Thread.Sleep(2);
            }
        }

        void Erase(int keys)
        {
            // Each key press is one scripted backspace on the open keyboard.
            for (int i = 0; i < keys; i++)
                Run("type! backspace");
        }

        /// <summary>Another game signs up with that name and password.</summary>
        static void SignUp(object username, string password)
        {
            // Calls the server's SignUp cloud function directly and blocks on Wait, so the user
            // exists before the game boots.
            Dictionary<string, object> fields = new Dictionary<string, object> { { "username", username }, { "password", password } };
            ParseCloud.CallFunctionAsync<Dictionary<string, object>>("SignUp", fields).Wait();
        }

        /// <summary>A record saved by another game (or this player's, by parentId).</summary>
        static void Record(string track, string parentId, string name, string bike, string country, float time)
        {
            // The track name is the Parse class; the save is awaited with Wait so the record is on
            // the server before the UI looks.
            ParseObject record = new ParseObject(track);
            record["parentId"] = parentId;
            record["racingName"] = name;
            record["bikeClass"] = bike;
            record["countryCode"] = country;
            record["timeSecs"] = time;
            record.SaveAsync().Wait();
        }

        static void Rivals()
        {
            // Two Y15 records and one R25 on Malaysia, with times that test ranking by bike and
            // the time format.
            Record("Malaysia", "k", "Kenji", "Y15", "JP", 90.25f);
            Record("Malaysia", "a", "Ali", "Y15", "MY", 83.456f);
            Record("Malaysia", "b", "Budi", "R25", "ID", 75.5f);
        }

        static UILeaderboardItem[] Rows(UISubMenuLeaderboard board)
        {
            // Rows come from panelItems' children in hierarchy order, blanks included.
            return Field<GameObject>(board, "panelItems").GetComponentsInChildren<UILeaderboardItem>();
        }

        static string Line(UILeaderboardItem row)
        {
            // Joins a row's rank, name, bike, country and time texts with spaces, the form the
            // leaderboard assertions compare against.
            return string.Join(" ", new[] { "rank", "playerName", "bike", "country", "time" }.Select(f => Field<Text>(row, f).text));
        }
    }
}
