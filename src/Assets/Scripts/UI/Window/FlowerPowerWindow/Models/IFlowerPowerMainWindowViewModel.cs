using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    /// <summary>
    /// View interface for the flower power main window.
    /// </summary>
    public interface IFlowerPowerMainWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the 'close window' close button object reference.
        /// </summary>
        Button CloseButton { get; }
        
        /// <summary>
        /// Returns the 'confirm' button object reference.
        /// </summary>
        Button ConfirmButton { get; }
        
        /// <summary>
        /// Returns the 'Help' button object reference.
        /// </summary>
        Button HelpButton { get; }
        
        /// <summary>
        /// Returns the flower power timer text object reference.
        /// </summary>
        TextMeshProUGUI TimerText { get; }
    }
}
