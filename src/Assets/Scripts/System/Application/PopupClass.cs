/*
 * Broad popup category: purchasing, advertisement, event or other.
 */
namespace Assets.Scripts.System.Application
{
    public enum PopupClass
    {
        Purchasing = 0,
        Advertisement = 1,
        Event = 2,
        Other = 3
    }
}
