using System.Collections.Generic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The developer console of a development build (the run's DEBUG_BUILD setting): the backtick toggles it, a command typed
    /// into it and sent with Return runs, and its answer shows on the console's label (the log's "GUI:" lines). The store's
    /// catalog error opens it at the start (debug mode shows the console on an error), so the first backtick closes it and the
    /// second opens it again. A debug build's first profile is "Test_0", as the game names it.
    /// </summary>
    public class ConsoleTests
    {
        static HostRun DebugRun(params (string, string)[] settings)
        {
            var run = new HostRun { Settings = { ["DEBUG_BUILD"] = "true" } };
            foreach (var (name, value) in settings)
                run.Settings[name] = value;
            return run;
        }

        [Fact]
        public void TheBacktickOpensTheConsoleWhoseCommandsAddCrystalsSetTheEnergyAndTurnHalloweenOn()
        {
            var run = DebugRun(("SEASONAL_BUILD", "halloween")).Run(1800, "m_playButton", "m_right", "text:`", "text:`",
                "text:addcrystal 100", "key:Return", "text:setenergy 7", "key:Return", "text:nosuch", "key:Return",
                "text:hierarchy 2", "key:Return", "text:halloween on", "key:Return", "m_crystalShopButton", "HalloweenDecor1");

            Assert.Empty(run.Exceptions);
            string opened = run.Log.Substring(run.Log.LastIndexOf("Host: tapped text:`"));
            Assert.Contains("GUI: ", opened.Substring(0, opened.IndexOf("Host: tapped text:addcrystal")));
            Assert.Contains("GUI: addcrystal 100\nExecuting AddCrystal Command", run.Log);
            Assert.Contains("GUI: nosuch\ncommand not found", run.Log);
            Assert.Contains("GUI: hierarchy 2\nAchievementsManager(Clone)", run.Log);   // objects of the same name, such as two SceneContexts, listed
            Assert.Equal("100", run.Saved["Test_0_CrystalsCount"]);
            Assert.Equal("7", run.Saved["Test_0_energyCount"]);
            // the Halloween event on: the shop's crystal packs show its decoration
            Assert.Contains("Host: tapped HalloweenDecor1", run.Log);
        }

        [Fact]
        public void WinLevelTypedInALevelCompletesIt()
        {
            var run = DebugRun().Run(1800, "m_playButton", "m_right", "300", "level_1", "m_playButtonCentral", "300",
                "text:`", "text:`", "text:winlevel", "key:Return", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("GUI: winlevel\nExecuting WinLevel Command", run.Log);
            Assert.Equal("1", run.Saved["Test_0_level_count_complite"]);
            Assert.Equal("0", run.Saved["Test_0_last_completed_level_index"]);
        }

        [Fact]
        public void ARunWithoutTheSettingShowsNoConsole()
        {
            var run = new HostRun().Run(600, "300", "text:`", "text:addcrystal 100", "key:Return");

            Assert.Contains("Host: tapped key:Return", run.Log);
            Assert.DoesNotContain("GUI:", run.Log);
            Assert.Equal("0", run.Saved.GetValueOrDefault("CrystalsCount", "0"));
        }
    }
}
