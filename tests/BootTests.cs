/*
 * Checks that the common start leaves the preference, scene and canvas managers and the stage data
 * in place, and that a translation key and the version text give the expected English strings.
 */
using Managers;
using Modules;
using Xunit;

namespace Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void ManagersAndModulesBootWithTheTranslations()
        {
            Assert.NotNull(Manager.Preference.Data);
            Assert.NotNull(Manager.Scene);
            Assert.NotNull(Manager.Canvas);
            Assert.NotNull(Module.Stages.Data);
            Assert.Equal("Race", Manager.Language.GetString("buttonRace"));
            Assert.Equal("Track Racer 3 - v1.2", Manager.Preference.Version());
        }
    }
}
