/*
 * Holds a settable close callback and window type for the finalize window, with no logic of its
 * own.
 */
using System;
using UI.Window.Cups_Event.CupsEventFinalize.Data;

namespace UI.Window.Cups_Event.CupsEventFinalize.RuntimeData
{
    public class CupsEventFinalizedRuntimeData : ICupsEventFinalizedRuntimeData
    {
        public Action OnWindowClosedAction { get; set; }
        public CupsEventFinalizeType WindowType { get; set; }
    }
}
