using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The timed game events: a cups tournament that an earlier session scheduled (its dates come from the server, which
    /// is not here) starts on the map once the player has completed the levels that the feature config asks for (6), and
    /// the map shows its invite, which opens the tournament's window, whose join leads to the tournament's cycled levels.
    /// Joining asks whether PlayFab is logged in, which logs in: the cloud save is then validated and uploaded, and a
    /// level's result is sent after the level. A tournament that ends during a run; and the seasonal events of a seasonal
    /// build (New Year).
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
            Assert.Contains("Is available: NewYearOffer = False", run.Log);   // no seasonal event in a build without the setting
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

        /// <summary>The changes that a later launch keeps for the cloud save, none kept before (crystals spent on energy in the
        /// shop), hold no empty key.</summary>
        [Fact]
        public void TheChangesKeptForTheCloudSaveHoldNoEmptyKey()
        {
            var run = HostRun.Later(s_firstLaunch.Value, new (string, object)[] { ("CrystalsCount", 3500) })
                .Run(900, "m_playButton", "300", "m_crystalShopButton", "120", "EnergyTabButton", "120", "m_buyButtonTrue#1", "60");

            Assert.Contains("Host: tapped m_buyButtonTrue#1", run.Log);
            string[] changes = run.Saved["CloudUnsavedChanges"].Split(',');
            Assert.Contains("CrystalsCount", changes);
            Assert.DoesNotContain("", changes);
        }

        /// <summary>A brief loss of the connection as the level's result is sent: the save cycle after it, online again, sends
        /// the result.</summary>
        [Fact]
        public void AfterABriefLossOfTheConnectionTheNextCloudSaveGoesOut()
        {
            var taps = s_taps.Take(6).Concat(new[] { "30", "m_confirmButton", "30", "m_retryButton", "30", "m_closeButton", "level_7", "m_playButtonCentral", "600" })
                .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "LevelItem#2", "120", "LevelItem#0", "LevelItem#1", "120" }, 3).SelectMany(t => t));
            var player = PlayerWithScheduledCups(levelsCompleted: 6);
            player.Settings["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location;
            player.Settings["CONNECTION_LOST"] = "[Adjust] LevelUp: 7;60";

            var run = player.Run(5200, taps.ToArray());

            Assert.Empty(run.Exceptions);
            int back = run.Log.IndexOf("Connection back");
            Assert.True(back > 0);
            Assert.Contains("SendDataNow: DONE", run.Log.Substring(back));
        }

        /// <summary>
        /// The window's join asks for the server's sign-in first (the no-connection window, retried once the game has
        /// logged in); then the join goes to the server, which answers with an error, and the leaderboard's play button
        /// opens the cycled level's preview; its six pairs won, the level's stars are the cups saved in the event's progress.
        /// </summary>
        [Fact]
        public void TheCycledLevelIsPlayedFromTheTournamentsWindowAndItsCupsSaved()
        {
            var taps = s_taps.Take(6).Concat(new[] { "30", "m_confirmButton", "30", "m_retryButton", "660", "m_confirmButton", "60", "m_playButton", "300", "m_playButtonCentral", "600" })
                .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "120" }, 6).SelectMany(pair => pair))
                .Concat(new[] { "600", "m_buttonOk", "300" }).ToArray();

            var run = PlayerWithScheduledCups(levelsCompleted: 6).Run(4800, taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_buttonOk", run.Log);
            Assert.DoesNotContain("[CUPS] Join Name", run.Log);   // the join's answer is the server's error
            JObject progress = JObject.Parse(run.Saved["permanent_game_event_0_progress"]);
            Assert.True((bool)progress["IsEntryWindowWatched"]);
            Assert.Equal(1, (int)progress["CurrentLevelIndexValue"]);
            Assert.InRange((int)progress["TotalCupsCollectedValue"], 1, 3);
            Assert.Contains(progress["TotalCupsCollectedValue"].ToString(), run.Saved["CloudUnsavedCupScores"]);   // the score waits for the server
            Assert.Contains("MapLoad", run.Log.Substring(run.Log.LastIndexOf("LevelLoad")));   // the win window continues to the map
        }

        /// <summary>
        /// A tournament saved as running, whose end falls in the run's first seconds: on the map the hub finishes it (its
        /// round's statistics kept), and the map's popups after the next level show its score count, which the player closes;
        /// the hub's finished status is saved when the player quits.
        /// </summary>
        [Fact]
        public void ATournamentThatEndsDuringARunShowsItsScoreCountAfterTheNextLevel()
        {
            var taps = new[] { "m_playButton", "300", "level_7", "m_playButtonCentral", "600" }
                .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "LevelItem#2", "120", "LevelItem#0", "LevelItem#1", "120" }, 3).SelectMany(t => t))
                .Concat(new[] { "600", "m_buttonOk", "60", "m_buttonOk", "600", "m_closeButton" }).ToArray();
            var player = PlayerWithCups(6, Cups(status: 4, TimeSpan.FromSeconds(2)), new JObject { ["IsEntryWindowWatched"] = true, ["TotalCupsCollectedValue"] = 3 });

            var run = player.Run(4000, taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("Is available: CupsFinalizeCountDown = False", run.Log);   // the first map's popups, before the end
            Assert.Contains("[QueueController] Adding item CupsFinalizeCountDown to queue", run.Log);
            Assert.Contains("Host: tapped m_closeButton", run.Log);
            Assert.Equal("1", run.Saved["popup_shown_CupsFinalizeCountDown"]);
            Assert.Equal(6, (int)JArray.Parse(run.Saved["game_permanent_events_hub"])[0]["Status"]);   // Finished
            var round = JObject.Parse(run.Saved["permanent_game_event_0_progress"])["PersonalEventRankingProgress"].Single();
            Assert.Equal(3, (int)round["TotalCupsCollected"]);
        }

        /// <summary>A New Year build (SEASONAL_BUILD=newyear) on a later launch: the New Year main menu, the map's New Year
        /// popup, whose button opens the shop's New Year crystal packs (the Santa pack first).</summary>
        [Fact]
        public void ANewYearBuildShowsItsMainMenuItsPopupAndItsShop()
        {
            var player = PlayerWithCups(0);
            player.Settings["SEASONAL_BUILD"] = "newyear";

            var run = player.Run(1000, "MainMenuNewYear(Clone)", "m_playButton", "200", "m_startButton", "60", "m_newYearOfferPrefab(Clone)");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped MainMenuNewYear(Clone)", run.Log);
            Assert.Contains("[QueueController] Adding item NewYearOffer to queue", run.Log);
            Assert.Contains("Host: tapped m_startButton", run.Log);
            Assert.Contains("Host: tapped m_newYearOfferPrefab(Clone)", run.Log);
            Assert.Equal("1", run.Saved["popup_shown_NewYearOffer"]);
        }

        /// <summary>A Halloween build (SEASONAL_BUILD=halloween) past its dates (GlobalConst's): its event stays off, so the
        /// shop's crystal tab has the regular packs, and the map has no Halloween element (the code creates none).</summary>
        [Fact]
        public void AHalloweenBuildPastItsDatesKeepsItsEventOff()
        {
            var player = PlayerWithCups(0);
            player.Settings["SEASONAL_BUILD"] = "halloween";

            var run = player.Run(1000, "m_playButton", "200", "m_crystalShopButton", "60", "m_smallSrystalOfferPrefab(Clone)", "m_halloweenButton");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_smallSrystalOfferPrefab(Clone)", run.Log);
            Assert.Contains("Host: no active button named m_halloweenButton showed", run.Log);
        }

        static HostRun PlayerWithScheduledCups(int levelsCompleted) => PlayerWithCups(levelsCompleted, Cups(status: 3, TimeSpan.FromDays(3)));

        /// <summary>A cups event from an hour ago to the given time from now, in the form the hub saves (its type and status as
        /// numbers: Cups, and Scheduled or Active).</summary>
        static JObject Cups(int status, TimeSpan finish)
        {
            long now = DateTime.UtcNow.Ticks;
            return new JObject
            {
                ["ID"] = 0, ["Name"] = "Cups", ["CurrentEventID"] = null, ["Type"] = 2,
                ["StartTimestamp"] = now - TimeSpan.TicksPerHour, ["FinishTimestamp"] = now + finish.Ticks,
                ["TreasureCloudTimestamp"] = 0, ["Status"] = status, ["IsEntryPopupReady"] = false,
            };
        }

        /// <summary>
        /// A first launch's player data, then what a later session with the server wrote: the completed levels, a cups event
        /// and its progress.
        /// </summary>
        static HostRun PlayerWithCups(int levelsCompleted, JObject cups = null, JObject progress = null) =>
            HostRun.Later(s_firstLaunch.Value, new (string, object)[]
                {
                    ("level_count_complite", levelsCompleted),
                    ("game_permanent_events_hub", cups == null ? null : new JArray(cups).ToString(Newtonsoft.Json.Formatting.None)),
                    ("permanent_game_event_0_progress", progress?.ToString(Newtonsoft.Json.Formatting.None)),
                }.Where(saved => saved.Item2 != null));
    }
}
