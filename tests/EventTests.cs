using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The timed game events: a cups tournament that an earlier session scheduled (its dates come from the server,
    /// which is not here) starts on the map once the player has completed the levels the feature config asks for,
    /// and shows its invite button and its window.
    /// </summary>
    public class EventTests
    {
        const int Frames = 2000;

        [Fact]
        public void ScheduledCupsEventStartsOnTheMapAndShowsItsInviteAndWindow()
        {
            var run = new HostRun(SavedCupsEvent(levelsCompleted: 12))
                .Run(Frames, "m_playButton", "900", "m_closeWindowButton", "60", "m_cupEventEntryButton", "30", "m_closeButton");

            Assert.Empty(run.Exceptions);
            Assert.Contains("scenario_cups.xml. text = ", run.Log);   // the event's Start loads the tournament's levels
            Assert.Contains("Host: tapped m_cupEventEntryButton", run.Log);
            Assert.Contains("Host: tapped m_closeButton", run.Log);
        }

        [Fact]
        public void ScheduledCupsEventWaitsBelowTheLevelThreshold()
        {
            var run = new HostRun(SavedCupsEvent(levelsCompleted: 11))
                .Run(Frames, "m_playButton", "900", "m_closeWindowButton", "60", "m_cupEventEntryButton");

            Assert.Empty(run.Exceptions);
            Assert.DoesNotContain("scenario_cups.xml", run.Log);
            Assert.Contains("Host: no active button named m_cupEventEntryButton showed", run.Log);
        }

        /// <summary>
        /// The player data of a first launch, then what a later session with the server wrote: the completed levels
        /// and a cups event scheduled from an hour ago for three days (the hub saves its type and status as numbers).
        /// </summary>
        static string SavedCupsEvent(int levelsCompleted)
        {
            var first = new HostRun().Run(1500, "m_playButton", "m_right");
            string file = Path.Combine(first.PlayerData, "PlayerPrefs.json");
            var prefs = JObject.Parse(File.ReadAllText(file));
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
            return first.PlayerData;
        }
    }
}
