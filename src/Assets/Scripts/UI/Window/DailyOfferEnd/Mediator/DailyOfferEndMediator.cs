/*
 * Mediator for the daily offer end window. When Gotcha is clicked, it raises the close event for
 * the view model's window and then runs the optional close callback stored in the injected runtime
 * data.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.DailyOfferEnd.RuntimeData;
using Assets.Scripts.UI.Window.DailyOfferEnd.ViewModel;

namespace Assets.Scripts.UI.Window.DailyOfferEnd.Mediator
{
    public sealed class DailyOfferEndMediator : IDailyOfferEndMediator
    {
        #region Private Variables

        private readonly EventHolder m_eventHolder;

        private readonly IDailyOfferEndRuntimeData m_runtimeData;

        private IDailyOfferEndViewModel m_viewModel;

        #endregion Private Variables

        #region Public Methods

        public DailyOfferEndMediator(EventHolder eventHolder, IDailyOfferEndRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for a model of another type, and the click handler would
            // then throw.
            m_viewModel = viewModel as IDailyOfferEndViewModel;
        }

        #endregion Public Methods

        public void OnGotchaButtonClick()
        {
            // The close event is raised before the callback, so the callback runs after the close
            // has been requested. The ?. operator skips the callback when none has been set.
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            m_runtimeData.OnCloseAction?.Invoke();
        }
    }
}
