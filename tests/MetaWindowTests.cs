using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The meta game's windows around the map: the language of the options, the seasons window of the menu, the tasks
    /// window with its tabs, the location complete window of star building, the chapter gift's doubled reward cloud, the info
    /// loop windows and the update prompt.
    /// </summary>
    public class MetaWindowTests
    {
        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        /// <summary>A first launch's player data, with the game-state keys that a later session wrote added.</summary>
        static HostRun PlayerWith(params (string key, object value)[] saved) => HostRun.Later(s_firstLaunch.Value, saved);

        [Fact]
        public void TheLoadingScreenOnTheWayToTheMapShowsALoadingTip()
        {
            var run = new HostRun();
            run.Settings["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location;   // the loading screen's tip in the log
            run.Run(600, "m_playButton");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Loading tip: Help/loadingscreen_tip_", run.Log);   // a term of the tips (no language source ships)
        }

        [Fact]
        public void ALanguageConfirmedIsSavedAndACancelInTheNextRunKeepsIt()
        {
            var chosen = PlayerWith().Run(900, "m_optionsButton", "m_changeLanguageButton", "French", "m_confirmButton");

            Assert.Empty(chosen.Exceptions);
            Assert.Contains("Host: tapped m_confirmButton", chosen.Log);
            Assert.Equal("French", chosen.Saved["I2 Language"]);

            // the next run opens the window on the saved language, so a cancel goes back to it
            var cancelled = new HostRun(chosen.PlayerData).Run(900, "m_optionsButton", "m_changeLanguageButton", "German", "m_cancleButton");

            Assert.Empty(cancelled.Exceptions);
            Assert.Contains("Host: tapped m_cancleButton", cancelled.Log);
            Assert.Equal("French", cancelled.Saved["I2 Language"]);
        }

        [Fact]
        public void OnceTheFinalStoryIsDonePlayShowsTheSeasonsAndTheFirstSeasonEntersItsMap()
        {
            var run = PlayerWith(("FinalStory_Tutorial", 1), ("level_count_complite", 1)).Run(700, "m_playButton", "60", "m_enter", "200");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_enter", run.Log);
            Assert.Contains("[Addressable] Get Resource: map_1", run.Log.Substring(run.Log.IndexOf("Host: tapped m_enter")));
            Assert.Equal("1", run.Saved["active_season"]);
            Assert.Equal("2", run.Saved["count_enter_game"]);
        }

        [Fact]
        public void TheTasksWindowSwitchesTabsFromTheMapAndFromStarBuildingWhereATaskIsClaimed()
        {
            // past the first level and its map tutorials (each saved as done), with the stars for star building's first item
            var run = PlayerWith(("level_count_complite", 1), ("Gamestart_Tutorial", 1), ("FirstLevel_Tutorial", 1), ("EnterName_Tutorial", 1),
                ("Enter_To_SB_First", 1), ("player_stars_count", 5)).Run(2000, "m_playButton", "200",
                // from the map: the leaderboard tab fills, the tabs switch, a reopen clears the leaderboard, the map tab leads to star building
                "m_mapTasksButton", "60", "m_tasksButtonThreeTabs", "60", "m_leaderboardButtonThreeTabs", "60", "m_closeButton", "60",
                "m_mapTasksButton", "60", "m_tasksButtonThreeTabs", "60", "m_sbButton", "300",
                // from star building: the tabs switch back to the tasks, and the first task is claimed
                "m_starBuyButton", "60", "m_leaderboardButtonThreeTabs", "60", "m_tasksButtonThreeTabs", "60", "m_claimButton", "300");

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Addressable] Get Resource: starbuilding_1", run.Log.Substring(run.Log.IndexOf("Host: tapped m_sbButton")));
            Assert.Contains("Host: tapped m_claimButton", run.Log);
            Assert.Equal("1", run.Saved["Area1_item_1"]);
            Assert.Equal("2", run.Saved["player_stars_count"]);
        }

        [Fact]
        public void PastStarBuildingsTutorialsATaskIsBuiltAndTheMapsBadgesShowTheNextBuildAndTheNewPieces()
        {
            // both star building tutorials done: the tasks window builds its own task elements; the cheapest build open is saved
            var run = PlayerWith(("level_count_complite", 2), ("Gamestart_Tutorial", 1), ("FirstLevel_Tutorial", 1), ("EnterName_Tutorial", 1),
                ("Enter_To_SB_First", 1), ("Enter_To_SB_Second", 1), ("player_stars_count", 8)).Run(1400, "m_playButton", "200",
                "m_mapStarBuildingButton", "120", "m_starBuyButton", "60", "m_claimButton", "300", "m_closeButton", "60", "m_SBMapButton", "200",
                "StarBuildingBadge", "PuzzleBadge");

            Assert.Empty(run.Exceptions);
            Assert.Equal("1", run.Saved["Area1_item_1"]);
            Assert.Equal("3", run.Saved["sb_minimum_stars_needed"]);
            Assert.Contains("Host: tapped StarBuildingBadge", run.Log);   // 5 stars left: enough for the next build
            Assert.Contains("Host: tapped PuzzleBadge", run.Log);   // the item's puzzle piece, not placed yet
        }

        [Fact]
        public void TheLastItemOfALocationBuiltShowsTheLocationCompleteWindow()
        {
            // the first location holds two items (starbuilding.xml); the first chapter's gift, which its last task gives first, claimed
            var run = PlayerWith(("level_count_complite", 1), ("player_stars_count", 6), ("Fix100Area10_data_is_reward_claimed", 1))
                .Run(1600, "m_playButton", "m_mapStarBuildingButton", "120", "m_starBuyButton", "60", "m_claimButton", "300",
                    "m_starBuyButton", "60", "m_claimButton", "300", "m_closeWindowButton", "60");

            Assert.Empty(run.Exceptions);
            Assert.Equal("1", run.Saved["Area1_item_2"]);
            Assert.Contains("Host: tapped m_closeWindowButton", run.Log);   // the location complete window's only button
        }

        [Fact]
        public void TheChaptersLastTaskGivesItsGiftWhoseDoubledRewardCloudIsSkippedBeforeTheLocationCompletes()
        {
            // the first item built before; the gift flies out, the cloud offers to double it (the feature config's
            // IsSbDoubleRewardCloudActive), its skip ends the gift
            var run = PlayerWith(("level_count_complite", 1), ("player_stars_count", 5), ("Area1_item_1", 1))
                .Run(1250, "m_playButton", "m_mapStarBuildingButton", "120", "m_starBuyButton", "60", "m_claimButton", "540", "m_skipOfferButton", "100",
                    "m_closeWindowButton", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_skipOfferButton", run.Log);
            Assert.Equal("1", run.Saved["Fix100Area10_data_is_reward_claimed"]);   // the gift (Achievements/Fix_SB_Reward_Chapter_0)
            Assert.Equal("30", run.Saved["CrystalsCount"]);
            Assert.Contains("Host: tapped m_closeWindowButton", run.Log.Substring(run.Log.IndexOf("Host: tapped m_skipOfferButton")));
        }

        [Fact]
        public void TheDoubledRewardCloudsAdButtonPlaysTheCrownElementAndTheCloudCanStillBeSkipped()
        {
            // a player with crowns: the crown element plays, no ad is shown, so the skip ends the gift once, undoubled
            var run = PlayerWith(("level_count_complite", 1), ("player_stars_count", 5), ("Area1_item_1", 1), ("royal_club_crowns_count_time", 3))
                .Run(1500, "m_playButton", "m_mapStarBuildingButton", "120", "m_starBuyButton", "60", "m_claimButton", "540", "m_adButton", "200",
                    "m_skipOfferButton", "100", "m_closeWindowButton", "60", "m_closeWindowButton");

            Assert.Empty(run.Exceptions);
            Assert.Equal(1, run.Log.Split('\n').Count(l => l == "Log: Host: tapped m_closeWindowButton"));   // one location complete window
            Assert.Equal("1", run.Saved["Fix100Area10_data_is_reward_claimed"]);
            Assert.Equal("30", run.Saved["CrystalsCount"]);
            Assert.Equal("3", run.Saved["royal_club_crowns_count_time"]);
        }

        [Fact]
        public void TheInfoLoopWindowsShowFromThePuzzleCounterTheStarsButtonAndAClaimWithTooFewStars()
        {
            // pieces of the first puzzle collected, two stars, the puzzle's and the map's tutorials done
            var run = PlayerWith(("level_count_complite", 1), ("player_stars_count", 2), ("puzzles_0", 3), ("tutorial_stap_number_17", 1),
                ("tutorial_stap_number_24", 1), ("tutorial_stap_number_25", 1), ("tutorial_stap_number_26", 1), ("CompletePuzzle_Tutorial", 1),
                ("WaitForCompletePuzzle_Tutorial", 1), ("Gamestart_Tutorial", 1), ("FirstLevel_Tutorial", 1), ("EnterName_Tutorial", 1), ("Enter_To_SB_First", 1))
                .Run(1600, "m_playButton", "m_mapPuzzleButton", "120", "m_puzzleCounterButton", "60", "m_buutonClose", "60",
                    "m_puzzleStarBuildingButton", "300", "m_starBuyButton", "60", "m_starsButton", "60", "m_buutonClose", "60",
                    "m_claimButton", "60", "m_buutonClose", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Addressable] Get Resource: starbuilding_1", run.Log.Substring(run.Log.IndexOf("Host: tapped m_puzzleStarBuildingButton")));
            Assert.Equal(3, run.Log.Split('\n').Count(l => l == "Log: Host: tapped m_buutonClose"));   // the info loop windows' close button
            Assert.Equal("2", run.Saved["player_stars_count"]);
        }

        /// <summary>The profile renamed to the build info's code shows the build info window from the menu's options, before
        /// any offer has run: the personal offer's settings that it reads are there (the window's close button ends it).</summary>
        [Fact]
        public void TheProfileRenamedToTheBuildInfosCodeShowsTheBuildInfoWindow()
        {
            var run = PlayerWith(("EnterName_Tutorial", 1))
                .Run(700, "m_optionsButton", "m_changeProfileButton", "m_inputtext", "text:414121243157", "m_buttonOk", "60", "m_closeButton");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_closeButton", run.Log);
            Assert.Equal("414121243157", run.Saved["profile_name"]);
        }

        [Fact]
        public void ANewerBuildInTheDownloadedConfigShowsTheUpdatePromptAndThisBuildsVersionIsSaved()
        {
            var run = PlayerWithBuildVersion("1.0.1").Run(500, "m_installButton", "60");   // a newer patch than this build's 1.0.0

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_installButton", run.Log);
            Assert.Contains("OpenURL: market://details?id=", run.Log);   // the store's address (GOOGLESTORE_APP_URL)

            // this build's own version is saved for the update's reward check, with no error caught on the way
            var same = PlayerWithBuildVersion("1.0.0").Run(500);

            Assert.DoesNotContain("Exception", same.Log);
            Assert.Equal("1.0.0", same.Saved["build_version"]);
        }

        /// <summary>A later session with a feature config as the game keeps a downloaded one, naming the given build version.</summary>
        static HostRun PlayerWithBuildVersion(string version) => PlayerWith().WithServerFeatureConfig("Buildversion=\"" + version + "\"");
    }
}
