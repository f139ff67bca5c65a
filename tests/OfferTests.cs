using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The offers of the map's popup queue and buttons: each shows under the conditions its code checks (the saves
    /// below prepare them), its free part gives what it gives, its crown part (the crown element, for a player with
    /// crowns) and its ad part give nothing, as the code shows no ad, and a buy reaches the store, which refuses the
    /// sign-in, so nothing is granted.
    /// </summary>
    public class OfferTests
    {
        /// <summary>The queue's popups in the order of their priorities (popup_settings.xml).</summary>
        static readonly string[] s_queue = { "DailyRewardsOffer", "StarterPackOffer", "SnakeOffer", "PersonalOffer", "FirstPurchaseOffer",
            "RoyalClub", "SubscriptionOffer", "WaterfallOffer", "Strongbox", "Crystal" };

        const string StoreRefused = "[Xsolla] sign-in widget closed: not signed in";

        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        static int Count(Dictionary<string, string> saved, string key) =>
            saved.TryGetValue(key, out string value) ? (int)float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;

        [Fact]
        public void TheStarterPackShowsFromTheQueueAndItsCrownPartGrantsNothing()
        {
            var run = Player(3, "StarterPackOffer", ("royal_club_crowns_count_time", 3))
                .Run(1100, "m_playButton", "100", "m_adButton", "150", "m_closeButton", "30", "m_discardOfferButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_discardOfferButton", run.Log);   // closing asks first, and the offer is left
            var saved = run.Saved;
            Assert.Equal("1", saved["popup_shown_StarterPackOffer"]);
            Assert.Equal("0", saved["starter_pack_index"]);
            Assert.Equal(3, Count(saved, "royal_club_crowns_count_time"));
            Assert.Equal(0, Count(saved, "CrystalsCount"));
        }

        [Fact]
        public void TheSnakeOfferGivesItsFreeRewardAndNothingForItsAdPlate()
        {
            var run = Player(6, "SnakeOffer")
                .Run(1400, "m_playButton", "100", "m_claimButton", "150", "m_adButton", "60", "m_closeButton", "60", "m_tapToCloseButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_tapToCloseButton", run.Log);   // the rewards taken, shown on leaving
            var saved = run.Saved;
            Assert.Equal("1", saved["snake_shown"]);
            Assert.Equal(10, Count(saved, "CrystalsCount"));   // the first bundle's free crystals (snake_offer.xml)
            Assert.Equal(0, Count(saved, "hint"));
        }

        [Fact]
        public void TheSnakeOffersFreeRewardIsKeptWhenTheGameQuitsWithThePopupOpen()
        {
            var run = Player(6, "SnakeOffer").Run(600, "m_playButton", "100", "m_claimButton", "150");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_claimButton", run.Log);
            Assert.Equal("1", run.Saved["snake_bundle_index"]);     // the next reward's index, saved
            Assert.Equal(10, Count(run.Saved, "CrystalsCount"));   // with the reward taken
        }

        [Fact]
        public void ThePersonalOfferShowsOnceItsCooldownIsOverAndItsBuyIsNotPaid()
        {
            var run = Player(6, "PersonalOffer", ("personal_offer_sum_pre_cooldown_over", 1)).Run(1100, "m_playButton", "100", "m_buyButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains(StoreRefused, run.Log);
            var saved = run.Saved;
            Assert.Equal("1", saved["personal_offer_was_shown"]);
            Assert.Equal(0, Count(saved, "CrystalsCount"));
        }

        [Fact]
        public void TheFirstPurchaseOfferLeadsToTheShopsTripledPacksWhoseBuyIsNotPaid()
        {
            var run = Player(6, "FirstPurchaseOffer").Run(1100, "m_playButton", "100", "m_btnUse", "60", "m_x3SmallSrystalOfferPrefab(Clone)", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_x3SmallSrystalOfferPrefab(Clone)", run.Log);   // the shop shows the offer's packs
            Assert.Contains(StoreRefused, run.Log);
            var saved = run.Saved;
            Assert.Equal("1", saved["popup_shown_FirstPurchaseOffer"]);
            Assert.False(saved.ContainsKey("first_purchase_offer_overCrystals"));
            Assert.Equal(0, Count(saved, "CrystalsCount"));
        }

        [Fact]
        public void TheRoyalClubWindowShowsItsTipsAndItsBuyIsNotPaid()
        {
            var run = Player(6, "RoyalClub").Run(1100, "m_playButton", "100", "m_freeSafeTipButton", "10", "m_moreLootTipButton", "10",
                "m_freeCrystalsTipButton", "10", "m_closeTipButton", "10", "m_buyButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_closeTipButton", run.Log);
            Assert.Contains(StoreRefused, run.Log);
            var saved = run.Saved;
            Assert.Equal("1", saved["royal_club_popup_Shown"]);
            Assert.Equal(0, Count(saved, "royal_club_crowns_count_time"));
        }

        [Fact]
        public void TheRoyalClubWindowOpensWithItsTipsHidden()
        {
            var run = Player(6, "RoyalClub").Run(600, "m_playButton", "100", "m_tipContent");

            Assert.Equal("1", run.Saved["royal_club_popup_Shown"]);
            Assert.Contains("no active button named m_tipContent showed", run.Log);   // no tip shows until its button is tapped
        }

        [Fact]
        public void TheRoyalClubsBigShopGivesItsFreeCrowns()
        {
            // the feature config that the game's server sends shows the big shop in the Royal Club's place
            var run = Player(6, "RoyalClub").WithServerFeatureConfig("maxPopupCount=\"3\"", "RoyalClubBigOfferAvailable=\"true\"").Run(1100, "m_playButton", "100", "m_freeOfferButton", "30");

            Assert.Empty(run.Exceptions);
            var saved = run.Saved;
            Assert.Equal("1", saved["is_royal_free_offer_purchased"]);
            Assert.Equal(2, Count(saved, "royal_club_crowns_count_time"));   // FREE_ROYAL_OFFER_COUNT
        }

        [Fact]
        public void TheSubscriptionOfferShowsFromTheMapsRoyalClubButtonAndItsBuyIsNotPaid()
        {
            var run = Player(6, null).Run(1100, "m_playButton", "100", "m_royalClubButton", "60", "m_purchaseButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_purchaseButton", run.Log);
            Assert.Contains(StoreRefused, run.Log);
            Assert.Equal(0, Count(run.Saved, "CrystalsCount"));
        }

        [Fact]
        public void TheSubscriptionOfferFromTheQueueIsLeftAfterItsUnpaidBuyAndTheQueueGoesOn()
        {
            // the queue's next popup, the waterfall, shows once the offer's window is closed
            var run = Player(6, "SubscriptionOffer").Run(1200, "m_playButton", "100", "m_purchaseButton", "30", "m_closeButton", "60", "m_firstClaimButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains(StoreRefused, run.Log);
            Assert.Equal("1", run.Saved["waterfall_reward_index"]);
        }

        [Fact]
        public void TheWaterfallGivesItsFirstRewardFreeAndNothingForTheNext()
        {
            var run = Player(6, "WaterfallOffer").Run(1300, "m_playButton", "100", "m_firstClaimButton", "100", "m_adButton", "60", "m_closeButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_closeButton", run.Log);   // the close button shows once the free reward is taken
            var saved = run.Saved;
            Assert.Equal("1", saved["waterfall_reward_index"]);
            Assert.Equal(10, Count(saved, "CrystalsCount"));   // the bundle's first reward (waterfall_offer.xml)
            Assert.Equal(0, Count(saved, "hint"));
        }

        [Fact]
        public void TheWaterfallsAdButtonShowsNoAdAndTheWindowStillClosesAtTheOffersEnd()
        {
            // an offer shown before, with 30 s of its day left: the free reward taken, the ad button tapped, then the offer ends
            string start = DateTime.Now.AddDays(-1).AddSeconds(30).ToString(System.Globalization.CultureInfo.InvariantCulture);
            var run = Player(6, "WaterfallOffer", ("waterfall_shown", 1), ("waterfall_start_datetime", start))
                .Run(2500, "m_playButton", "100", "m_firstClaimButton", "100", "m_adButton", "1900");

            Assert.Empty(run.Exceptions);
            Assert.Equal(10, Count(run.Saved, "CrystalsCount"));   // the free reward, given as the window closes
        }

        [Fact]
        public void TheFreeCrystalsPopupGivesItsCrystalsOnceAndItsAdButtonNothingAndTheQueueGoesOn()
        {
            // the queue's next popup, the Wheel of Fortune (its tutorial done), shows once the ad button has closed the popup
            var run = Player(6, "Crystal", ("WheelOfFortune_Tutorial", 1)).Run(1300, "m_playButton", "100", "m_getFreeCrystalsButton", "60", "m_tapToCloseButton", "60", "m_buyButton", "100");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_buyButton", run.Log);   // the popup shown again, its ad button live
            var saved = run.Saved;
            Assert.Equal("1", saved["get_free_crystals_done"]);
            Assert.Equal(100, Count(saved, "CrystalsCount"));   // CRYSTALPACK_FREEFORADS
            Assert.Equal("1", saved["popup_shown_WOF"]);
        }

        [Fact]
        public void AfterTheSecondLevelTheStrongboxTheEnergyPopupAndTheWaterfallShowAndCanEachBeLeft()
        {
            // a player back from the second level (its crowns flown, its energy spent): the queue shows the strongbox and the
            // energy popup, and the map shows the waterfall beside them, whose tap to continue waits for all its rewards;
            // the strongbox's first visit goes on through its help, the energy popup's buy spends crystals on energy
            var run = Player(2, "Strongbox", ("FirstLevel_Tutorial", 1), ("anim_crown_bar_played", 1), ("anim_crown_played__0", 1), ("anim_crown_played__1", 1),
                    ("energyCount", 40f), ("energyUpdateTime", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)), ("CrystalsCount", 1000))
                .Run(1300, "m_playButton", "100", "m_firstTimeOpenButton", "30", "m_tapToContinueButton", "60", "m_buyButton", "60", "m_tapToCloseButton", "30",
                    "m_firstClaimButton", "30", "m_closeButton", "60", "m_tapToCloseButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.DoesNotContain("no active button", run.Log);   // each window's button showed, the waterfall's rewards last
            var saved = run.Saved;
            Assert.Equal("1", saved["popup_shown_Energy"]);
            Assert.Equal(64, Count(saved, "energyCount"));        // the popup's doubled energy (24)
            Assert.Equal(710, Count(saved, "CrystalsCount"));     // its price (300), and the waterfall's first reward (10)
            Assert.Equal("1", saved["waterfall_reward_index"]);
        }

        [Fact]
        public void TheSecondSeriesGivesTheSlotLeftToALongUpdatingOfferBeforeTheSecondaryOnes()
        {
            // the server's popup settings, for the queue's advanced algorithm: the strongbox shows first (a primary offer); back
            // from a level started, the energy popup (its energy spent under five levels' price) is the series' event, and
            // the slot left goes to the starter pack, seen once before, not to the secondary offers seen before it
            var player = Player(6, "StarterPackOffer", ("popup_shown_RoyalClub", 1), ("popup_shown_WaterfallOffer", 1), ("popup_shown_once_StarterPackOffer", 1),
                    ("FirstLevel_Tutorial", 1), ("energyCount", 65f), ("energyUpdateTime", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                .WithServerFeatureConfig("maxPopupCount=\"3\"", "enableAdvancedPopupPriorityAlgorithms=\"true\"")
                .WithServerConfig("popup_settings.xml", "<popup_settings>\n"
                + "  <setting type=\"Energy\" class=\"Event\" subClass=\"Event\" priority=\"3\"/>\n  <setting type=\"Strongbox\" class=\"Advertisement\" priority=\"5\"/>\n"
                + "  <setting type=\"RoyalClub\" class=\"Purchasing\" priority=\"6\"/>\n  <setting type=\"WaterfallOffer\" class=\"Purchasing\" priority=\"7\"/>\n"
                + "  <setting type=\"StarterPackOffer\" class=\"Purchasing\" subClass=\"LongUpdating\" priority=\"8\"/>\n</popup_settings>\n");
            var run = player.Run(2000, "m_playButton", "300", "m_firstTimeOpenButton", "30", "m_tapToContinueButton", "100",
                "level_7", "m_playButtonCentral", "600", "m_buttonMenu", "90", "m_mapButton", "60", "m_closeButton", "300");

            Assert.Empty(run.Exceptions);
            string secondSeries = run.Log.Substring(run.Log.IndexOf("[QueueController] Series: 1."));
            Assert.Contains("[QueueController] Adding popup: StarterPackOffer", secondSeries);
            Assert.Contains(">>> Queue Item Energy", secondSeries);
        }

        [Fact]
        public void TheWheelOfFortuneShowsFromTheQueueOnceItsTutorialIsDoneAndGivesAFreeSpin()
        {
            // the map's tutorial of the wheel done (its free spin taken on the map earlier, long enough ago)
            var run = Player(6, "WOF", ("WheelOfFortune_Tutorial", 1)).Run(1300, "m_playButton", "100", "m_freeSpinButtonOne", "400", "m_tapToCloseButton", "60", "m_closeButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_closeButton", run.Log);
            var saved = run.Saved;
            Assert.Equal("1", saved["popup_shown_WOF"]);
            Assert.True(saved.ContainsKey("WOFLastFreeTry"));   // the free spin taken
        }

        [Fact]
        public void TheRateUsWindowShowsAfterARatedLevelAndSavesTheRating()
        {
            var run = Player(6, "RateUs", ("last_complete_level", 50)).Run(900, "m_playButton", "100", "m_rateButton", "10");

            Assert.Empty(run.Exceptions);
            var saved = run.Saved;
            Assert.Equal("1", saved["rateUs_shown_50"]);
            Assert.Equal("1", saved["rate_setted"]);
        }

        [Fact]
        public void TheStrongboxWindowOpensFromItsMapButtonAndItsBuyIsNotPaid()
        {
            var run = Player(6, null, ("Strongbox_first_shown", 1), ("player_strongbox_crystal_count", 3500))
                .Run(1000, "m_playButton", "100", "m_safeWindowButton", "60", "m_buyButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains(StoreRefused, run.Log);
            var saved = run.Saved;
            Assert.Equal(3500, Count(saved, "player_strongbox_crystal_count"));
            Assert.Equal(0, Count(saved, "CrystalsCount"));
        }

        [Fact]
        public void TheShopsFreeEnergyTileSpendsACharge()
        {
            // the tile's button is the second of that name: the shop's booster pack holds the first
            var run = Player(6, null, ("CrystalsCount", 1000)).Run(1000, "m_playButton", "100", "m_buyEnergyButton", "100", "m_button#1", "10");

            Assert.Empty(run.Exceptions);
            var saved = run.Saved;
            Assert.Equal(700, Count(saved, "CrystalsCount"));   // the tile's price (CRYSTAL_PLACEMENT_PRICES, FreeEnergy)
            Assert.Equal(84, Count(saved, "energyCount"));      // a level's energy on top of the full 72
            Assert.True(saved.ContainsKey("ADSTrigger_RewardEnergy_shell_0_timeKey"));   // the first charge, recharging
        }

        [Fact]
        public void TheShopsFreeEnergyTileWithTooFewCrystalsLeavesTheShopToBeClosed()
        {
            // unpaid, the tile shows the shop's crystals, and the shop's close button closes it: a second tap finds none
            var run = Player(6, null).Run(900, "m_playButton", "100", "m_buyEnergyButton", "100", "m_button#1", "60", "m_closeButton", "30", "m_closeButton");

            Assert.Empty(run.Exceptions);
            Assert.Contains("no active button named m_closeButton showed", run.Log);
            Assert.Equal(72, Count(run.Saved, "energyCount"));
        }

        /// <summary>A player with the levels completed that a later session saved, who has seen each popup that the queue
        /// shows before the given one (all of them for null), with the other game-state keys given.</summary>
        internal static HostRun Player(int levelsCompleted, string first, params (string key, object value)[] saved) =>
            HostRun.Later(s_firstLaunch.Value, s_queue.TakeWhile(p => p != first).Concat(first == null ? new[] { "RateUs" } : new string[0])
                .Select(popup => ("popup_shown_" + popup, (object)1)).Prepend(("level_count_complite", levelsCompleted)).Concat(saved));
    }

    /// <summary>
    /// The offers after a won level: a level won with fewer than three stars (the third level, whose total score is set)
    /// offers the extra star, then the interactive cloud offers more crystals; each can be taken (the crown element, then
    /// no ad, so nothing is granted) or skipped, and the level-complete window goes on to the map.
    /// </summary>
    public class AfterLevelOfferTests
    {
        // the third level from the map, its five triples tapped (see LevelTests), and the wait for the extra star
        static readonly string[] s_thirdLevel = new[] { "m_playButton", "300", "level_3", "m_playButtonCentral", "600" }
            .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "LevelItem#2", "120" }, 5).SelectMany(t => t)).Concat(new[] { "900" }).ToArray();

        // the two levels before it completed, and the strongbox's popup seen (so that no part-time event runs before the map)
        static HostRun PlayerBeforeTheThirdLevel(params (string key, object value)[] saved) => OfferTests.Player(2, "Crystal", saved.Concat(HostRun.LevelsDone(0, 2)).ToArray());

        [Fact]
        public void TheExtraStarTakenGrantsNoStarAndTheSkippedCloudLeadsToTheMap()
        {
            var run = PlayerBeforeTheThirdLevel().Run(4700, s_thirdLevel.Concat(new[] { "m_adButton", "400", "m_skipOfferButton", "300", "m_buttonOk", "30" }).ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Addressable] Get Resource: map_1", run.Log.Substring(run.Log.IndexOf("Host: tapped m_buttonOk")));
            var saved = run.Saved;
            Assert.Equal("2", saved["lcomplete_stars_2"]);
            Assert.Equal("2", saved["player_stars_count"]);
            Assert.Equal("3", saved["level_count_complite"]);
        }

        [Fact]
        public void TheExtraStarSkippedAndTheCloudTakenWithCrownsLeadToTheMap()
        {
            // the first tap on the level-complete window after the cloud's take ends its tally, the second goes on
            var run = PlayerBeforeTheThirdLevel(("royal_club_crowns_count_time", 3))
                .Run(4800, s_thirdLevel.Concat(new[] { "m_skipOfferButton", "400", "m_adButton", "300", "m_buttonOk", "120", "m_buttonOk", "30" }).ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Addressable] Get Resource: map_1", run.Log.Substring(run.Log.LastIndexOf("Host: tapped m_buttonOk")));
            var saved = run.Saved;
            Assert.Equal("2", saved["player_stars_count"]);
            Assert.Equal("3", saved["royal_club_crowns_count_time"]);   // the crown element spends none
            Assert.Equal("1", saved["extra_stars_watched"]);
        }

        [Fact]
        public void TheCloudThatTheServersConfigAlsoOffersToPayingUsersShowsAfterTheLevel()
        {
            var run = PlayerBeforeTheThirdLevel().WithServerFeatureConfig("IsDoubleCrystalAdOfferActive=\"true\"", "IsDoubleCrystalAdOfferAvailableOnAllLevels=\"true\"",
                "DoubleCrystalAdOfferStartLevel=\"2\"", "IsDoubleCrystalAdOfferAvailableForPayingUsers=\"true\"").Run(4700, s_thirdLevel.Concat(new[] { "m_skipOfferButton", "300", "m_buttonOk", "30" }).ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_skipOfferButton", run.Log);   // the cloud, with no extra star (the config has no enableStarADS)
            Assert.Contains("[Addressable] Get Resource: map_1", run.Log.Substring(run.Log.IndexOf("Host: tapped m_buttonOk")));
        }
    }
}
