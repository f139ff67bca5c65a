/*
 * Window shell for the first-purchase offer. Zenject injects the mediator, and each override runs
 * the base window step first and then forwards to the mediator. Show displays the offers, and the
 * close button routes to the mediator.
 */
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Mediator;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.ViewModel;
using I2.Loc;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer
{
    public class FirstPurchaseOfferWindow : BaseWindow
    {
        #region view model
        [SerializeField]
        private FirstPurchaseOfferViewModel m_viewModel;
        #endregion

        #region mediator
        private IFirstPurchaseOfferMediator m_mediator;

        [Inject]
        public void Construct(IFirstPurchaseOfferMediator mediator)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        #endregion

        public override void Initialize()
        {
            base.Initialize();

            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();

            m_mediator.DisplayWindowContent();
        }

        public override void Close()
        {
            base.Close();

            m_mediator.CloseWindow();
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeButtons()
        {
            // The same method group is used to add and to remove, and the two delegates compare
            // equal, so the listener is found and removed.
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
