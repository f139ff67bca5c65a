/*
 * Analytics event that carries only the name FirstOpen, with no parameters.
 */
namespace Assets.Scripts.System.Tools
{
    public class EventFirstOpen : AnalyticsEvent
    {
        public void Init()
        {
            name = "FirstOpen";
        }
    }
}
