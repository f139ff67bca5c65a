using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xsolla.Core;
using Xunit;

namespace Tests
{
    /// <summary>The shop and the offers: the map's shop button, the crystal tab's products, a buy that is not paid;
    /// the beginner offer that the map's popup queue shows on a new profile. A buy reaches the store, which refuses the
    /// sign-in, so nothing is paid and nothing is granted, unless this test's own call has the store sign in and approve.</summary>
    public class ShopTests
    {
        const int Frames = 1500;

        static string Crystals(HostRun run) => run.Saved.GetValueOrDefault("CrystalsCount", "0");

        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(Frames, "m_playButton", "m_right").PlayerData);

        const string StoreRefused = "[Xsolla] sign-in widget closed: not signed in";

        [Fact]
        public void ABuyInTheShopThatIsNotPaidGrantsNothing()
        {
            var first = new HostRun().Run(Frames, "m_playButton", "m_right");
            var shop = new HostRun(first.PlayerData).Run(Frames, "m_playButton", "m_crystalShopButton", "m_smallSrystalOfferPrefab(Clone)", "30");

            Assert.Empty(shop.Exceptions);
            Assert.Contains("Host: tapped m_crystalShopButton", shop.Log);
            Assert.Contains("Host: tapped m_smallSrystalOfferPrefab(Clone)", shop.Log);
            Assert.Contains("[Xsolla] sign-in widget closed: not signed in", shop.Log);   // the store answered the buy
            Assert.Equal(Crystals(first), Crystals(shop));
        }

        /// <summary>The one run in the test's own process (the host's Main, as the host runs it), so that this test alone can
        /// tell the store stand-in to sign in and approve the next purchase.</summary>
        [Fact]
        public void ACrystalPackThatTheStoreApprovesGrantsItsCrystals()
        {
            var first = new HostRun().Run(Frames, "m_playButton", "m_right");
            int crystals = int.Parse(Crystals(first));
            Environment.SetEnvironmentVariable("PLAYER_DATA", first.PlayerData);
            Environment.SetEnvironmentVariable("PING_ADDRESS", "127.0.0.1");
            XsollaStandIn.SignInNextForTest = true;
            XsollaStandIn.ApproveNextPurchaseForTest = true;
            TextWriter output = Console.Out;
            SynchronizationContext context = SynchronizationContext.Current;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Host.Program.Main(new[] { Frames.ToString(), "m_playButton", "m_crystalShopButton", "90", "m_smallSrystalOfferPrefab(Clone)", "30" });
            }
            finally
            {
                Console.SetOut(output);
                SynchronizationContext.SetSynchronizationContext(context);
            }

            Assert.DoesNotContain("Exception:", log.ToString());
            Assert.Contains("Host: tapped m_smallSrystalOfferPrefab(Clone)", log.ToString());
            Assert.False(XsollaStandIn.SignInNextForTest || XsollaStandIn.ApproveNextPurchaseForTest);   // the buy signed in and was paid
            Assert.Equal(crystals + 1000, int.Parse(Crystals(first)));   // the small pack's crystals (CrystalPack_1), saved
        }

        /// <summary>The tabs switch from inside the shop: the energy tab's pack is bought with crystals, the crystal tab's show-more
        /// tile opens its full view, the boosters tab's hint pack is bought with crystals; then the boost bundle, with too few,
        /// spends nothing and opens the crystal tab, whose big pack reaches the store, unpaid. (A tile's template in the window
        /// holds the first button of that name.)</summary>
        [Fact]
        public void TheShopsTabsSwitchAndItsPacksAreBoughtWithCrystalsOrReachTheStore()
        {
            // an energy pack (500) and five hints (2800), which need the first level's tutorial done; the bundle costs 9999
            var run = HostRun.Later(s_firstLaunch.Value, new (string, object)[] { ("CrystalsCount", 3500), ("FirstLevel_Tutorial", 1) })
                .Run(2200, "m_playButton", "300", "m_crystalShopButton", "120", "EnergyTabButton", "120", "m_buyButtonTrue#1", "120", "CrystalTabButton", "120",
                    "m_smallShowMorePrefab(Clone)", "120", "m_buttonCollapsTab", "120", "BoostTabButton", "120", "m_button#1", "200",
                    "m_crystalShopButton", "120", "BoostTabButton", "120", "m_bigBoostExclusivePrefab(Clone)", "120", "m_bigCrystalExclusivePrefab(Clone)", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_buttonCollapsTab", run.Log);   // the full view's
            Assert.Contains(StoreRefused, run.Log.Substring(run.Log.IndexOf("Host: tapped m_bigCrystalExclusivePrefab(Clone)")));
            var saved = run.Saved;
            Assert.Equal("1", saved["energy_botel_12"]);
            Assert.Equal("5", saved["hint"]);
            Assert.Equal("200", Crystals(run));
        }

        /// <summary>A New Year build: the crystal tab that the map's New Year popup opens shows the discounted Archmage card, so
        /// the beginner pack's is the second big card; it and the Santa pack reach the store, unpaid, and nothing is granted.</summary>
        [Fact]
        public void ANewYearShopShowsTheArchmageCardAndItsPacksReachTheStore()
        {
            var player = HostRun.Later(s_firstLaunch.Value, new (string, object)[] { ("CrystalsCount", 100) });
            player.Settings["SEASONAL_BUILD"] = "newyear";

            var run = player.Run(1200, "m_playButton", "200", "m_startButton", "60", "m_bigCrystalExclusivePrefab(Clone)#1", "60", "m_crystalShopButton", "60",
                "m_newYearOfferPrefab(Clone)", "60");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_newYearOfferPrefab(Clone)", run.Log);
            Assert.Equal(2, run.Log.Split(StoreRefused).Length - 1);
            Assert.Equal("100", Crystals(run));
        }

        [Fact]
        public void ANewProfileIsOfferedTheBeginnerOfferOnceAndAnUnpaidBuyLeavesItRunning()
        {
            var first = new HostRun().Run(Frames, "m_playButton", "m_right", "m_purchaseOfferButton", "30");

            Assert.Empty(first.Exceptions);
            Assert.Contains("Host: tapped m_purchaseOfferButton", first.Log);
            Assert.Contains("[Xsolla] sign-in widget closed: not signed in", first.Log);
            Assert.Equal("1", first.Saved["Beginner_Popup_Shown"]);
            Assert.False(first.Saved.ContainsKey("Beginner_Popup_over"));
            Assert.Equal("0", Crystals(first));

            var second = new HostRun(first.PlayerData).Run(Frames, "m_playButton");

            Assert.DoesNotContain("Adding item BeginnerOffer", second.Log);   // the starter pack, offered from a second session, shows instead
        }
    }
}
