/*
 * Hosts a window with ad, shop and close buttons, each wired to the matching handler of an
 * injected mediator. Construct sets the owning window on the serialized view model and passes the
 * model to the mediator. Initialize adds the three listeners and asks the mediator for the message
 * text, and Dispose removes the same three listeners.
 */
using Assets.Scripts.UI.Window.YesNoDialog.Mediator;
using Assets.Scripts.UI.Window.YesNoDialog.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.YesNoDialog
{
    public class ADSTriggerWindow : BaseWindow
    {
        [SerializeField] private AdsTriggerViewModel m_viewModel;
        private IAdsTriggerMediator m_mediator;

        [Inject]
        public void Construct(AdsTriggerMediator mediator)
        {
            m_viewModel.ThisWindow = this;

            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            // Runs after base initialization, when the mediator already holds the view model from
            // Construct.
            m_mediator.SetUpMessageText();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.ADButton.onClick.AddListener(m_mediator.OnADSButtonClick);
            m_viewModel.ShopButton.onClick.AddListener(m_mediator.OnShopButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.ADButton.onClick.RemoveListener(m_mediator.OnADSButtonClick);
            m_viewModel.ShopButton.onClick.RemoveListener(m_mediator.OnShopButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
