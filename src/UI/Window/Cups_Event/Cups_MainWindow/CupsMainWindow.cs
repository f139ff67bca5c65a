/*
 * Binds the cups main window to an injected mediator. Initialize routes the close and confirm
 * buttons to the mediator and subscribes it to the global cups-event timer tick. Dispose removes
 * both listeners and the subscription after the base dispose, so their lifetime matches the
 * Initialize and Dispose pair.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Mediator;
using Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Models;
using UnityEngine;
using Zenject;

namespace UI.Window.Cups_Event.Cups_MainWindow
{
    public class CupsMainWindow : BaseWindow
    {
        [SerializeField]
        private CupsMainWindowViewModel m_viewModel;

        private ICupsMainWindowMediator m_mediator;

        [Inject]
        public void Construct(ICupsMainWindowMediator cupsMainWindowMediator)
        {
            m_mediator = cupsMainWindowMediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        #region BaseWindow

        public override void Initialize()
        {
            base.Initialize();
            InitButtons();
            InitializeEvents();
        }

        /// <summary>
        /// The base dispose runs first; the listeners and timer subscription are then removed with
        /// the same method-group delegates that were added.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
            DisposeEvents();
        }

        #endregion

        #region Buttons
        
        private void InitButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnConfirmButtonClick);
        }
        
        private void DisposeButtons()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.ConfirmButton.onClick.RemoveListener(m_mediator.OnConfirmButtonClick);
        }

        #endregion

        #region Events

        private void InitializeEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCupsEventTimeTickEvent += m_mediator.TimerTick;
        }

        private void DisposeEvents()
        {
            // When the container instance is null, there is no event holder left to unsubscribe
            // from, and reading it would throw, so the method returns early.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCupsEventTimeTickEvent -= m_mediator.TimerTick;
        }

        #endregion
    }
}
