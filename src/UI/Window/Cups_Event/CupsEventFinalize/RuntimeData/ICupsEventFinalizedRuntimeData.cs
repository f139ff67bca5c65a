/*
 * Data model giving the window its mode, as a CupsEventFinalizeType, and an action for when it
 * closes.
 */
using System;
using Assets.Scripts.UI.Window;
using UI.Window.Cups_Event.CupsEventFinalize.Data;

namespace UI.Window.Cups_Event.CupsEventFinalize.RuntimeData
{
    public interface ICupsEventFinalizedRuntimeData : IDataModel
    {
        Action OnWindowClosedAction { get; }
        CupsEventFinalizeType WindowType { get; }
    }
}
