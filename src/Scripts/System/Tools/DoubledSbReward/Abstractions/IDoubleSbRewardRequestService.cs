/*
 * Double reward request contract: an int multiplier, payload registration, an availability check,
 * and apply and discard callbacks. The Try methods return void, so callers cannot tell whether
 * they acted.
 */
using System;
using System.Tools.DoubledSbReward.Data;

namespace Scripts.System.Tools.DoubledSbReward.Abstractions
{
    public interface IDoubleSbRewardRequestService
    {
        int CurrentMultiplier { get; }

        void RegisterNewSbDoubledRequest(DoubleSbRewardPayload payload);

        bool IsDoubleRewardAvailable();

        void TrySubscribeToApplyDoubleRewardAction(Action action);

        void TrySubscribeToDiscardDoubleRewardAction(Action action);

        void TryShowDoubleSbRewardWindow();
    }
}
