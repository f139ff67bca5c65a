using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Around a level, on a later launch once the first level's tutorial is done: the boosters picked on the level's
    /// preview and applied in the level, booster packs bought with crystals, Play with too little energy, the pause menu's
    /// way back to the map, and the lost level's offer.
    /// </summary>
    public class AroundLevelTests
    {
        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        [Fact]
        public void BoostersPickedOnThePreviewAreSpentAndAppliedInTheLevel()
        {
            // two of each pre-level booster, their tutorials done
            var run = Player(("addtime_count", 2), ("wildcart_count", 2), ("doublescore_count", 2), ("magnete_count", 2), ("AddTime_Tutorial", 1),
                ("Tripplewild_Tutorial", 1), ("Doublescore_Tutorial", 1), ("Magnet_Tutorial", 1))
                .Run(2300, "m_playButton", "300", "level_1", "BoostButton0", "BoostButton1", "BoostButton2", "BoostButton3", "m_playButtonCentral", "600",
                    "m_wildcardButton", "LevelItem#0", "200");

            Assert.Empty(run.Exceptions);
            // the magnet matches four of the five pairs when its element has flown, the wildcard matches the last one's item
            Assert.Contains("Start Magnite", run.Log);
            Assert.Contains("[Adjust] LevelUp: 1", run.Log.Substring(run.Log.IndexOf("Host: tapped LevelItem#0")));
            var saved = run.Saved;
            Assert.All(new[] { "addtime_count", "wildcart_count", "doublescore_count", "magnete_count" }, key => Assert.Equal("1", saved[key]));
            Assert.True(Number(saved["lcomplete_timeLeft_0"]) > 180);   // the level's 180 s, and the added time
            Assert.True(Number(saved["lcomplete_score_0"]) > 4000);      // doubled: the same play scores about 2300 without it
        }

        [Fact]
        public void ABoosterPackIsBoughtWithCrystalsAndTooFewCrystalsOpenTheCrystalShop()
        {
            // 2000 crystals buy one pocket watch (1500); the 500 left do not buy a wildcard (1500)
            var run = Player(("CrystalsCount", 2000), ("AddTime_Tutorial", 1), ("Tripplewild_Tutorial", 1))
                .Run(1700, "m_playButton", "300", "level_1", "BoostButton0", "m_puchaseButton", "60", "m_tapToCloseButton", "60",
                    "BoostButton1", "m_puchaseButton", "30", "CrystalTab");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped CrystalTab", run.Log);   // the shop, open on its crystal tab
            var saved = run.Saved;
            Assert.Equal("1", saved["addtime_count"]);
            Assert.Equal("500", saved["CrystalsCount"]);
            Assert.False(saved.ContainsKey("wildcart_count"));
        }

        [Fact]
        public void PlayWithTooLittleEnergyOpensTheShopsEnergyTab()
        {
            var run = Player(("energyCount", 5f)).Run(1200, "m_playButton", "300", "level_1", "m_playButtonCentral", "30", "EnergyTab");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped EnergyTab", run.Log);
            Assert.DoesNotContain("LevelLoad", run.Log);
            Assert.Equal(5, Number(run.Saved["energyCount"]));
        }

        [Fact]
        public void ThePauseMenusWayToTheMapLeavesTheLevelForTheMap()
        {
            // the starter pack, which the map's popup queue offers from a second session, seen (its window has a close button too)
            var run = Player(("popup_shown_StarterPackOffer", 1)).Run(1800, "m_playButton", "300", "level_1", "m_playButtonCentral", "300", "m_buttonMenu", "90",
                "m_mapButton", "60", "m_closeButton", "300");

            Assert.Empty(run.Exceptions);
            // the exit warning's close button confirms the exit: the level is left and the map loads
            string exit = run.Log.Substring(run.Log.IndexOf("Host: tapped m_mapButton"));
            Assert.Contains("MapLoad", exit);
            Assert.Contains("[Addressable] Get Resource: map_1", exit);
        }

        [Fact]
        public void TheLostLevelsOfferCanBeClosedAfterItsAdButton()
        {
            // the second level, whose 180 s run out; the feature config that the game's server sends turns the offer on, on the first loss
            var run = Player(("level_count_complite", 1), ("last_completed_level_index", 0), ("level_score_0", 1000), ("lcomplete_score_0", 1000),
                ("anim_anlock_played__1", 1)).WithServerFeatureConfig("IsLevelLooseAdPlacementActive=\"true\"", "DefaultLogicPlacementsCount=\"1\"").Run(12600, "m_playButton", "300", "level_2", "m_playButtonCentral", "11000", "m_loseLevelAdButton", "60", "m_closeButton", "60",
                "m_buttonRestart", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_loseLevelAdButton", run.Log);
            Assert.Contains("Host: tapped m_buttonRestart", run.Log);   // the offer was declined and the level failed
            Assert.Equal("1", run.Saved["level_lose_count_1"]);
        }

        [Fact]
        public void TheLoseWindowsAdButtonWithoutTheServersConfigLeavesTheLossToItsCloseButton()
        {
            // the first level's 180 s run out (the starter pack seen); the shipped config gives the regular window's ad button its charges
            var run = Player(("popup_shown_StarterPackOffer", 1)).Run(12400, "m_playButton", "300", "level_1", "m_playButtonCentral", "11000", "m_adButton", "60", "m_closeButton", "60",
                "m_buttonRestart", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_buttonRestart", run.Log);
            Assert.Equal("1", run.Saved["level_lose_count_0"]);
        }

        static float Number(string value) => float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>A first launch's player data, with the first level's tutorial done and the keys that a later session saved.</summary>
        static HostRun Player(params (string key, object value)[] saved) =>
            HostRun.Later(s_firstLaunch.Value, saved.Prepend(("FirstLevel_Tutorial", 1)));
    }
}
