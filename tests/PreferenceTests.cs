/*
 * Checks that preferences survive a restart: RestartWith writes a PlayerPrefs text file into
 * DataPath and reboots, after which PreferenceManager, the language and audio managers and
 * PlayerPrefs must reflect the file. A stored Version of 3 keeps its values, while an older one is
 * replaced by defaults and restamped.
 */
using System.IO;
using Example;
using Managers;
using Modules;
using Ralleria.Defaults;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>PreferenceManager's load, default and upgrade paths, and the data version the stage
    /// progress is stamped with.</summary>
    public class PreferenceTests : GameTest
    {
        /// <summary>Restarts on a PlayerPrefs file as an earlier run of the app left it.</summary>
        void RestartWith(params string[] lines)
        {
            // Each line is a type letter, a value and a key, as in "i 3 Version" or "f 0.5
            // Joystick".
            File.WriteAllLines(Path.Combine(DataPath, "PlayerPrefs.txt"), lines);
            Boot.Start(DataPath, "http://127.0.0.1:9/");
        }

        [Fact]
        public void FirstLaunchStoresTheDefaultsAndTheProgressSurvivesTheSecond()
        {
            string[] keys = { "Version", "Language", "Units", "Graphics", "Steering", "Horizon", "Hand", "Tilt", "Joystick", "Wheel",
                "CurrentBike", "MusicVolume", "RaceFxVolume", "SoundFxVolume" };
            foreach (string key in keys)
                Assert.True(PlayerPrefs.HasKey(key), key);
            // A first launch stamps Version 3 and sets music volume to 0.2.
            Assert.Equal(3, PlayerPrefs.GetInt("Version"));
            Assert.Equal(0.2f, Manager.Audio.MusicVolume);

            Module.Stages.ChangeRiderColor(RiderColors.Ralleria3);
            Module.Stages.Save();
            // The rider colour saved before the restart must come back from the stage data.
            Boot.Start(DataPath, "http://127.0.0.1:9/");
            Assert.Equal(RiderColors.Ralleria3, Module.Stages.Data.CurrentRiderColor);
        }

        [Fact]
        public void StoredValuesLoadMissingKeysTakeDefaultsAndAnOlderVersionIsReplaced()
        {
            // Version 3 is current, so the stored values load; Horizon and SoundFxVolume are
            // absent from the file, take their defaults and are written back.
            RestartWith("i 3 Version", "i 1 Language", "i 1 Units", "i 2 Graphics", "f 0.5 Joystick", "f 0.6 MusicVolume");
            PrefsData data = Manager.Preference.Data;
            Assert.Equal(Vernacular.BahasaMalaysia, Manager.Language.CurrentLanguage);
            Assert.Equal(new object[] { UnitSetting.US, GraphicSetting.Advanced, 0.5f, HorizonControl.KeepLevel },
                new object[] { data.Units, data.Graphics, data.JoystickSensitivity, data.Horizon });
            Assert.Equal(0.6f, Manager.Audio.MusicVolume);
            Assert.True(PlayerPrefs.HasKey("Horizon") && PlayerPrefs.HasKey("SoundFxVolume"));

            // Version 2 is older: its Units and Graphics are dropped for Metric and Fast, and
            // Version is rewritten to 3.
            RestartWith("i 2 Version", "i 1 Units", "i 2 Graphics");
            data = Manager.Preference.Data;
            Assert.Equal(new object[] { UnitSetting.Metric, GraphicSetting.Fast }, new object[] { data.Units, data.Graphics });
            Assert.Equal(3, PlayerPrefs.GetInt("Version"));
            Assert.Equal(3, Manager.Preference.DataVersion);
        }
    }
}
