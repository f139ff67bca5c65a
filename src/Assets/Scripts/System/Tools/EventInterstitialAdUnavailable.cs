/*
 * Analytics event that carries only the name InterstitialAdUnavailable, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventInterstitialAdUnavailable : AnalyticsEvent
    {
        public void Init()
        {
            name = "InterstitialAdUnavailable";
        }
    }
}
