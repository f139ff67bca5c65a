/*
 * Serializable holder for the discard popup's two inspector-assigned buttons, plus the owning
 * window, which the popup sets in Construct so the mediator can close it.
 */
namespace Scripts.System.Tools.StarterPack.UI.DiscardPopup.ViewModel
{
    using Assets.Scripts.UI.Window;

    using UnityEngine;
    using UnityEngine.UI;

    [global::System.Serializable]
    public sealed class DiscardStarterPackViewModel : IDiscardStarterPackViewModel
    {
        [Header("Content")]
        [SerializeField] private Button m_takeOfferButton;
        [SerializeField] private Button m_discardOfferButton;

        public BaseWindow ThisWindow { get; set; }

        public Button TakeOfferButton => m_takeOfferButton;
        public Button DiscardOfferButton => m_discardOfferButton;
    }
}
