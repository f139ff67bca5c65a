/*
 * Window behaviour for the starter pack popup: after Zenject injects the mediator and hands it the
 * view model with this window set, Initialize wires the close, ad and tap-to-continue buttons and
 * then has the mediator build the pack and its visuals. Dispose removes the same three listeners
 * and does nothing else to the mediator.
 */
using Scripts.System.Tools.StarterPack.UI.MainPopup.Mediator;
using UnityEngine;
using Zenject;

namespace Scripts.System.Tools.StarterPack.UI.MainPopup
{
    using global::Scripts.System.Tools.StarterPack.UI.MainPopup.ViewModel;

    using Assets.Scripts.UI.Window;

    public sealed class StarterPackPopup : BaseWindow
    {
        [SerializeField] private StarterPackViewModel m_viewModel;

        private IStarterPackMediator m_mediator;

        [Inject]
        private void Construct(IStarterPackMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            InitializeButtons();
            // Runs after the listeners are attached, and the mediator calls GenerateNewPack each
            // time this runs.
            m_mediator.Initialize();
        }

        public override void Dispose()
        {
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.AdButton.onClick.AddListener(m_mediator.OnAdButtonClick);
            m_viewModel.TapToContinueButton.onClick.AddListener(m_mediator.OnTapToContinueButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.AdButton.onClick.RemoveListener(m_mediator.OnAdButtonClick);
            m_viewModel.TapToContinueButton.onClick.RemoveListener(m_mediator.OnTapToContinueButtonClick);
        }
    }
}
