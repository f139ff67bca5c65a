using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models
{
    /// <summary>
    /// Interface for the wide confirm message window's view model.
    /// Contains all UI elements needed for the window.
    /// </summary>
    public interface IConfirmMessageWideWindowViewModel : IViewModel
    {
        /// <summary>
        /// Text reference to display the header message.
        /// </summary>
        public TextMeshProUGUI HeaderText { get; }
        
        /// <summary>
        /// Text reference to display the main message content.
        /// </summary>
        public TextMeshProUGUI MessageText { get; }
        
        /// <summary>
        /// Button reference for accepting/confirming the message.
        /// </summary>
        public Button ConfirmButton { get; }
        
        /// <summary>
        /// Button reference for declining/canceling the message.
        /// </summary>
        public Button CancelButton { get; }
    }
}
