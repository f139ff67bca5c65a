/*
 * Popup subcategory: regular, long updating or event.
 */
namespace Assets.Scripts.System.Application
{
    public enum PopupSubClass
    {
        Regular = 0,
        LongUpdating = 1,
        Event = 2,
    }
}
