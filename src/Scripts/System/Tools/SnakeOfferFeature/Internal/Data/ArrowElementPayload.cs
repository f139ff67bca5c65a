/*
 * Immutable data a plate needs to lay itself out: its place index, whether it is unlocked, which
 * claim button to show, and whether it is the final plate, which suppresses its arrow.
 */
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Data
{
    public readonly struct ArrowElementPayload
    {
        public readonly int CurrentPlaceIndex;
        public readonly bool IsPlateActive;
        public readonly SnakeOfferConst.SnakeOfferClaimType ViewType;
        public readonly bool IsLastPlate;

        public ArrowElementPayload(int currentPlaceIndex, bool isPlateActive, SnakeOfferConst.SnakeOfferClaimType viewType, bool isLastPlate)
        {
            CurrentPlaceIndex = currentPlaceIndex;
            IsPlateActive = isPlateActive;
            ViewType = viewType;
            IsLastPlate = isLastPlate;
        }
    }
}
