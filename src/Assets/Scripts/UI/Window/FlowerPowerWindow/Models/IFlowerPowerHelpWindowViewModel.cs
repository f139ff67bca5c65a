using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    /// <summary>
    /// View interface for the 'Flower power' help window.
    /// </summary>
    public interface IFlowerPowerHelpWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the 'close window' close button object reference.
        /// </summary>
        Button CloseButton { get; }
    }
}
