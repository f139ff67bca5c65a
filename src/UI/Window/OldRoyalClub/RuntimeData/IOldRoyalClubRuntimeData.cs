using System;
using Assets.Scripts.UI.Window;

namespace UI.Window.OldRoyalClub.RuntimeData
{
    /// <summary>
    /// The action is invoked when the old royal club window closes or is passed on after a purchase.
    /// </summary>
    public interface IOldRoyalClubRuntimeData : IDataModel
    {
        Action OnWindowCloseAction { get; set; }
    }
}
