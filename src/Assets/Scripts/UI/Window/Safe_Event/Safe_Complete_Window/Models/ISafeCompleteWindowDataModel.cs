/*
 * Holds only one settable no-argument callback as a window's IDataModel.
 */
using System;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models
{
    public interface ISafeCompleteWindowDataModel : IDataModel
    {
        Action OnCompleteAction { get; set; }
    }

}
