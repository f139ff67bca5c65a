/*
 * Registration and update methods return the service itself, so calls can be chained before
 * Dispose.
 */
using Scripts.System.Tools.NoAds.Data;

namespace Scripts.System.Tools.NoAds.Abstraction
{
    public interface INoAdsService
    {
        public INoAdsService RegisterNewNoAdsElement(NoAdsDataPayload payload);

        public INoAdsService HandleUpdate();

        public void Dispose();
    }
}
