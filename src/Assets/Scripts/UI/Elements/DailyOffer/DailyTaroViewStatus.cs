/*
 * Three view states; Opened is value zero, the enum default.
 */
namespace Assets.Scripts.UI.Elements.DailyOffer
{
    public enum DailyTaroViewStatus
    {
        Opened, Current, Closed
    }
}
