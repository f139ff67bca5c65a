using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The map's other offers: the Wheel of Fortune, live on the map from 5 completed levels (its tutorial leads to the
    /// map button, the window and a free spin whose reward is saved), and the daily rewards offered by the popup queue
    /// on a new day: the window's online view claims the day, its tarot variant opens from it, and what they give is saved
    /// once the cards are taken; a second claim on the same day is refused, and the next day's is offered and claimed.
    /// </summary>
    public class MapOffersTests
    {
        /// <summary>What the wheel's sectors grant: crystals and the boosts (saved by the profile's inventory).</summary>
        static readonly string[] s_rewardKeys = { "CrystalsCount", "hint", "lineHint", "freezTime", "wildcart_count", "addtime_count", "magnete_count" };

        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        static int Count(Dictionary<string, string> saved, string key) =>
            saved.TryGetValue(key, out string value) ? (int)float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;

        [Fact]
        public void AFreeSpinOfTheWheelFromTheMapSavesItsReward()
        {
            HostRun first = PlayerWithLevels(5);
            var before = first.Saved;
            var run = first.Run(2500, "m_playButton", "m_wofTutorButton", "30", "m_freeSpinButtonOne", "400", "m_tapToCloseButton", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_freeSpinButtonOne", run.Log);
            Assert.Contains("Host: tapped m_tapToCloseButton", run.Log);   // the reward window after the spin
            var saved = run.Saved;
            Assert.True(saved.ContainsKey("WOFLastFreeTry"));                // the free spin is spent until its cooldown ends
            Assert.Equal("1", saved["WheelOfFortune_Tutorial"]);
            Assert.Equal(-1, Count(saved, "WOF_SPIN_ANIM_FINISHED"));          // the spin ended and its reward was taken
            Assert.Contains(s_rewardKeys, key => Count(saved, key) > Count(before, key));
        }

        [Fact]
        public void TheWheelsAdSpinShowsNoAdAndSpinsNothingAndTheWheelCanBeClosed()
        {
            // the server's feature config turns the wheel's ad spins on; the ad button plays the crown element, no ad is shown
            var first = OfferTests.Player(6, null, ("WheelOfFortune_Tutorial", 1)).WithServerFeatureConfig("enableADSWhellOfFortune=\"true\"", "culdaunWOF=\"300\"");
            var before = first.Saved;
            var run = first.Run(1300, "m_playButton", "100", "m_wofButton", "100", "m_adSpinButtonTwo", "400", "m_closeButton", "30");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_closeButton", run.Log);   // the close button is back, as after an ad closed unwatched
            var saved = run.Saved;
            Assert.False(saved.ContainsKey("WOFLastADTry"));          // no ad try spent
            Assert.DoesNotContain(s_rewardKeys, key => Count(saved, key) != Count(before, key));
        }

        [Fact]
        public void TheDailyRewardOfANewDayIsClaimedOnceAndItsTarotCardsAreTaken()
        {
            HostRun first = PlayerWithLevels(3);
            // the claim, then the tarot variant: a card, the tutorial's free pick, a second card, take them all
            var run = first.Run(2000, "m_playButton", "m_tapToButton", "120", "m_cardButton", "200", "m_tutorialWatchButton", "200", "m_cardButton", "200",
                "m_getRewardButton", "m_tapToCloseButton", "m_gotchaButton", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_gotchaButton", run.Log);   // the end window after the rewards
            var saved = run.Saved;
            Assert.Equal("1", saved["daily_calendar_reward_day_progress"]);
            Assert.Equal("1", saved["daily_calendar_reward_collected_1"]);
            int crystals = Count(saved, "CrystalsCount"), boosts = s_rewardKeys.Skip(1).Sum(key => Count(saved, key));
            Assert.True(crystals >= 10);                  // the first day's crystals
            Assert.True(crystals - 10 + boosts > 0);      // and what the two cards drew (crystals or boosts)

            var again = new HostRun(run.PlayerData).Run(600, "m_playButton");

            Assert.Contains("[PopupShowController] Is available: DailyRewardsOffer = False", again.Log);
            Assert.Equal("1", again.Saved["daily_calendar_reward_day_progress"]);

            // the next day, as the calendar and its tarot variant saved their last visits a day earlier: the second day's hint
            var dayOne = again.Saved;
            var next = HostRun.Later(run.PlayerData, new[] { "daily_calendar_reward_last_visit_datetime", "daily_tarot_reward_last_visit_datetime" }
                .Select(key => (key, (object)DateTime.Parse(dayOne[key], CultureInfo.InvariantCulture).AddDays(-1).ToString(CultureInfo.InvariantCulture))))
                .Run(2000, "m_playButton", "m_tapToButton", "120", "m_cardButton", "200", "m_getRewardButton", "m_tapToCloseButton", "60");

            Assert.Empty(next.Exceptions);
            Assert.Contains("[QueueController] Adding item DailyRewardsOffer to queue", next.Log);
            Assert.True(Count(next.Saved, "hint") > Count(dayOne, "hint"));
            Assert.Equal("0", next.Saved["daily_calendar_reward_day_progress"]);   // its claim completes the shipped two days, which start over
        }

        [Fact]
        public void TheDailyRewardsEnergyFromTheServersConfigIsGiven()
        {
            // the server's calendar gives small energy, and its tarot deck infinite-hour energy (minutes) on every card
            HostRun first = PlayerWithLevels(3)
                .WithServerConfig("daily_calendar_rewards.xml", "<daily_calendar_rewards><bundle day=\"1\"><reward type=\"SmallEnergy\" count=\"5\"/></bundle></daily_calendar_rewards>")
                .WithServerConfig("daily_tarot_rewards.xml", "<daily_tarot_rewards><bundle day=\"1\"><deck index=\"0\">"
                    + string.Concat(Enumerable.Repeat("<reward type=\"InfiniteHourEnergy\" count=\"30\" tier=\"Base\"/>", 8)) + "</deck></bundle></daily_tarot_rewards>");
            var run = first.Run(2000, "m_playButton", "m_tapToButton", "120", "m_cardButton", "200", "m_tutorialWatchButton", "200", "m_cardButton", "200",
                "m_getRewardButton", "m_tapToCloseButton", "m_gotchaButton", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_gotchaButton", run.Log);
            Assert.Equal(77, Count(run.Saved, "energyCount"));   // the first launch's 72 and the calendar's 5
            Assert.True(DateTime.Parse(run.Saved["unlimEnergyTime"], CultureInfo.InvariantCulture) > DateTime.Now.AddMinutes(30));   // two cards' 30 minutes each
        }

        /// <summary>A first launch's player data with the levels completed that a later session saved.</summary>
        static HostRun PlayerWithLevels(int levelsCompleted) =>
            HostRun.Later(s_firstLaunch.Value, new (string, object)[] { ("level_count_complite", levelsCompleted) });
    }
}
