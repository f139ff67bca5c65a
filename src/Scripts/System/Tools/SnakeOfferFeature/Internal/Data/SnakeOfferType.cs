/*
 * Two offer variants; Desert, as value zero, is the default.
 */
namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Data
{
    public enum SnakeOfferType
    {
        Desert,
        Garden,
    }
}
