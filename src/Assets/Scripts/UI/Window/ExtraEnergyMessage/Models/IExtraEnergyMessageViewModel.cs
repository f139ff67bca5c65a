using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ExtraEnergyMessage.Models
{
    /// <summary>
    /// View interface for the extra energy window.
    /// </summary>
    public interface IExtraEnergyMessageViewModel : IViewModel
    {
        /// <summary>
        /// Text showing the extra energy count.
        /// </summary>
        TextMeshProUGUI EnergyCounter { get; }
        TapToContinueAnimatorController TapToContinueAnimator { get; }
        Button CloseButton { get; }
    }
}
