/*
 * Map event kinds with implicit values 0 through 10 in declaration order, so reordering the
 * members changes their int values.
 */
namespace Scripts.System.Tools.MapEventsPriority.Internal.Data
{
    public enum MapEventType
    {
        WheelOfFortuneEvent,
        FreeCrystalsEvent,
        WaterfallEvent,
        Shop,
        SafeEvent,
        BeginnerOfferEvent,
        PersonalOfferEvent,
        RoyalOffer,
        NewYearOffer,
        HalloweenOffer,
        SnakeOffer
    }
}
