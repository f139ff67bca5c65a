/*
 * Handles the core loop window's close button by asking the shared event holder to close the
 * window that the view model points back to.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.RoyalClubCoreloop.ViewModel;

namespace Assets.Scripts.UI.Window.RoyalClubCoreloop.Mediator
{
    public class RoyalClubCoreLoopMediator : IRoyalClubCoreLoopMediator
    {
        private readonly EventHolder m_eventHolder;
        private IRoyalClubCoreLoopViewModel m_viewModel;

        public RoyalClubCoreLoopMediator(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as-cast yields null for a view model of any other type, and OnCloseButtonClick
            // would then throw.
            m_viewModel = viewModel as IRoyalClubCoreLoopViewModel;
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
    }
}
