/*
 * Mediator for the goodie bags main window. Close and confirm behave the same: each closes the
 * window, then either opens the help window, while the help-shown flag is absent, passing along
 * the data model's close callback, or runs that callback directly. The help button closes this
 * window and reopens it after help is dismissed, carrying the original callback through. On show
 * it attaches a countdown to the timer text when a Bags timed event is active.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Models;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Mediator
{
    public class GoodieBagsMainWindowMediator : IGoodieBagsMainWindowMediator
    {
        private IGoodieBagsMainWindowViewModel m_vieModel;
        private GoodieBagsMainWindowDataModel m_dataModel;

        public GoodieBagsMainWindowMediator(GoodieBagsMainWindowDataModel goodieBagsMainWindowDataModel)
        {
            m_dataModel = goodieBagsMainWindowDataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_vieModel = viewModel as IGoodieBagsMainWindowViewModel;
        }

        public void ExecutShow()
        {
            InitTimer();
        }

        public void OnCloseButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_vieModel.ThisWindow);
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_GOODIE_BAGS_HELP))
            {
                // The callback is forwarded rather than invoked, so it waits until the help window
                // closes; since the help mediator sets the flag when shown, this detour happens
                // once.
                ApplicationContainer.Instance.EventHolder.OnShowGoodieHelpWindow(m_dataModel.OnWindowClosed);
                return;
            }
            m_dataModel.OnWindowClosed?.Invoke();
        }

        public void OnConfirmButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_vieModel.ThisWindow);
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_GOODIE_BAGS_HELP))
            {
                ApplicationContainer.Instance.EventHolder.OnShowGoodieHelpWindow(m_dataModel.OnWindowClosed);
                return;
            }
            m_dataModel.OnWindowClosed?.Invoke();
        }

        public void OnHelpButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_vieModel.ThisWindow,false);
            // Closing help reopens the main window with the same callback, so the caller's
            // callback stays pending across the whole detour.
            ApplicationContainer.Instance.EventHolder.OnShowGoodieHelpWindow(() =>
            {
                ApplicationContainer.Instance.EventHolder.OnShowGoodieBagsMainWindow(m_dataModel.OnWindowClosed);
            });
        }

        private void InitTimer()
        {
            var gameEvents = ApplicationContainer.Instance.GameEventsHub;
            // A missing hub or no active Bags event returns early and leaves the timer text as it
            // is.
            if (gameEvents == null)
            {
                return;
            }

            var timedEvent = gameEvents.FindActiveTimedEvent(GameEventType.Bags);
            if (timedEvent == null)
            {
                return;
            }

            var timerView = m_vieModel.TimerText.gameObject.AddComponentOnce<TimerView>();
            // Seeds the countdown with the event's remaining seconds at the moment the window is
            // shown.
            timerView.Init(timedEvent.SecondsLeft, TimerView.Format.Interval);
        }
    }
}
