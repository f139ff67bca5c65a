/*
 * Exposes the inspector-assigned retry and close buttons; ThisWindow is not serialized, so code
 * must set it before the mediator closes the window.
 */
using Assets.Scripts.UI.Window.NoWiFiWindow.ViewModel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.NoWiFiWindow.ViewModel
{
    [global::System.Serializable]
    public class NoWiFiViewModel : INoWiFiViewModel
    {
        [SerializeField] private Button m_retryButton;
        [SerializeField] private Button m_closeButton;
        public BaseWindow ThisWindow { get; set; }

        public Button RetryButton => m_retryButton;
        public Button CloseButton => m_closeButton;
    }
}
