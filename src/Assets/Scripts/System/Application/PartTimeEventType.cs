/*
 * Part-time event kinds; None is 0, the zero default.
 */
namespace Assets.Scripts.System.Application
{
    public enum PartTimeEventType
    {
        None = 0,
        Strongbox = 1,
        CupsEvent = 2,
    }
}
