/*
 * Binds the cups leaderboard window to an injected mediator. Initialize runs the mediator's setup
 * first, then binds the play, help and close buttons. It also subscribes the mediator to the
 * global cups-event timer tick and initializes the reward collect element. Close reverses each of
 * these after the base close and the mediator's close step, so a window that is opened again does
 * not pile up listeners or subscriptions.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Models;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Mediator;
using UnityEngine;
using Zenject;


namespace UI.Window.Cups_Event.Cups_LeaderboardWindow
{
    public class CupsLeaderboardWindow : BaseWindow
    {
        [SerializeField]
        private CupsLeaderboardWindowViewModel m_viewModel;

        private ICupsLeaderboardWindowMediator m_mediator;

        [Inject]
        public void Construct(ICupsLeaderboardWindowMediator cupsLeaderboardWindowMediator)
        {
            m_mediator = cupsLeaderboardWindowMediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        #region BaseWindow

        public override void Initialize()
        {
            base.Initialize();
            // Runs before the buttons and timer are hooked up, so the mediator is set up before
            // any click or tick can reach it.
            m_mediator.ExecutInitialize();
            InitializeButtons();
            InitializeEvents();

            // Set up last, after the mediator and listeners are ready; Close disposes it again.
            m_viewModel.RewardCollectElement.Initialize();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.ExecutClose();
            
            // Cleanup happens in Close rather than Dispose, so Initialize and Close form a pair.
            // Each open subscribes once and each close removes it.
            DisposeButtons();
            DisposeEvents();
            
            m_viewModel.RewardCollectElement.Dispose();
        }

        #endregion

        #region Buttons
        
        private void InitializeButtons()
        {
            m_viewModel.PlayButton.onClick.AddListener(m_mediator.OnPlayButtonClicked);
            m_viewModel.HelpButton.onClick.AddListener(m_mediator.OnHelpButtonClick);
            m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.PlayButton.onClick.RemoveListener(m_mediator.OnPlayButtonClicked);
            m_viewModel.HelpButton.onClick.RemoveListener(m_mediator.OnHelpButtonClick);
            m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
        
        #endregion

        #region Events

        private void InitializeEvents()
        {
            // The handler is a delegate to the mediator's TimerTick; DisposeEvents removes an
            // equal delegate, built from the same target and method.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCupsEventTimeTickEvent += m_mediator.TimerTick;
        }

        private void DisposeEvents()
        {
            // If the container instance is already null, the unsubscribe is skipped, because
            // reading EventHolder from it would throw.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCupsEventTimeTickEvent -= m_mediator.TimerTick;
        }

        #endregion
    }
}
