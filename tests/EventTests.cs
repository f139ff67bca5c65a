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
    /// the map shows its invite, which opens the tournament's window. Joining asks whether PlayFab is logged in, which logs
    /// in: the cloud save is then validated and uploaded, and a level's result is sent after the level.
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

        [Fact]
        public void JoiningTheCupsLogsInToPlayFabWhichTakesTheCloudSaveAndALevelsResult()
        {
            // the join finds no login yet (the no-connection window, retried) and starts one; the next level is played meanwhile
            var taps = s_taps.Take(6).Concat(new[] { "30", "m_confirmButton", "30", "m_retryButton", "30", "m_closeButton", "level_7", "m_playButtonCentral", "600" })
                .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "LevelItem#2", "120", "LevelItem#0", "LevelItem#1", "120" }, 3).SelectMany(t => t));
            var run = PlayerWithScheduledCups(levelsCompleted: 6).Run(3300, taps.ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Playfab] Login success with id: ", run.Log);
            Assert.Contains("ValidateCloudSave DONE ver=0", run.Log);                 // the stand-in holds no save yet
            Assert.Contains("[BULK_UPLOAD] ALL portions done: success=True", run.Log);   // so the whole save is uploaded
            int levelUp = run.Log.IndexOf("[Adjust] LevelUp: 7");
            Assert.True(levelUp > 0);
            Assert.Contains("SendDataNow: DONE, DataVersion=2", run.Log.Substring(levelUp));   // the level's result, after the level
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
