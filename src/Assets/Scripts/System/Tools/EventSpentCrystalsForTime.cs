/*
 * Analytics event that carries only the name SpentCrystalsForTime, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventSpentCrystalsForTime : AnalyticsEvent
    {
        public void Init()
        {
            name = "SpentCrystalsForTime";
        }
    }
}
