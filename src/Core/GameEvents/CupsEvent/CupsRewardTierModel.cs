/*
 * Immutable description of one reward tier: its type and a start and end day. All three are set
 * once in the constructor and exposed through get-only properties.
 */
using System;
using Assets.Scripts.Core.GameEvents.CupsEvent;

namespace Core.GameEvents.CupsEvent
{
    [Serializable]
    public class CupsRewardTierModel
    {
        public CupsRewardTierType TierType { get; }

        public int TierStartDay { get; }

        public int TierEndDay { get; }

        public CupsRewardTierModel(CupsRewardTierType type, int tierStartDay, int tierEndDay)
        {
            TierType = type;
            TierStartDay = tierStartDay;
            TierEndDay = tierEndDay;
        }
    }
}
