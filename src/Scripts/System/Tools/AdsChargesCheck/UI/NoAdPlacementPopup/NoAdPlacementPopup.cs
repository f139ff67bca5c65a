/*
 * Popup window for the no-ads case. Zenject injects its mediator, and the popup hands it the
 * serialized view model. Initialize and Dispose add and remove the button listeners.
 */
using Assets.Scripts.UI.Window;
using UnityEngine;
using Zenject;

namespace Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup
{
    public sealed class NoAdPlacementPopup : BaseWindow
    {
        [SerializeField]
        private ViewModel.NoAdPlacementViewModel m_viewModel;

        private Mediator.INoAdPlacementMediator m_mediator;
        
        [Inject]
        private void Construct(Mediator.INoAdPlacementMediator mediator)
        {
            // ThisWindow is set before SetModel so the mediator holds a view model that already
            // points at this window.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }
        
        public override void Initialize()
        {
            InitializeButtons();
        }

        public override void Dispose()
        {
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.RefreshButton.onClick.AddListener(m_mediator.OnRefreshButtonClick);
        }

        private void DisposeButtons()
        {
            // Removal works because method-group delegates on the same mediator instance compare
            // equal; m_mediator must not change between Initialize and Dispose.
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.RefreshButton.onClick.RemoveListener(m_mediator.OnRefreshButtonClick);
        }
    }
}
