/*
 * One reward: its item type, how many are given, and whether it is claimed for free or through an
 * ad.
 */
using Assets.Scripts.System.Application;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Model
{
    public class SnakeOfferRewardModel
    {
        public ItemRewardType Type { get; set; }
        public int Count { get; set; }
        public SnakeOfferConst.SnakeOfferClaimType ClaimType { get; set; }
    }
}
