/*
 * One tarot card: an item reward, its amount, and the tier that draws test for Top or Base.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Model
{
    public class TarotRewardModel
    {
        public ItemRewardType RewardType;
        public int Count;
        public TarotRewardTier Tier;
    }
}
