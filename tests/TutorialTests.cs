using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tutorials as a new player meets them: the first launch's game-start and first-level tutorials, the win
    /// window's and the enter-name one, star building's first and second entries, and those that later levels and the
    /// map start. Each runs its steps as the player taps (the tutorial panel's tap, m_tapButton, moves on the steps that
    /// wait for it; its label takes 0.8 s to show) and is saved as done.
    /// </summary>
    public class TutorialTests
    {
        // the first launch to the map, the beginner offer closed (the game-start tutorial shows the first level), the
        // first level: Play, the highlighted pair, the hint button (the one left usable), the hinted pair, the other
        // three; the win window's tutorial on the player's place on its board, back to the map
        static readonly string[] s_firstLevel = new[] { "m_playButton", "m_right", "300", "m_closeWindowButton", "300", "level_1", "m_playButtonCentral", "600",
            "LevelItem#0", "LevelItem#1", "120", "m_buttonHint", "120" }
            .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "120" }, 4).SelectMany(pair => pair))
            .Concat(new[] { "1200", "m_tapButton", "120", "m_buttonOk", "600" }).ToArray();

        // back on the map the enter-name tutorial: the name window (the name typed), the avatar window (an avatar, OK);
        // then the map's tasks window and its stars button, which opens the stars' info window once no tutorial runs
        static readonly Lazy<HostRun> s_firstLaunch = new Lazy<HostRun>(() => new HostRun().Run(6000, s_firstLevel
            .Concat(new[] { "text:Anna", "30", "m_buttonOk", "120", "m_avatarButton#1", "60", "m_okButton", "120",
                "m_mapTasksButton", "60", "m_starsButton", "60", "m_buutonClose", "60" }).ToArray()));

        // a later launch after the first level: the starter pack, which the second session offers, declined; the map's star
        // building button; a panel; the buy button opens the tasks; a panel; the first task's claim; back on the map its step to
        // the puzzle (23): the puzzle button, behind whose door the puzzle's steps: a panel (24), the first piece to its spot
        // (25), the left arrow (26), behind whose door the map again, whose star building button works
        static readonly Lazy<HostRun> s_firstStarBuilding = new Lazy<HostRun>(() => Later(s_firstLaunch.Value.PlayerData, 1).Run(3800,
            "m_playButton", "300", "m_closeButton", "30", "m_discardOfferButton", "300", "m_mapStarBuildingButton", "300", "m_tapButton", "120",
            "m_starBuyButton", "120", "m_tapButton", "120", "m_claimButton", "600", "m_SBMapButton", "600",
            "m_mapPuzzleButton", "240", "m_tapButton", "60", "piece_1>-2.5,2.4", "60", "m_leftMapButton", "300", "m_mapStarBuildingButton", "60"));

        /// <summary>A later launch of the player whose data it copies, who has completed that many levels and saved the
        /// given values (a tutorial done, a booster owned).</summary>
        static HostRun Later(string playerData, int levels, params (string key, object value)[] saved)
        {
            var progress = HostRun.LevelsDone(1, levels).ToList();
            if (levels >= 12)   // the first chapter's levels done: its story's end
                progress.Add(("history_end_0", 1));
            if (levels > 12)   // past the first chapter: its puzzle's pieces placed, the second one begun
                progress.AddRange(HostRun.SecondChapterBegun);
            return HostRun.Later(playerData, progress.Concat(saved));
        }

        [Fact]
        public void TheFirstLevelIsPlayedThroughItsTutorialAndTheMapsControlsWorkAfterIt()
        {
            var run = s_firstLaunch.Value;

            Assert.Empty(run.Exceptions);
            Assert.Equal("1", run.Saved["level_count_complite"]);
            Assert.Equal("1", run.Saved["Gamestart_Tutorial"]);
            Assert.Equal("1", run.Saved["FirstLevel_Tutorial"]);
            Assert.Equal("1", run.Saved["level_complete_tutorial"]);
            Assert.Equal("0", run.Saved.GetValueOrDefault("hint", "0"));   // the tutorial's hint is not charged
            // the map's tasks button, which the first level's tutorial kept off, opens the tasks window
            Assert.Contains("Host: tapped m_starsButton", run.Log);
        }

        [Fact]
        public void TheEnterNameTutorialEndsWithANameGiven()
        {
            var run = s_firstLaunch.Value;

            Assert.Empty(run.Exceptions);
            Assert.Equal("1", run.Saved["EnterName_Tutorial"]);
            Assert.Equal("Anna", run.Saved["profile_name"]);
            Assert.Equal("1", run.Saved["profile_avatar"]);
            // the tasks window's stars button, which a running tutorial blocks, shows the stars' info window
            Assert.Contains("Host: tapped m_buutonClose", run.Log);
        }

        [Fact]
        public void StarBuildingsFirstAndSecondEntriesArePlayedThroughTheirTutorialsAndLeadBackToTheMap()
        {
            var first = s_firstStarBuilding.Value;

            Assert.Empty(first.Exceptions);
            Assert.Equal("1", first.Saved["Enter_To_SB_First"]);
            Assert.Equal("1", first.Saved["Area1_item_1"]);
            string map = first.Log.Substring(first.Log.IndexOf("Host: tapped m_SBMapButton"));
            Assert.Contains("[Addressable] Get Resource: map_1", map);
            // on the map the puzzle's step shows (the puzzle window showed its pieces) and its button leads on
            Assert.Contains("Log: Pazle Load", map);

            // a later launch once the second level is done (its three stars saved) and the strongbox, which the map offers
            // from two levels, shown once: the map's star building button, the buy button, the claim
            var second = Later(first.PlayerData, 2, ("player_stars_count", 3), ("Strongbox_first_shown", 1)).Run(2200, "m_playButton", "300",
                "m_mapStarBuildingButton", "300", "m_starBuyButton", "120", "m_claimButton", "600", "m_SBMapButton", "300");

            Assert.Empty(second.Exceptions);
            Assert.Equal("1", second.Saved["Enter_To_SB_Second"]);
            Assert.Equal("1", second.Saved["Area1_item_2"]);
            Assert.Contains("[Addressable] Get Resource: map_1", second.Log.Substring(second.Log.IndexOf("Host: tapped m_SBMapButton")));
        }

        [Fact]
        public void TheMapsStepToThePuzzleLeadsThroughThePuzzlesStepsAndBackToTheMapWithWorkingControls()
        {
            var run = s_firstStarBuilding.Value;

            Assert.Empty(run.Exceptions);
            Assert.DoesNotContain("Host: no active button named", run.Log);
            foreach (int step in new[] { 23, 24, 25, 26 })
                Assert.Equal("1", run.Saved["tutorial_stap_number_" + step]);
            Assert.Equal("1", run.Saved["puzzle_placed_0_0"]);
            // the door closed behind the player, which ends the chapter's switch: the map, whose star building button leads on
            string back = run.Log.Substring(run.Log.IndexOf("Host: tapped m_leftMapButton"));
            Assert.Contains("[Addressable] Get Resource: map_1", back);
            Assert.Contains("Log: SB Load", back);
        }

        // the offers that the map's queue shows before its tutorials (popup_settings.xml), seen in an earlier session
        static readonly string[] s_mapOffers = { "DailyRewardsOffer", "StarterPackOffer", "SnakeOffer", "PersonalOffer", "FirstPurchaseOffer",
            "RoyalClub", "SubscriptionOffer", "WaterfallOffer", "Strongbox", "Crystal", "RateUs" };

        /// <summary>The tutorials that later levels and the map start, each played through by a player who has seen the map's
        /// offers; the keys saved (as 1) are a booster that the tutorial has the player use, which the player owns (won on the
        /// wheel or bought), and a level's own tutorial that took the booster's tutorial's place when the level was first played.</summary>
        [Theory]
        // the third level: the freeze button, then the frozen timer's panel
        [InlineData(2, "level_3 m_playButtonCentral 600 m_timeFreezeHintButton 120 m_tapButton 60", "TimeFreeze_Tutorial", "freezTime")]
        // the fifth level: the line hint, then the three pairs it shows
        [InlineData(4, "level_5 m_playButtonCentral 600 m_lineHintButton 120 LevelItem#0 LevelItem#1 120 LevelItem#0 LevelItem#1 120 LevelItem#0 LevelItem#1 60", "Linehint_Tutorial", "lineHint")]
        // the eighth level: a panel, then the transforming pair
        [InlineData(7, "level_8 m_playButtonCentral 600 m_tapButton 60 LeveItemTransform#0 LeveItemTransform#1 60", "TransformationLevel_Tutorial", null)]
        // the seventh level's preview: the double score booster chosen, Play
        [InlineData(6, "level_7 120 BoostButton2 60 m_playButtonCentral 600", "Doublescore_Tutorial", "doublescore_count")]
        // the ninth level's preview: the add-time booster chosen, Play; in the level, the timer's panel
        [InlineData(8, "level_9 120 BoostButton0 60 m_playButtonCentral 600 m_tapButton 60", "AddTime_Tutorial", "addtime_count")]
        // the eleventh level: a panel, an item of the association, its pair
        [InlineData(10, "level_11 m_playButtonCentral 600 m_tapButton 60 LevelItem#10 LevelItem#11 60", "association_tutorial", null)]
        // the eleventh level played again: the magnet chosen, Play; in the level, the magnet's panel
        [InlineData(11, "level_11 120 BoostButton3 60 m_playButtonCentral 900 m_tapButton 60", "Magnet_Tutorial", "magnete_count association_tutorial")]
        // the fourteenth level played again: the wildcard chosen, Play; in the level, the train arrives, the wildcard lands, tapped
        [InlineData(14, "level_14 120 BoostButton1 60 m_playButtonCentral 900 m_wildcardButton 60", "Tripplewild_Tutorial", "wildcart_count train_tgutorial")]
        // the sixteenth level: the leaf to tap
        [InlineData(15, "level_16 m_playButtonCentral 600 LevelItemLeaf 60", "Leaves_Tutorial", null)]
        // the seventeenth level: a panel, then the series' true picture with its copy on the panel
        [InlineData(16, "level_17 m_playButtonCentral 600 m_tapButton 60 LevelItem#12 LevelItem#13 300", "associativeSerial_Tutorial", null)]
        // the nineteenth level: the train arrives, then its pair
        [InlineData(18, "level_19 m_playButtonCentral 600 LevelItem#0 LevelItem#1 60", "train_tgutorial", null)]
        // the ninth level played again (its add-time booster's tutorial done): the colour pair, then the other five; the timer ran after it
        [InlineData(8, "level_9 m_playButtonCentral 600 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60", "Color_Tutorial", "AddTime_Tutorial")]
        // the twentieth level: the dynamite to tap
        [InlineData(19, "level_20 m_playButtonCentral 600 LevelItemBomb 60", "Dynamite_Tutorial", null)]
        // the twenty-third level, a transformation level without dynamite (its tutorial not done): a panel, then the pair
        [InlineData(22, "level_23 m_playButtonCentral 600 m_tapButton 60 LeveItemTransform#0 LeveItemTransform#1 60", "TransformationLevel_Tutorial", null)]
        // the twenty-second level, against the bot: its pointer, the player's score, the bot's, each a panel
        [InlineData(21, "level_22 m_playButtonCentral 900 m_tapButton 60 m_tapButton 60 m_tapButton 60", "LevelBot_Tutorial", null)]
        // the map once five levels are done: the wheel's button, its free spin, the reward's window closed
        [InlineData(5, "m_wofTutorButton 120 m_freeSpinButtonOne 400 m_tapToCloseButton 60", "WheelOfFortune_Tutorial", null)]
        public void ATutorialThatALaterLevelOrTheMapStartsIsPlayedThrough(int levels, string taps, string tutorial, string savedKeys)
        {
            var saved = s_mapOffers.Select(offer => "popup_shown_" + offer).Append(levels > 5 ? "WheelOfFortune_Tutorial" : null)
                .Concat(savedKeys?.Split(' ') ?? new string[0]).Where(key => key != null).Select(key => (key, (object)1)).ToArray();
            string[] allTaps = new[] { "m_playButton", "300" }.Concat(taps.Split(' ')).ToArray();

            // the taps' waits, a frame a tap, and 600 frames for the map and the level to load
            var run = Later(s_firstLaunch.Value.PlayerData, levels, saved).Run(allTaps.Sum(t => int.TryParse(t, out int wait) ? wait : 1) + 600, allTaps);

            Assert.Empty(run.Exceptions);
            Assert.DoesNotContain("Host: no active button named", run.Log);
            Assert.Equal("1", run.Saved[tutorial]);
            if (run.Saved.TryGetValue("lcomplete_timeLeft_" + levels, out string timeLeft))   // a level played through: its timer ran
                Assert.True(float.Parse(timeLeft, System.Globalization.CultureInfo.InvariantCulture) < 179);
        }

        /// <summary>The puzzle's tutorials for the player who has been through star building's first entry and the puzzle's
        /// first steps, once the first chapter's levels are done (the map's wheel offered before): the map's arrow to the puzzle
        /// (the one control left), behind whose door, with some of its pieces, the count of pieces (a panel) and its button to
        /// star building; with all eleven, the complete-puzzle panel, after which a piece takes its spot.</summary>
        [Theory]
        [InlineData(5, "m_rightMapButton 240 m_tapButton 60 m_puzzleStarBuildingButton 60", "HalfCompletePuzzleDemonstrate_Tutorial")]
        [InlineData(11, "m_rightMapButton 240 m_tapButton 60 piece_2>-0.9,2.4 60", "CompletePuzzle_Tutorial")]
        public void APuzzleTutorialIsPlayedThroughBehindThePuzzlesDoor(int pieces, string taps, string tutorial)
        {
            var saved = s_mapOffers.Append("WOF").Select(offer => ("popup_shown_" + offer, (object)1))
                .Append(("WheelOfFortune_Tutorial", (object)1)).Append(("puzzles_0", (object)pieces)).ToArray();
            string[] allTaps = new[] { "m_playButton", "300" }.Concat(taps.Split(' ')).ToArray();

            var run = Later(s_firstStarBuilding.Value.PlayerData, 12, saved).Run(allTaps.Sum(t => int.TryParse(t, out int wait) ? wait : 1) + 600, allTaps);

            Assert.Empty(run.Exceptions);
            Assert.DoesNotContain("Host: no active button named", run.Log);
            Assert.Equal("1", run.Saved[tutorial]);
        }
    }
}
