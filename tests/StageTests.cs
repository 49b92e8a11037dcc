/*
 * Exercises StageModule through races, a relaunch, best times and the menus. Race writes the
 * current bike and track into the shared stage data before UpgradeStage reads them, and each race
 * in the career test relies on the unlocks of the races before it.
 */
using Example;
using Managers;
using Modules;
using Ralleria.Defaults;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;

namespace Tests
{
    /// <summary>StageModule: the career a race result moves, best times, the saved stage file and the
    /// lock states the race menu and the garage read.</summary>
    public class StageTests : GameTest
    {
        /// <summary>
        /// UpgradeStage takes only the placing and a race time, fixed here at 60, and reads the
        /// bike and track from Data.
        /// </summary>
        static UpgradedStage Race(BikeClass bike, TrackLocation track, int placing)
        {
            Module.Stages.Data.CurrentBike = bike;
            Module.Stages.Data.CurrentTrack = track;
            return Module.Stages.UpgradeStage(placing, 60f);
        }

        [Fact]
        public void UpgradeStageWalksTheCareerToItsEndAndKeepsItOnTheNextLaunch()
        {
            StageData data = Module.Stages.Data;
            // Only a win counts: second place on the open Y15 Malaysia stage returns None, and a
            // win on the still-locked R25 returns None too.
            Assert.Equal(UpgradedStage.None, Race(BikeClass.Y15, TrackLocation.Malaysia, 2));
            Assert.Equal(UpgradedStage.None, Race(BikeClass.R25, TrackLocation.Malaysia, 1));
            Assert.False(data.Y15.Malaysia.Passed);
            Assert.True(data.R25.Locked);

            Assert.Equal(UpgradedStage.NewTrack, Race(BikeClass.Y15, TrackLocation.Malaysia, 1));
            Assert.True(data.Y15.Malaysia.Passed);
            Assert.False(data.Y15.Indonesia.Locked);
            Assert.Equal(TrackLocation.Indonesia, data.ProgressTrack);
            // Winning a passed stage returns Completed_Stage, while a win on locked Japan returns
            // None and leaves ProgressTrack on Indonesia.
            Assert.Equal(UpgradedStage.Completed_Stage, Race(BikeClass.Y15, TrackLocation.Malaysia, 1));
            Assert.Equal(UpgradedStage.None, Race(BikeClass.Y15, TrackLocation.Japan, 1));
            Assert.True(data.Y15.Japan.Locked);
            Assert.Equal(TrackLocation.Indonesia, data.ProgressTrack);

            Assert.Equal(UpgradedStage.NewTrack, Race(BikeClass.Y15, TrackLocation.Indonesia, 1));
            // Winning the last Y15 track unlocks R25, moving progress to its Malaysia track and
            // opening only that one.
            Assert.Equal(UpgradedStage.NewBike, Race(BikeClass.Y15, TrackLocation.Japan, 1));
            Assert.Equal(BikeClass.R25, data.ProgressBike);
            Assert.Equal(TrackLocation.Malaysia, data.ProgressTrack);
            Assert.False(data.R25.Locked);
            Assert.False(data.R25.Malaysia.Locked);
            Assert.True(data.R25.Indonesia.Locked);
            Assert.Equal(UpgradedStage.Completed_Stage, Race(BikeClass.Y15, TrackLocation.Indonesia, 3));

            Assert.Equal(UpgradedStage.NewTrack, Race(BikeClass.R25, TrackLocation.Malaysia, 1));
            Assert.Equal(UpgradedStage.NewTrack, Race(BikeClass.R25, TrackLocation.Indonesia, 1));
            // The last R25 track returns Completed_All and sets progress to Any; after that even a
            // fourth place returns Completed_All.
            Assert.Equal(UpgradedStage.Completed_All, Race(BikeClass.R25, TrackLocation.Japan, 1));
            Assert.Equal(BikeClass.Any, data.ProgressBike);
            Assert.Equal(TrackLocation.Any, data.ProgressTrack);
            Assert.Equal(UpgradedStage.Completed_All, Race(BikeClass.Y15, TrackLocation.Malaysia, 4));

            // Boots again on the same data path, and the career is still there, read back from
            // what the races saved.
            Boot.Start(DataPath, "http://127.0.0.1:9/");
            Assert.Equal(BikeClass.Any, Module.Stages.Data.ProgressBike);
            Assert.True(Module.Stages.Data.R25.Japan.Passed);
        }

