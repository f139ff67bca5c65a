/*
 * Serializable cups event reward entry: a leaderboard position paired with a reward type and
 * amount.
 */
using System;

namespace Assets.Scripts.Core.GameEvents.CupsEvent
{
    [Serializable]
    public class CupsEventRewardModel
    {
        public int LeaderboardPosition;
        public CupsEventRewardType RewardType;
        public int RewardCount;
    }
}
