using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Models
{
    /// <summary>
    /// View interface for the Cups core loop window.
    /// </summary>
    public interface ICupsCoreloopWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the close button object reference.
        /// </summary>
        Button CloseWindowButton { get; }
    }
}
