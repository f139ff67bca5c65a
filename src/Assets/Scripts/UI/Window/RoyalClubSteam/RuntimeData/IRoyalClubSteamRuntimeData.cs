/*
 * Passes the royal club Steam window its entry type, first purchase or resubscription, and a close
 * Action.
 */
namespace Assets.Scripts.UI.Window.RoyalClubSteam.RuntimeData
{
    using Assets.Scripts.UI.Window.RoyalClubSteam.Data;
    using global::System;

    public interface IRoyalClubSteamRuntimeData : IDataModel
    {
        RoyalSteamWindowEntryType EntryType { get; }
        Action OnCloseAction { get; }
    }
}
