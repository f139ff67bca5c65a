/*
 * Drives the finished state of the cups event finalize popup. Execute fills the body and timer
 * labels with localized finished texts, hides the decorations and shows the confirm button.
 * Confirm and close behave the same way: both request the cups leaderboard window, passing on the
 * stored closed callback, and then close this popup.
 */
using Assets.Scripts.System.Tools;
using I2.Loc;
using UI.Window.Cups_Event.CupsEventFinalize.RuntimeData;
using UI.Window.Cups_Event.CupsEventFinalize.ViewModel;
using Assets.Scripts.System.Application;
using Assets.Scripts.Core.GameEvents;

namespace UI.Window.Cups_Event.CupsEventFinalize.Controllers
{
    public sealed class CupsPopupEndController : CupsPopupController
    {
        private const string LOCALIZED_BODY_KEY = "common/calculation_cups_finished_body_text";
        private const string FINISHED_TIMER_TEXT = "common/finished_label_text";

        private readonly ICupsEventFinalizeViewModel m_viewModel;
        private readonly EventHolder m_eventHolder;
        private readonly GameEventsHub m_gameEventsHub;
        private readonly CupsEventFinalizedRuntimeData m_cupsEventFinalizedRuntimeData;

        public CupsPopupEndController(ICupsEventFinalizeViewModel viewModel, EventHolder eventHolder,
            GameEventsHub gameEventsHub,
            CupsEventFinalizedRuntimeData cupsEventFinalizedRuntimeData)
        {
            m_viewModel = viewModel;
            m_eventHolder = eventHolder;
            m_gameEventsHub = gameEventsHub;
            m_cupsEventFinalizedRuntimeData = cupsEventFinalizedRuntimeData;
        }

        public override void Execute()
        {
            base.Execute();
            m_viewModel.BodyText.text = LocalizationManager.GetTranslation(LOCALIZED_BODY_KEY);
            m_viewModel.TimerText.text = LocalizationManager.GetTranslation(FINISHED_TIMER_TEXT);
            // Decorations are turned off here, while the score count state turns them on.
            m_viewModel.DecorationsObject.SetActive(false);
            m_viewModel.ConfirmButton.gameObject.SetActive(true);
        }

        public override void OnConfirmButtonClick()
        {
            base.OnConfirmButtonClick();
            // The leaderboard is requested before this window closes, and the runtime data's
            // callback is handed to it rather than invoked here.
            m_eventHolder.OnShowCupsLeaderboardWindow(false, m_cupsEventFinalizedRuntimeData.OnWindowClosedAction);
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();
            m_eventHolder.OnShowCupsLeaderboardWindow(false, m_cupsEventFinalizedRuntimeData.OnWindowClosedAction);
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
