/*
 * Holds the continue and close callbacks for the level exit warning window.
 */
using System;

namespace Assets.Scripts.UI.Window.LevelExitWarningWindow.RuntimeData
{
    public class LevelExitWarningRuntimeData
    {
        public Action OnContinueAction { get; set; }
        public Action OnCloseAction { get; set; }
    }
}
