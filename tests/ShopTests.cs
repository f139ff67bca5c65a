using System.Collections.Generic;
using Xunit;

namespace Tests
{
    /// <summary>The shop and the offers: the map's shop button, the crystal tab's products, a buy that is not paid;
    /// the beginner offer that the map's popup queue shows on a new profile. A buy reaches the store, which refuses the
    /// sign-in, so nothing is paid and nothing is granted.</summary>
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

            Assert.Contains("[QueueController] No items to show", second.Log);
        }
    }
}
