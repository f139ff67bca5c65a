/*
 * Holds the callback that the cups main window runs or forwards on close.
 */
using System;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.RuntimeData
{
    public class CupsMainWindowRuntimeData : ICupsMainWindowRuntimeData
    {
        public Action OnWindowClosedAction { get; set; }
    }
}
