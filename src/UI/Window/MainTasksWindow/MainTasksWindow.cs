/*
 * Connects the main tasks window to its mediator. Zenject calls Construct to hand over the
 * mediator and the shared event holder. Initialize then subscribes mediator handlers to event
 * holder events, wires four buttons to mediator click handlers, and asks the mediator to set up
 * the window. Show and Close run the base behaviour before notifying the mediator. Dispose removes
 * exactly the subscriptions and listeners that Initialize added.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.MainTasksWindow.Mediator;
using Assets.Scripts.UI.Window.MainTasksWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace UI.Window.MainTasksWindow
{
    public class MainTasksWindow : BaseWindow
    {
        [SerializeField] private MainTasksViewModel m_viewModel;

        private IMainTasksMediator m_mediator;
        private EventHolder m_eventHolder;

        [Inject]
        public void Construct(IMainTasksMediator mediator, EventHolder eventHolder)
        {
            // ThisWindow is set before the view model goes to the mediator, so it is already
            // filled whenever the mediator reads it.
            m_viewModel.ThisWindow = this;

            m_mediator = mediator;
            m_eventHolder = eventHolder;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Construct must have run first, since both helpers and SetUpWindow dereference
            // m_mediator.
            InitEvents();
            InitButtons();
            m_mediator.SetUpWindow();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindow();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.CloseWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeEvents();
            DisposeButtons();
        }

        private void InitEvents()
        {
            m_eventHolder.OnReloadMainTasksWindow += m_mediator.CloseAllTabs;
            // This close event and the close button in InitButtons both end in the same mediator
            // handler.
            m_eventHolder.OnCloseMainTasksWindowEvent += m_mediator.OnCloseButtonClick;
            m_eventHolder.OnSetMainTaskButtonsActivityEvent += m_mediator.SetButtonsActivity;
            m_eventHolder.OnAchievementsProgressUpdatedEvent += m_mediator.SetNotificationImages;
            m_eventHolder.OnCloseMainTasksWindowAnimatedEvent += m_mediator.CloseWindowWithAnimation;
        }

        private void InitButtons()
        {
            m_viewModel.TasksButtonThreeTabs.onClick.AddListener(m_mediator.OnTasksButtonClick);
            m_viewModel.LeaderboardButtonThreeTabs.onClick.AddListener(m_mediator.OnLeaderboardButtonClick);
            m_viewModel.StarsButton.onClick.AddListener(m_mediator.OnStarsCounterClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeEvents()
        {
            // Skips unsubscription when no event holder was injected, so this step does not throw
            // in that case.
            if (m_eventHolder == null)
                return;
            // Removing a method-group delegate only matches the same mediator instance and method
            // that InitEvents added; m_mediator is assigned once, so each removal pairs with its
            // subscription.
            m_eventHolder.OnReloadMainTasksWindow -= m_mediator.CloseAllTabs;
            m_eventHolder.OnCloseMainTasksWindowEvent -= m_mediator.OnCloseButtonClick;
            m_eventHolder.OnSetMainTaskButtonsActivityEvent -= m_mediator.SetButtonsActivity;
            m_eventHolder.OnAchievementsProgressUpdatedEvent -= m_mediator.SetNotificationImages;
            m_eventHolder.OnCloseMainTasksWindowAnimatedEvent -= m_mediator.CloseWindowWithAnimation;
        }

        private void DisposeButtons()
        {
            m_viewModel.TasksButtonThreeTabs.onClick.RemoveListener(m_mediator.OnTasksButtonClick);
            m_viewModel.LeaderboardButtonThreeTabs.onClick.RemoveListener(m_mediator.OnLeaderboardButtonClick);
            m_viewModel.StarsButton.onClick.RemoveListener(m_mediator.OnStarsCounterClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
