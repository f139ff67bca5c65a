/*
 * Offer kind: a simple offer, or one tied to an event.
 */
namespace Assets.Scripts.System.Application
{
    public enum OfferType
    {
        Simple = 0,
        Event = 1
    }
}
