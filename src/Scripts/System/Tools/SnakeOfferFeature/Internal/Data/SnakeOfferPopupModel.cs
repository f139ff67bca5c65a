/*
 * Links one reward and its index to the plate element created for it. The plate starts null and is
 * attached later through SetPlate, so readers must allow for it being unset.
 */
using Scripts.System.Tools.SnakeOfferFeature.Internal.Model;
using Scripts.System.Tools.SnakeOfferFeature.UI.Element;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Data
{
    public class SnakeOfferPopupModel
    {
        public readonly int RewardIndex;
        public readonly SnakeOfferRewardModel RewardModel;
        public ISnakePopupPlateElement PlateElement { get; private set; }

        public SnakeOfferPopupModel(int rewardIndex, SnakeOfferRewardModel rewardModel)
        {
            RewardIndex = rewardIndex;
            RewardModel = rewardModel;
        }
        public void SetPlate(ISnakePopupPlateElement value)
        {
            PlateElement = value;
        }
    }
}
