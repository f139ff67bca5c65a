/*
 * Analytics event that carries only the name WatchedEnergyAd, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventWatchedEnergyAd : AnalyticsEvent
    {
        public void Init()
        {
            name = "WatchedEnergyAd";
        }
    }
}
