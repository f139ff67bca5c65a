/*
 * Analytics event whose Init names it for a failed reward-ad load.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventFailedToLoadRewardAd : AnalyticsEvent
    {
        public void Init()
        {
            name = "FailedToLoadRewardAd";
        }
    }
}
