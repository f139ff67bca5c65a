/*
 * Analytics event that carries only the name RewardAdUnavailable, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventRewardAdUnavailable : AnalyticsEvent
    {
        public void Init()
        {
            name = "RewardAdUnavailable";
        }
    }
}
