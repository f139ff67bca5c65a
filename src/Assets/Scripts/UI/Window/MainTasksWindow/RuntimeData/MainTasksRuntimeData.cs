/*
 * Carries one settable flag telling whether the window was opened from the map.
 */
using UI.Window.MainTasksWindow;

namespace Assets.Scripts.UI.Window.MainTasksWindow.RuntimeData
{
    public class MainTasksRuntimeData : IMainTasksRuntimeData
    {
        public bool IsWindowOpenedFromMap { get; set; }
    }
}
