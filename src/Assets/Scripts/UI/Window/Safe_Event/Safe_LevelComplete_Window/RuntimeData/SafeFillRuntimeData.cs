/*
 * Holds the close callback that the safe-fill mediator passes to both of its controllers.
 */
using System;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.RuntimeData
{
    public class SafeFillRuntimeData : ISafeFillRuntimeData
    {
        public Action OnWindowCloseAction { get; set; }
    }
}