        [Fact]
        public void UpdateRaceTimeKeepsTheBestTimeOfEachBikeAndTrack()
        {
            Module.Stages.Data.CurrentTrack = TrackLocation.Indonesia;
            // Returns true only for a new best on the default bike, which the saved file shows is
            // Y15: 80 is a first time, 85 is slower, and 75 beats 80.
            Assert.True(Module.Stages.UpdateRaceTime(80f));
            Assert.False(Module.Stages.UpdateRaceTime(85f));
            Assert.True(Module.Stages.UpdateRaceTime(75f));
            Module.Stages.Data.CurrentBike = BikeClass.R25;
            // Each bike keeps its own best, so 90 is a first time on R25 Indonesia.
            Assert.True(Module.Stages.UpdateRaceTime(90f));

            StageData saved;
            Assert.True(FileSerializer.DeSerialize("stage.dat", SaveMode.Normal, out saved));
            Assert.Equal(75f, saved.Y15.Indonesia.BestTime);
            Assert.Equal(90f, saved.R25.Indonesia.BestTime);
            Assert.Equal(0f, saved.Y15.Malaysia.BestTime);
        }

        [Fact]
        public void RaceMenuAndGarageShowTheLockStatesOfTheCurrentBike()
        {
            Race(BikeClass.Y15, TrackLocation.Malaysia, 1);
            Run("press UIMenuStart.OnClick _buttonStart");
            Run("wait 1");
            UISubMenuRace race = Object.FindObjectOfType<UISubMenuRace>();
            UIButtonLockable malaysia = Field<UIButtonLockable>(race, "buttonTrackMalaysia");
            UIButtonLockable indonesia = Field<UIButtonLockable>(race, "buttonTrackIndonesia");
            UIButtonLockable japan = Field<UIButtonLockable>(race, "buttonTrackJapan");
            // After one Y15 win, Malaysia is open with its passed icon, Indonesia is open but not
            // passed, Japan is locked with its lock icon, and only Y15 is open in the garage.
            Assert.False(malaysia.isLocked);
            Assert.True(Field<Image>(malaysia, "passedIcon").enabled);
            Assert.False(indonesia.isLocked);
            Assert.False(Field<Image>(indonesia, "passedIcon").enabled);
            Assert.True(japan.isLocked);
            Assert.True(Field<Image>(japan, "lockIcon").enabled);
            UISubMenuGarage garage = Object.FindObjectOfType<UISubMenuGarage>();
            Assert.False(Field<UIButtonTabDrawerItem>(garage, "buttonBikeY15").isLocked);
            Assert.True(Field<UIButtonTabDrawerItem>(garage, "buttonBikeR25").isLocked);

            // Pressing locked Japan leaves the game on MenuMain.
            Run("press UISubMenuRace.OnClickLockable buttonTrackJapan");
            Run("wait 1");
            Assert.Equal("MenuMain", Engine.CurrentScene);

            // Canvas.Refresh makes the same buttons re-read Data; with the locked R25 chosen, even
            // Malaysia shows locked and loses its passed icon.
            Module.Stages.Data.CurrentBike = BikeClass.R25;
            Manager.Canvas.Refresh();
            Assert.True(malaysia.isLocked);
            Assert.False(Field<Image>(malaysia, "passedIcon").enabled);
            Assert.True(indonesia.isLocked);
        }
    }
}
