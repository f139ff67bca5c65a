/*
 * Analytics event that carries only the name StartRewardAd, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventStartRewardAd : AnalyticsEvent
    {
        public void Init()
        {
            name = "StartRewardAd";
        }
    }
}
