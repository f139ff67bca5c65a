using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FacebookAttentionWindow.Models
{
    /// <summary>
    /// View interface for the facebook attention window.
    /// </summary>
    public interface IFacebookAttentionWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the try again button reference.
        /// </summary>
        Button TryAgainButton { get; }
    }
}
