/*
 * Analytics event that carries only the name UpdateReward, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventUpdateReward : AnalyticsEvent
    {
        public void Init()
        {
            name = "UpdateReward";
        }
    }
}
