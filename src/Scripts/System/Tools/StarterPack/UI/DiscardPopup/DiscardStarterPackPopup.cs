/*
 * Window behaviour for the starter pack discard popup: Zenject injects the mediator, which
 * receives the serialized view model with this window set on it, and Initialize and Dispose attach
 * and detach the take and discard buttons to the mediator's handlers. Construct must run before
 * Initialize, because both button methods read m_mediator.
 */
using Scripts.System.Tools.StarterPack.UI.DiscardPopup.Mediator;
using UnityEngine;
using Zenject;

namespace Scripts.System.Tools.StarterPack.UI.DiscardPopup
{
    using global::Scripts.System.Tools.StarterPack.UI.DiscardPopup.ViewModel;

    using Assets.Scripts.System;
    using Assets.Scripts.System.Application;
    using Assets.Scripts.UI.Window;

    public sealed class DiscardStarterPackPopup : BaseWindow
    {
        [SerializeField] private DiscardStarterPackViewModel m_viewModel;

        private IDiscardStarterPackMediator m_mediator;

        [Inject]
        private void Construct(IDiscardStarterPackMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            InitializeButtons();
        }

        /// <summary>
        /// Removing the same method-group delegates that Initialize added detaches them, since
        /// delegates for the same instance and method compare equal.
        /// </summary>
        public override void Dispose()
        {
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.TakeOfferButton.onClick.AddListener(m_mediator.OnTakeOfferButtonClick);
            m_viewModel.DiscardOfferButton.onClick.AddListener(m_mediator.OnDiscardOfferButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.TakeOfferButton.onClick.RemoveListener(m_mediator.OnTakeOfferButtonClick);
            m_viewModel.DiscardOfferButton.onClick.RemoveListener(m_mediator.OnDiscardOfferButtonClick);
        }
    }
}
