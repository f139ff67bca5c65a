/*
 * Holds the purchased window's close Action, an IsUnlimReward flag and a crown count; unlike its
 * sibling runtime data it does not extend IDataModel.
 */
namespace Assets.Scripts.UI.Window.RoyalClubPurchased.RuntimeData
{
    using global::System;

    public interface IRoyalClubPurchasedRuntimeData
    {
        Action OnWindowClosedAction { get; }
        bool IsUnlimReward { get; }
        int RewardCrownCount { get; }
    }
}
