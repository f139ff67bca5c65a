/*
 * Holds an optional callback that the purchase-steam mediator invokes after it closes its window.
 */
using System;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.RuntimeData
{
    public sealed class RoyalClubPurchaseSteamRuntimeData : IRoyalClubPurchaseSteamRuntimeData
    {
        public Action OnWindowClosedAction { get; set; }
    }
}
