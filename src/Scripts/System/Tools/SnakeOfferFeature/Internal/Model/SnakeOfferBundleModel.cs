/*
 * One bundle of rewards, identified by Index. The overloaded equality operators compare only
 * Index, so two bundles with the same index count as equal whatever their reward lists hold.
 */
using System.Collections.Generic;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Model
{
    public class SnakeOfferBundleModel
    {
        public int Index { get; set; }
        public List<SnakeOfferRewardModel> Rewards { get; set; }
        public static bool operator ==(SnakeOfferBundleModel op1, SnakeOfferBundleModel op2)
        {
            return op1.Index == op2.Index;
        }
        public static bool operator !=(SnakeOfferBundleModel op1, SnakeOfferBundleModel op2)
        {
            return op1.Index != op2.Index;
        }
    }
}
