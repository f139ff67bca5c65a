/*
 * Cancelled-purchase window that hands its serialized view model to a TransactionCancelledMediator
 * at injection and refreshes its content through that mediator on every Show.
 */
using Assets.Scripts.UI.Window.TransactionCancelled.Mediator;
using Assets.Scripts.UI.Window.TransactionCancelled.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.TransactionCancelled
{
    public class TransactionCancelledWindow : BaseWindow
    {
        [SerializeField] private TransactionCancelledViewModel m_viewModel;
        
        private ITransactionCancelledMediator m_mediator;

        [Inject]
        public void Construct(TransactionCancelledMediator mediator)
        {
            // ThisWindow is set before SetModel so the mediator's close call has a window to
            // close.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButton();
        }

        public override void Show()
        {
            base.Show();
            // Runs after base.Show every time, so the image and crystal count reflect the runtime
            // data and profile at that moment.
            m_mediator.SetUpWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButton();
        }

        private void InitializeButton()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeButton()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
