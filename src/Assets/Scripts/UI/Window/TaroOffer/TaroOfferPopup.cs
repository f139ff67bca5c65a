/*
 * Hosts an offer popup whose behaviour lives in an injected ITaroOfferPopupMediator; the popup
 * links its serialized view model to that mediator and routes four button clicks to it. Zenject
 * calls Construct first, so the mediator exists before Initialize wires the buttons and starts the
 * mediator's async setup, and Close removes the same four listeners.
 */
using Assets.Scripts.UI.Window.TaroOffer.Mediator;
using Assets.Scripts.UI.Window.TaroOffer.ViewModel;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.TaroOffer
{
    public sealed class TaroOfferPopup : BaseWindow
    {
        [SerializeField] private TaroOfferPopupViewModel m_viewModel;

        private ITaroOfferPopupMediator m_mediator;

        [Inject]
        private void Construct(ITaroOfferPopupMediator mediator)
        {
            // The view model gets its owning window before SetModel, so the mediator receives a
            // model that already points back to this popup.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeButtons();
            // Forget starts the async setup without awaiting it, so Initialize does not wait for
            // the mediator's setup to finish.
            m_mediator.InitializePopupAction().Forget();
        }

        public override void Close()
        {
            DisposeButtons();
            base.Close();
        }

        private void InitializeButtons()
        {
            m_viewModel.GetRewardButton.onClick.AddListener(m_mediator.GetOfferButtonClick);
            m_viewModel.WatchAdButton.onClick.AddListener(m_mediator.WatchAdButtonClick);
            m_viewModel.TutorialWatchButton.onClick.AddListener(m_mediator.OnTutorialAdButtonClick);
            m_viewModel.TipButton.onClick.AddListener(m_mediator.OnTipButtonClick);
        }

        private void DisposeButtons()
        {
            // Removing by the same mediator methods matches the listeners added in
            // InitializeButtons, because delegates with the same target and method compare equal.
            m_viewModel.GetRewardButton.onClick.RemoveListener(m_mediator.GetOfferButtonClick);
            m_viewModel.WatchAdButton.onClick.RemoveListener(m_mediator.WatchAdButtonClick);
            m_viewModel.TutorialWatchButton.onClick.RemoveListener(m_mediator.OnTutorialAdButtonClick);
            m_viewModel.TipButton.onClick.RemoveListener(m_mediator.OnTipButtonClick);
        }
    }
}
