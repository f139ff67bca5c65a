/*
 * Inputs for the offer window. EntryType picks the first-purchase or resubscribe texts.
 * OnCloseAction runs when the window is closed by its button or after the free crystal window that
 * follows a purchase.
 */
using System;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.RoyalClubSteam.Data;

namespace Assets.Scripts.UI.Window.RoyalClubSteam.RuntimeData
{
    public sealed class RoyalClubSteamRuntimeData : IRoyalClubSteamRuntimeData
    {
        public RoyalSteamWindowEntryType EntryType { get; set; }
        public Action OnCloseAction { get; set; }
    }
}
