/*
 * Plain data holders for game event rewards: counts for each reward kind, plus a list of treasure
 * path entries pairing a reward type with an amount.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.GameEvents
{
    /// <summary>
    /// Fully qualified because, inside Assets.Scripts, the name System resolves to the
    /// Assets.Scripts.System namespace first.
    /// </summary>
    [global::System.Serializable]
    public class GameEventsRewardsModel
    {
        /// <summary>
        /// Starts empty rather than null, so callers can add or iterate without a null check.
        /// </summary>
        public List<GameEventTreasurePathRewrdsModel> rewardTreasurePath = new List<GameEventTreasurePathRewrdsModel>();
                
        public int wildcardCount    = 0;
        public int additionalTime   = 0;
        public int tripleHintsCount = 0;
        public int levelsCountUpgrade = 0;
        public int unlimReward = 0;
        public int unlimEnergy = 0;
        public int hint = 0;
        public int timeFreeze = 0;
        public int doubleScore = 0;
        public int maxCombo = 0;
        public int crystall = 0;
        public int trippleHint = 0;
        public float secondCloudTimeLive = 0;
    }

    public class GameEventTreasurePathRewrdsModel
    {
        public ItemRewardType Type { get; private set; }
        public float Value { get; private set; }

        /// <summary>
        /// Private setters mean each entry keeps the type and value given here.
        /// </summary>
        public GameEventTreasurePathRewrdsModel(ItemRewardType type, float value)
        {
            Type  = type;
            Value = value;
        }

    }

}
