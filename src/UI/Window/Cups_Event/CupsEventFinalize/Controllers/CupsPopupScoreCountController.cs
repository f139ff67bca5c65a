/*
 * Drives the score counting state of the cups finalize popup. Initialize subscribes to the event
 * holder's score count timer ticks and Dispose unsubscribes, so each Initialize needs a matching
 * Dispose. Execute sets up the view and asks the active cups event to start counting. Each tick
 * then updates the timer label, and near the end the popup closes itself through the same path as
 * the close button.
 */
using System;
using Assets.Scripts.System.Tools;
using I2.Loc;
using UI.Window.Cups_Event.CupsEventFinalize.RuntimeData;
using UI.Window.Cups_Event.CupsEventFinalize.ViewModel;
using Assets.Scripts.Core.GameEvents;

namespace UI.Window.Cups_Event.CupsEventFinalize.Controllers
{
    public sealed class CupsPopupScoreCountController : CupsPopupController
    {
        private const string END_TIME_TEXT = "--:--";
        private const string LOCALIZED_BODY_KEY = "common/calcucating_cups_score_body_text";
        private const string FINISHED_TIMER_TEXT = "00:00";

        private readonly ICupsEventFinalizeViewModel m_viewModel;
        private readonly EventHolder m_eventHolder;
        private readonly GameEventsHub m_gameEventsHub;
        private readonly CupsEventFinalizedRuntimeData m_cupsEventFinalizedRuntimeData;

        private bool m_timerEndCalled = false;

        public CupsPopupScoreCountController(ICupsEventFinalizeViewModel viewModel, EventHolder eventHolder,
            GameEventsHub gameEventsHub,
            CupsEventFinalizedRuntimeData cupsEventFinalizedRuntimeData)
        {
            m_viewModel = viewModel;
            m_eventHolder = eventHolder;
            m_gameEventsHub = gameEventsHub;
            m_cupsEventFinalizedRuntimeData = cupsEventFinalizedRuntimeData;
        }

        public override void Initialize()
        {
            base.Initialize();
            m_eventHolder.OnCupsScoreCountTimeTickEvent += OnTimerTick;
        }

        public override void Execute()
        {
            base.Execute();
            m_viewModel.BodyText.text = LocalizationManager.GetTranslation(LOCALIZED_BODY_KEY);
            m_viewModel.DecorationsObject.SetActive(true);
            m_viewModel.ConfirmButton.gameObject.SetActive(false);
            // If no active cups event is found, the cast yields null and counting is not started.
            var cupsEvent = m_gameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
            cupsEvent?.StartScoreCount();
        }

        public override void Dispose()
        {
            base.Dispose();
            m_eventHolder.OnCupsScoreCountTimeTickEvent -= OnTimerTick;
        }

        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();
            // Unlike the end state, closing here invokes the stored callback directly instead of
            // opening the leaderboard.
            m_cupsEventFinalizedRuntimeData.OnWindowClosedAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        private void OnTimerTick(TimeSpan span)
        {
            // The end fires once remaining time is 2 seconds or less, and the flag stops later
            // ticks from closing again; ticks at 3, 2 and 1 trigger only on 2.
            if (span.TotalSeconds <= 2 && !m_timerEndCalled)
            {
                OnTimerEnd();
            }

            if (span.TotalSeconds > 0)
            {
                m_viewModel.TimerText.text = Fmt.FmtInterval((float)span.TotalSeconds);
            }
            else
            {
                // Zero or negative remaining time shows the dashed placeholder.
                m_viewModel.TimerText.text = END_TIME_TEXT;
            }
        }

        private void OnTimerEnd()
        {
            m_timerEndCalled = true;
            m_viewModel.TimerText.text = FINISHED_TIMER_TEXT;
            OnCloseButtonClick();
        }
    }
}
