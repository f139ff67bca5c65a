/*
 * One reward in a bundle: its item type and its count.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.Waterfall.Models
{
    public class WaterfallRewardModel
    {
        public ItemRewardType RewardType;
        public int Count;
    }
}
