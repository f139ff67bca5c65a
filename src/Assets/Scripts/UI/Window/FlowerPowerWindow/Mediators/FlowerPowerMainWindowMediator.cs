/*
 * Mediator for the main flower event window. ExecutShow starts a countdown on the timer text from
 * the active Flowers timed event. Close and confirm behave the same: after closing, they open the
 * help window while the help flag is missing from game state, passing on the data model's
 * OnWindowClosed. Otherwise they run that callback directly. The help button closes this window
 * and reopens it once the help window closes.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.FlowerPowerWindow.Models;
using System;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Mediators
{
    public class FlowerPowerMainWindowMediator : IFlowerPowerMainWindowMediator
    {
        private IFlowerPowerMainWindowViewModel m_viewModel;
        private FlowerPowerMainWindowDataModel m_dataModel;

        public FlowerPowerMainWindowMediator(FlowerPowerMainWindowDataModel dataModel)
        {
            m_dataModel = dataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IFlowerPowerMainWindowViewModel;
        }

        public void ExecutShow()
        {
            InitTimer();
        }

        #region Events

        public void OnCloseButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);

            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            // The help window receives OnWindowClosed, so the final callback runs after help
            // closes rather than here.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_FLOWERS))
            {
                ApplicationContainer.Instance.EventHolder.OnShowFlowerHelpWindow(m_dataModel.OnWindowClosed);
            }
            else
            {
                m_dataModel.OnWindowClosed?.Invoke();
            }
        }

        public void OnConfirmButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);

            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_FLOWERS))
            {
                ApplicationContainer.Instance.EventHolder.OnShowFlowerHelpWindow(m_dataModel.OnWindowClosed);
            }
            else
            {
                m_dataModel.OnWindowClosed?.Invoke();
            }
        }

        public void OnHelpButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);

            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, false, true);
            // The callback reopens this window with the same OnWindowClosed, so the original
            // continuation survives the detour through help.
            ApplicationContainer.Instance.EventHolder.OnShowFlowerHelpWindow(() => ApplicationContainer.Instance.EventHolder.OnShowFlowerPowerMainWindow(m_dataModel.OnWindowClosed));
        }
        #endregion

        private void InitTimer()
        {
            GameEventsHub gameEventHub = ApplicationContainer.Instance.GameEventsHub;
            // With no hub or no active Flowers event, the method returns and leaves the timer text
            // as it is.
            if (gameEventHub == null)
                return;

            var gameEvent = gameEventHub.FindActiveTimedEvent(GameEventType.Flowers);
            if (gameEvent == null)
                return;

            // A TimerView is attached through AddComponentOnce and started from the event's
            // SecondsLeft in interval format.
            var timerView = m_viewModel.TimerText.gameObject.AddComponentOnce<TimerView>();
            timerView.Init(gameEvent.SecondsLeft, TimerView.Format.Interval, Int32.MaxValue);
        }
    }
}
