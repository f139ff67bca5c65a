 /*
  * Unity window for the snake offer popup that connects its serialized view model, a mediator and
  * the shared EventHolder. Zenject calls Construct first, which links the view model to this
  * window and hands it to the mediator. Initialize then attaches mediator handlers to the timer
  * and tip events and to both buttons, and only after that initializes the mediator. Show just
  * asks the mediator to refresh the popup. Dispose detaches the same handlers and then disposes
  * the mediator.
  */
 using Assets.Scripts.UI.Window;
 using Scripts.System.Tools.SnakeOfferFeature.UI.Popup.Mediator;
 using Scripts.System.Tools.SnakeOfferFeature.UI.Popup.ViewModel;
 using Assets.Scripts.System.Tools;
 using Zenject;
 using UnityEngine;
 using UnityEngine.UI;


 namespace Scripts.System.Tools.SnakeOfferFeature.UI.Popup
{
    public sealed class SnakeOfferPopup : BaseWindow
    {
        /// <summary>
        /// Serialized inline with the window, so every reference in it is assigned in the inspector
        /// on this prefab.
        /// </summary>
        [SerializeField]
        private SnakeOfferPopupViewModel m_viewModel = default;


        private ISnakeOfferPopupMediator m_mediator;

        private EventHolder m_eventHolder;

        /// <summary>
        /// Зависимости подгружаются сразу после спавна 
        /// </summary>
        [Inject]
        private void Construct(ISnakeOfferPopupMediator mediator, EventHolder eventHolder)
        {
            // ThisWindow is the only view model member not set in the inspector, so it stays null
            // until injection runs.
            m_viewModel.ThisWindow = this;
            m_eventHolder = eventHolder;

            // Позволяет обрабатывать поступающие события
            m_mediator = mediator;

            // Передает ссылку на активную модель для привязывания событий
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            InitializeEvents();
            InitializeButtons();

            // The mediator is initialized only after its handlers are attached to events and
            // buttons.
            m_mediator.Initialize();
        }

        public override void Show()
        {
            m_mediator.UpdatePopup();
        }

        public override void Dispose()
        {
            DisposeEvents();
            DisposeButtons();

            m_mediator.Dispose();
        }

        private void InitializeEvents()
        {
            m_eventHolder.OnTryHideSnakePlateTipsEvent += m_mediator.OnHideAllTipsClick;
            m_eventHolder.OnSnakeTimerTickEvent += m_mediator.OnOfferTimerTick;
        }

        private void DisposeEvents()
        {
            // Skips unsubscribing when no event holder was injected.
            if (m_eventHolder == null)
                return;
            
            // Method-group delegates compare equal by target and method, so removal only works
            // while m_mediator is the same instance that was subscribed.
            m_eventHolder.OnTryHideSnakePlateTipsEvent -= m_mediator.OnHideAllTipsClick;
            m_eventHolder.OnSnakeTimerTickEvent -= m_mediator.OnOfferTimerTick;
        }

        private void InitializeButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            // The hide-all-tips handler is reached both from this button and from the event
            // holder's tip-hide event.
            m_viewModel.HideAllTipsButton.onClick.AddListener(m_mediator.OnHideAllTipsClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.HideAllTipsButton.onClick.RemoveListener(m_mediator.OnHideAllTipsClick);
        }
    }
}
