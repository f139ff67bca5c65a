/*
 * Connects a window to its mediator. Injection passes the serialized view model to the mediator,
 * with the model's window reference set first. Initialize and Dispose add and remove the close and
 * purchase button listeners, so each click goes to the mediator.
 */
using UnityEngine;
using Zenject;
using Assets.Scripts.UI.Window.RoyalClubSteam.ViewModel;
using Assets.Scripts.UI.Window.RoyalClubSteam.Mediator;

namespace Assets.Scripts.UI.Window.RoyalClubSteam
{
    public sealed class RoyalClubSteamWindow : BaseWindow
    {
        [SerializeField] private RoyalClubSteamViewModel m_viewModel;
        private IRoyalClubSteamMediator m_mediator;

        [Inject]
        private void Construct(IRoyalClubSteamMediator mediator)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            m_mediator.Initialize();

            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.PurchaseButton.onClick.AddListener(m_mediator.OnPurchaseButtonClick);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removal uses the same mediator method groups that Initialize added, so the listeners
            // added there are the ones taken off here.
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.PurchaseButton.onClick.RemoveListener(m_mediator.OnPurchaseButtonClick);
        }
    }
}
