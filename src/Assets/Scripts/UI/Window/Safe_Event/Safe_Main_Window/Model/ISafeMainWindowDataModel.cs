/*
 * Holds the safe main window's first-open flag and its close-or-trigger callback.
 */
using System;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model
{
    public interface ISafeMainWindowDataModel : IDataModel
    {
        bool IsOpenedFirstTime { get; set; }
        Action OnClosedOrTriggered { get; set; }

    }
}
