/*
 * Holds an optional callback that the mediator invokes or forwards on window close.
 */
using System;
using Assets.Scripts.UI.Window;

namespace UI.Window.OldRoyalClub.RuntimeData
{
    public class OldRoyalClubRuntimeData : IOldRoyalClubRuntimeData, IDataModel
    {
        public Action OnWindowCloseAction { get; set; }
    }
}
