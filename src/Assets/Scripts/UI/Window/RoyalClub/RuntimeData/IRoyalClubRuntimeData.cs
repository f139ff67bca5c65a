/*
 * Holds a single settable no-argument callback as window data.
 */
using System;

namespace Assets.Scripts.UI.Window.RoyalClub.RuntimeData
{
    public interface IRoyalClubRuntimeData : IDataModel
    {
        Action OnWindowCloseAction { get; set; }
    }
}
