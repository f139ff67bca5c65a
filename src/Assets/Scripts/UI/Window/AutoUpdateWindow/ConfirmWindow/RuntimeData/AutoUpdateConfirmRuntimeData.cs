/*
 * Holds the claim callback and the rewarded duration in minutes that the confirm mediator reads.
 */
using System;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.RuntimeData
{
    public class AutoUpdateConfirmRuntimeData : IAutoUpdateConfirmRuntimeData
    {
        public Action OnClaimButtonClickAction { get; set; }
        public int RewardedEnergyDurationInMinutes { get; set; }
    }
}
