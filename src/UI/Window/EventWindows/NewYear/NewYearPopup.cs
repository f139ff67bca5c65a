/*
 * Builds the New Year popup from an injected mediator and event holder. Initialize hooks both
 * buttons and the New Year timer tick to the mediator and then sets up the discount text. Dispose
 * removes those hooks in reverse. The view model is given its window reference and handed to the
 * mediator in Construct, so injection must happen before Initialize.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.EventWindows.NewYear.ViewModel;
using UI.Window.EventWindows.NewYear.Mediator;
using UnityEngine;
using Zenject;

namespace UI.Window.EventWindows.NewYear
{
    public class NewYearPopup : BaseWindow
    {
        #region Fields

        private INewYearPopupMediator m_mediator;
        /// <summary>
        /// Kept so the same instance can be unsubscribed from in Dispose.
        /// </summary>
        private EventHolder m_eventHolder;
        
        #endregion

        #region View

        [SerializeField] private NewYearPopupViewModel m_viewModel;

        #endregion

        #region MonoBehaviour

        [Inject]
        public void Construct(INewYearPopupMediator mediator, EventHolder eventHolder)
        {
            m_mediator = mediator;
            m_eventHolder = eventHolder;
            
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeButtons();
            InitializeEvents();
            // Runs after the handlers are wired, so the window is fully hooked before its content
            // is filled.
            m_mediator.SetUpWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
            DisposeEvents();
        }

        #endregion

        #region Initialize

        private void InitializeButtons()
        {
            m_viewModel.StartButton.onClick.AddListener(m_mediator.OnStartShoppingButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void InitializeEvents()
        {
            // C# event subscription adds a handler on each call, so a second Initialize without
            // Dispose would update the timer twice per tick.
            m_eventHolder.OnNewYearTimerTickEvent += m_mediator.OnTimerTick;
        }

        #endregion

        #region Dispose

        private void DisposeButtons()
        {
            m_viewModel.StartButton.onClick.RemoveListener(m_mediator.OnStartShoppingButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeEvents()
        {
            // Skips unsubscribing when no event holder was injected.
            if (m_eventHolder == null)
            {
                return;
            }
            
            // Removal matches the method-group delegate on the same mediator that was subscribed.
            m_eventHolder.OnNewYearTimerTickEvent -= m_mediator.OnTimerTick;
        }

        #endregion

    }
}
