using Assets.Scripts.UI.Window.IngameMenu.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Models
{
    /// <summary>
    /// View interface for the Cups main window.
    /// </summary>
    public interface ICupsMainWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the timer text object reference.
        /// </summary>
        TextMeshProUGUI TimerText { get; }

        /// <summary>
        /// Returns the confirm button object reference.
        /// </summary>
        Button ConfirmButton { get; }
        
        /// <summary>
        /// Returns the close button object reference.
        /// </summary>
        Button CloseButton { get; }
    }
}
