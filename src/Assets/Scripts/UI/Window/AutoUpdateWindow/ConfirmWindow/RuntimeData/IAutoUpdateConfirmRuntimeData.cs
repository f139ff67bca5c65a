/*
 * Data for the update confirm window: the claim click callback and a reward duration in minutes.
 */
using System;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.RuntimeData
{
    public interface IAutoUpdateConfirmRuntimeData : IDataModel
    {
        Action OnClaimButtonClickAction { get; }
        int RewardedEnergyDurationInMinutes { get; }
    }
}
