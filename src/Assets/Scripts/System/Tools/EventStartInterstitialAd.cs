/*
 * Analytics event that carries only the name StartInterstitialAd, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventStartInterstitialAd : AnalyticsEvent
    {
        public void Init()
        {
            name = "StartInterstitialAd";
        }
    }
}
