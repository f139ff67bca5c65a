/*
 * Immutable value that pairs a stage flag with the callback that applies the rewards; a default
 * instance holds false and null.
 */
using System;

namespace System.Tools.DoubledSbReward.Data
{
    public struct DoubleSbRewardPayload
    {
        public readonly bool IsFixingSbStage;
        public readonly Action ApplyRewards;

        public DoubleSbRewardPayload(bool isFixingSbStage, Action applyRewardsAction)
        {
            IsFixingSbStage = isFixingSbStage;
            ApplyRewards = applyRewardsAction;
        }
    }
}
