/*
 * A reward entry: item type, amount and drop chance in percent. The fields are readonly, so only a
 * constructor sets them.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    [Serializable]
    public sealed class MysteryBalloonRewardData
    {
        public readonly ItemRewardType RewardType;
        public readonly int RewardCount;
        public readonly float DropRateInPercent;

        /// <summary>
        /// Leaves every field at its default: RewardCount 0 and DropRateInPercent 0.
        /// </summary>
        public MysteryBalloonRewardData()
        {
        }
        
        /// <summary>
        /// This overload fixes the drop rate at 100 percent; use the three-argument constructor for
        /// any other chance.
        /// </summary>
        public MysteryBalloonRewardData(ItemRewardType rewardType, int rewardCount)
        {
            RewardType = rewardType;
            RewardCount = rewardCount;

            DropRateInPercent = 100;
        }
        
        public MysteryBalloonRewardData(ItemRewardType rewardType, int rewardCount, float dropRateInPercent)
        {
            RewardType = rewardType;
            RewardCount = rewardCount;
            
            DropRateInPercent = dropRateInPercent;
        }
    }
}
