/*
 * Two variants of the first-purchase offer: boosters or crystals.
 */
namespace Assets.Scripts.System.Application
{
    public enum FirstPurchaseOfferType
    {
        Boosters = 0,
        Crystals = 1
    }
}
