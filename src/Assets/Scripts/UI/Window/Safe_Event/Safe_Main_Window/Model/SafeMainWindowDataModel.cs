/*
 * Holds a flag for whether the window is opened for the first time, and a settable callback.
 */
using System;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model
{
    public class SafeMainWindowDataModel : ISafeMainWindowDataModel
    {
        public bool IsOpenedFirstTime { get; set; }
        public Action OnClosedOrTriggered { get; set; }

    }
}
