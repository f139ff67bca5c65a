/*
 * Analytics event whose Init names it for a failed interstitial-ad load.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventFailedToLoadInterstitialAd : AnalyticsEvent
    {
        public void Init()
        {
            name = "FailedToLoadInterstitialAd";
        }
    }
}
