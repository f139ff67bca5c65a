/*
 * Handles the cups event entry window: it writes the countdown text on each tick and reacts to the
 * close and confirm buttons. SetModel must be called before either button handler or TimerTick,
 * since all three read the view model. Confirming while logged in to PlayFab joins the active cups
 * event, saves it, closes this window and opens the leaderboard, handing on the closed callback
 * from the runtime data. Closing invokes that callback directly.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Models;
using Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.RuntimeData;
using System;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Mediator
{
    public class CupsMainWindowMediator : ICupsMainWindowMediator
    {
        private const string FINISHED_LOCALIZATION_KEY = "common/finished_label_text";

        private readonly ICupsMainWindowRuntimeData m_runtimeData;

        private ICupsMainWindowViewModel m_viewModel;

        public CupsMainWindowMediator(ICupsMainWindowRuntimeData runtimeData)
        {
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for a model of any other type.
            m_viewModel = viewModel as ICupsMainWindowViewModel;
        }

        public void OnCloseButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(Singleton<ApplicationContainer>.Instance.GlobalConst.BUTTON_CLICK);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUpdateCupsEventMapView();
            // The callback runs last, after the close and the map refresh are raised; the
            // null-conditional call skips a missing callback.
            m_runtimeData.OnWindowClosedAction?.Invoke();
        }

        public void OnConfirmButtonClick()
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.PlayFabService.IsPlayfabLoggedInReal)
            {
                ConfirmEntryWindowWatch();
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(Singleton<ApplicationContainer>.Instance.GlobalConst.BUTTON_CLICK);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
                // The closed callback is forwarded rather than invoked here, which leaves its
                // timing to the leaderboard window.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowCupsLeaderboardWindow(true, m_runtimeData.OnWindowClosedAction);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnUpdateCupsEventMapView();
            }
            else
            {
                // Without a real PlayFab login, nothing is joined or saved and this window stays
                // open.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowNoConnectionWindowEvent(null, null);
            }
        }

        public void TimerTick(TimeSpan span)
        {
            // A zero or negative span shows the localized finished label instead of a countdown.
            if (span.TotalSeconds > 0)
            {
                m_viewModel.TimerText.text = Fmt.FmtInterval((float)span.TotalSeconds, false, true);
            }
            else
            {
                m_viewModel.TimerText.text = I2.Loc.LocalizationManager.GetTranslation(FINISHED_LOCALIZATION_KEY);
            }
        }

        private void ConfirmEntryWindowWatch()
        {
            var cupEvent = Singleton<ApplicationContainer>.Instance.GameEventsHub.FindActivePermanentEvent(Core.GameEvents.GameEventType.Cups);
            // With no active permanent cups event, the join and save are skipped, but the caller
            // still closes this window and opens the leaderboard.
            if (cupEvent == null)
            {
                return;
            }

            cupEvent.JoinToEvent();
            cupEvent.Progress.IsEntryWindowWatched = true;
            Singleton<ApplicationContainer>.Instance.GameEventsHub.SaveEvents();
        }
    }
}
