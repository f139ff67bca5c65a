/*
 * Lists the two kinds of special event: Halloween and NewYear.
 */
namespace Assets.Scripts.Core.SpecialEvent.Events
{
    public enum SpecialEventType
    {
        Halloween,
        NewYear
    }
}
