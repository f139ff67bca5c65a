/*
 * Hosts a window with one claim button and a reward-duration label, and hands all logic to an
 * injected mediator. Construct gives the mediator the serialized view model. Show has the mediator
 * fill the label each time the window opens. The click listener is added on Initialize and removed
 * on Close.
 */
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.Mediator;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow
{
    public class AutoUpdateConfirmWindow : BaseWindow
    {
        [SerializeField] private AutoUpdateConfirmViewModel m_viewModel;
        private IAutoUpdateConfirmMediator m_mediator;

        [Inject]
        public void Construct(IAutoUpdateConfirmMediator mediator)
        {
            m_mediator = mediator;
            
            // Set before SetModel so the mediator can later close this window through the view
            // model.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayRewardValue();
        }

        public override void Close()
        {
            base.Close();
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.ClaimRewardButton.onClick.AddListener(m_mediator.OnClaimButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.ClaimRewardButton.onClick.RemoveListener(m_mediator.OnClaimButtonClick);
        }
    }
}
