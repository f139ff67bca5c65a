/*
 * Routes the cups finalize window's lifecycle and button clicks to one popup controller, chosen
 * from the runtime data's window type. SetModel must be called before Initialize, since the model
 * is passed into the controller's constructor. Initialize also sends placement analytics, then
 * builds and initializes the controller. Execute, Dispose and the button handlers simply forward
 * to that controller.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using Assets.Scripts.Core.GameEvents;
using UI.Window.Cups_Event.CupsEventFinalize.Controllers;
using UI.Window.Cups_Event.CupsEventFinalize.Data;
using UI.Window.Cups_Event.CupsEventFinalize.RuntimeData;
using UI.Window.Cups_Event.CupsEventFinalize.ViewModel;

namespace UI.Window.Cups_Event.CupsEventFinalize.Mediator
{
    public sealed class CupsEventFinalizeMediator : ICupsEventFinalizeMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly CupsEventFinalizedRuntimeData m_cupsEventFinalizedRuntimeData;
        private readonly GameEventsHub m_gameEventsHub;

        private ICupsEventFinalizeViewModel m_viewModel;
        private ICupsPopupController m_currentController;

        public CupsEventFinalizeMediator(EventHolder eventHolder,
            CupsEventFinalizedRuntimeData cupsEventFinalizedRuntimeData,
            GameEventsHub gameEventsHub)
        {
            m_eventHolder = eventHolder;
            m_cupsEventFinalizedRuntimeData = cupsEventFinalizedRuntimeData;
            m_gameEventsHub = gameEventsHub;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast leaves the model null if the view model is of another type.
            m_viewModel = viewModel as ICupsEventFinalizeViewModel;
        }

        public void Initialize()
        {
            SendCupEndAnalytics();
            SetUpCurrentController();
            m_currentController.Initialize();
        }

        public void Execute()
        {
            m_currentController.Execute();
        }

        public void Dispose()
        {
            m_currentController.Dispose();
        }

        private void SetUpCurrentController()
        {
            // Only these two window types assign a controller, and every forwarding method assumes
            // one was assigned.
            switch (m_cupsEventFinalizedRuntimeData.WindowType)
            {
                case CupsEventFinalizeType.EventEnd:
                    m_currentController = new CupsPopupEndController(m_viewModel, m_eventHolder,
                        m_gameEventsHub,
                        m_cupsEventFinalizedRuntimeData);
                    break;
                case CupsEventFinalizeType.EventScoreCount:
                    m_currentController = new CupsPopupScoreCountController(m_viewModel, m_eventHolder, m_gameEventsHub,
                        m_cupsEventFinalizedRuntimeData);
                    break;
            }
        }

        public void OnConfirmButtonClick()
        {
            m_currentController.OnConfirmButtonClick();
        }

        public void OnCloseButtonClick()
        {
            m_currentController.OnCloseButtonClick();
        }

        private void SendCupEndAnalytics()
        {
            // Place is the 1-based index of the first entry marked as the player, or -1 if there
            // is none; a player at index 2 gets place 3 and is tracked as top three.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.PlayFabService.Cup_GetScoreTable(data =>
            {
                int place = -1;
                for (var index = 0; index < data.Count; index++)
                {
                    if (data[index].IsMe)
                    {
                        place = index + 1;
                        break;
                    }
                }

                // This uses the available-event lookup, not the active one used by the score count
                // controller; if no event is found, the id passed to tracking is null.
                var cupsEvent = m_gameEventsHub.FindAvailablePermanentEvent(GameEventType.Cups) as GameEventCups;
                // Only places 1 to 3 are tracked: first place goes to one event, places 2 and 3 to
                // another, and any other place sends nothing.
                if (place == 1)
                {
                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.TrackCupsFirstPlaceAdjust(cupsEvent
                        ?.Config.IdEvent.ToString());
                }
                else if (place == 2 || place == 3)
                {
                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.TrackCupsTopThreeAdjust(cupsEvent
                        ?.Config.IdEvent.ToString());
                }
            });
        }
    }
}
