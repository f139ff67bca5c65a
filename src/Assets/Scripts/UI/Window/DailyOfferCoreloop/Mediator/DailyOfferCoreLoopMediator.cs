/*
 * Mediator for the core loop window. It stores the view model given by SetModel and, on tap to
 * continue, raises the shared close event for the window that model points back at.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.DailyOfferCoreloop.ViewModel;

namespace Assets.Scripts.UI.Window.DailyOfferCoreloop.Mediator
{
    public sealed class DailyOfferCoreLoopMediator : IDailyOfferCoreLoopMediator
    {
        #region Private Variables

        private readonly EventHolder m_eventHolder;

        private IDailyOfferCoreLoopViewModel m_viewModel;

        #endregion Private Variables

        #region Public Methods

        public DailyOfferCoreLoopMediator(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for a model of another type; the click handler would then
            // throw when it reads ThisWindow.
            m_viewModel = viewModel as IDailyOfferCoreLoopViewModel;
        }

        #endregion Public Methods

        public void OnTapToContinueClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
