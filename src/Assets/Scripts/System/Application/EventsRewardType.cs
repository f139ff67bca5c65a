/*
 * Booster kinds that events can grant, numbered 0–3.
 */
namespace Assets.Scripts.System.Application
{
    public enum EventsRewardType
    {
        WildCard = 0,
        HourGlass = 1,
        LineHint = 2,
        FreezeTime = 3,
    }
}
