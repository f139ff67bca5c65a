using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models
{
    /// <summary>
    /// View interface for the 'Facebook sync' window.
    /// </summary>
    public interface IFacebookSyncMainWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the level number TextMeshProUGUI inside the tip.
        /// </summary>
        TextMeshProUGUI TipLevelNumberText { get; }
        
        /// <summary>
        /// Returns the stars count TextMeshProUGUI inside the tip.
        /// </summary>
        TextMeshProUGUI TipStarsCountText { get; }
        
        /// <summary>
        /// Returns the crystals count TextMeshProUGUI inside the tip.
        /// </summary>
        TextMeshProUGUI TipCrystalsCountText { get; }
        
        /// <summary>
        /// Returns the level number TextMeshProUGUI inside the window.
        /// </summary>
        TextMeshProUGUI WindowLevelNumberText { get; }
        
        /// <summary>
        /// Returns the stars count TextMeshProUGUI inside the window.
        /// </summary>
        TextMeshProUGUI WindowStarsCountText { get; }
        
        /// <summary>
        /// Returns the crystals count TextMeshProUGUI inside the window.
        /// </summary>
        TextMeshProUGUI WindowCrystalsCountText { get; }
    }
}
