using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Models
{
    /// <summary>
    /// View interface for the 'Goodie bags' help window.
    /// </summary>
    public interface IGoodieBagsHelpWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the 'close window' close button object reference.
        /// </summary>
        Button CloseButton { get; }
    }
}
