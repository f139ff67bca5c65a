/*
 * Serializable view model that gives the mediator the try-again button and the owning window
 * assigned at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FacebookAttentionWindow.Models
{
    [global::System.Serializable]
    public class FacebookAttentionWindowViewModel : IFacebookAttentionWindowViewModel
    {
        public BaseWindow ThisWindow { get; set; }

        [SerializeField] private Button m_tryAgainButton = default;

        public Button TryAgainButton => m_tryAgainButton;
    }
}
