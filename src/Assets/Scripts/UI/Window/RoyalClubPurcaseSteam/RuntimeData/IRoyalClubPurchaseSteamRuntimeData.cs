/*
 * Carries the Action handed to the Steam royal club purchase window for when it closes.
 */
namespace Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.RuntimeData
{
    using global::System;

    public interface IRoyalClubPurchaseSteamRuntimeData : IDataModel
    {
        Action OnWindowClosedAction { get; }
    }
}
