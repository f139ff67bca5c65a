using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The timed game events: a cups tournament that an earlier session scheduled (its dates come from the server, which
    /// is not here) starts on the map once the player has completed the levels that the feature config asks for (6), and
    /// the map shows its invite, which opens the tournament's window.
    /// </summary>
    public class EventTests
    {
        const int Frames = 2500;

        /// <summary>Play, a visit to the star building and back to the map (which then shows the events that started), the cups invite, its window.</summary>
        static readonly string[] s_taps = { "m_playButton", "400", "m_mapStarBuildingButton", "120", "m_SBMapButton", "m_cupEventEntryButton", "30", "m_closeButton" };

        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        [Fact]
        public void ScheduledCupsEventStartsOnTheMapAndItsInviteOpensItsWindow()
        {
            var run = PlayerWithScheduledCups(levelsCompleted: 6).Run(Frames, s_taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("scenario_cups.xml. text = ", run.Log);   // the event's Start loads the tournament's levels
            Assert.Contains("Host: tapped m_cupEventEntryButton", run.Log);
            Assert.Contains("Host: tapped m_closeButton", run.Log);
        }

        [Fact]
        public void ScheduledCupsEventWaitsBelowTheLevelThreshold()
        {
            var run = PlayerWithScheduledCups(levelsCompleted: 5).Run(Frames, s_taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_SBMapButton", run.Log);
            Assert.DoesNotContain("scenario_cups.xml", run.Log);
            Assert.Contains("Host: no active button named m_cupEventEntryButton showed", run.Log);
        }

        /// <summary>
        /// A first launch's player data, then what a later session with the server wrote: the completed levels and a cups
        /// event scheduled from an hour ago for three days (the hub saves its type and status as numbers: Cups, Scheduled).
        /// </summary>
        static HostRun PlayerWithScheduledCups(int levelsCompleted)
        {
            var run = new HostRun();
            Directory.CreateDirectory(run.PlayerData);
            string file = Path.Combine(run.PlayerData, "PlayerPrefs.json");
            var prefs = JObject.Parse(File.ReadAllText(Path.Combine(s_firstLaunch.Value, "PlayerPrefs.json")));
            string profile = prefs.Properties().Select(p => p.Name).First(n => n.IndexOf('_') == 32).Substring(0, 33);
            long now = DateTime.UtcNow.Ticks;
            var cups = new JObject
            {
                ["ID"] = 0, ["Name"] = "Cups", ["CurrentEventID"] = null, ["Type"] = 2,
                ["StartTimestamp"] = now - TimeSpan.TicksPerHour, ["FinishTimestamp"] = now + 3 * TimeSpan.TicksPerDay,
                ["TreasureCloudTimestamp"] = 0, ["Status"] = 3, ["IsEntryPopupReady"] = false,
            };
            prefs[profile + "level_count_complite"] = levelsCompleted;
            prefs[profile + "game_permanent_events_hub"] = new JArray(cups).ToString(Newtonsoft.Json.Formatting.None);
            File.WriteAllText(file, prefs.ToString());
            foreach (string other in Directory.GetFiles(s_firstLaunch.Value).Where(f => Path.GetFileName(f) != "PlayerPrefs.json"))
                File.Copy(other, Path.Combine(run.PlayerData, Path.GetFileName(other)));
            return run;
        }
    }
}
