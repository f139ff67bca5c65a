/*
 * Analytics event that carries only the name Level51Complete, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventLevel51Complete : AnalyticsEvent
    {
        public void Init()
        {
            name = "Level51Complete";
        }
    }
}
