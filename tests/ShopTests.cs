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
