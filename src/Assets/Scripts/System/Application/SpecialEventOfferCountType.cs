/*
 * Offer count for a special event: none, single or double.
 */
namespace Assets.Scripts.System.Application
{
    public enum SpecialEventOfferCountType
    {
        None = 0,
        Single = 1,
        Double = 2
    }
}
