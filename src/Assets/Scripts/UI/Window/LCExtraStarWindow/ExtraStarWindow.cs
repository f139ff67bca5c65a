/*
 * Hosts the extra-star offer window and hands all of its logic to an injected mediator. Zenject
 * calls Construct first. It links the serialized view model back to this window and passes the
 * model to the mediator. Initialize then subscribes the Spine animation events and the four
 * buttons to mediator handlers, and after that asks the mediator to lay out the view. Show asks
 * the mediator to fill in the content, and Dispose undoes the subscriptions made in Initialize.
 */
using Assets.Scripts.UI.Window.LCExtraStarWindow.Mediator;
using Assets.Scripts.UI.Window.LCExtraStarWindow.Model;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Assets.Scripts.UI.Window.LCExtraStarWindow
{
    public class ExtraStarWindow : BaseWindow
    {
        [SerializeField] private ExtraStarViewModel m_viewModel;
        private IExtraStarMediator m_mediator;

        [Inject]
        public void Construct(IExtraStarMediator extraStarMediator)
        {
            m_mediator = extraStarMediator;
            // Set before SetModel so the mediator already sees the owning window when it receives
            // the model.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeEvents();
            InitializeButtons();
            m_mediator.SetUpWindowView();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindowContent();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeEvents();
            DisposeButtons();
        }

        private void InitializeEvents()
        {
            m_viewModel.CloudAnimator.AnimationState.Event += m_mediator.OnUserSpineEvent;
        }

        private void InitializeButtons()
        {
            // Both ad buttons route to the same handler, and the skip and close buttons share the
            // skip handler, so the mediator cannot tell which button of each pair was pressed.
            m_viewModel.ADButton.onClick.AddListener(new UnityAction(m_mediator.OnAdButtonClick));
            m_viewModel.SecondAdButton.onClick.AddListener(new UnityAction(m_mediator.OnAdButtonClick));
            m_viewModel.SkipOfferButton.onClick.AddListener(new UnityAction(m_mediator.OnSkipOfferButtonClick));
            m_viewModel.CloseOfferButton.onClick.AddListener(new UnityAction(m_mediator.OnSkipOfferButtonClick));
        }

        private void DisposeEvents()
        {
            if (m_viewModel == null)
            { return;}
            m_viewModel.CloudAnimator.AnimationState.Event -= m_mediator.OnUserSpineEvent;
        }

        private void DisposeButtons()
        {
            m_viewModel.ADButton.onClick.RemoveListener(new UnityAction(m_mediator.OnAdButtonClick));
            m_viewModel.SecondAdButton.onClick.RemoveListener(new UnityAction(m_mediator.OnAdButtonClick));
            m_viewModel.SkipOfferButton.onClick.RemoveListener(new UnityAction(m_mediator.OnSkipOfferButtonClick));
            m_viewModel.CloseOfferButton.onClick.RemoveListener(new UnityAction(m_mediator.OnSkipOfferButtonClick));
        }
    }
}
