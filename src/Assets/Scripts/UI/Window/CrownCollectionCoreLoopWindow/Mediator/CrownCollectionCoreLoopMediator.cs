/*
 * Handles the crown collection window's only action: the close button asks the injected
 * EventHolder to close the window stored in the view model. SetModel must run first, and a view
 * model of any other type leaves the field null because of the as-cast.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.ViewModel;

namespace Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.Mediator
{
    public class CrownCollectionCoreLoopMediator : ICrownCollectionCoreLoopMediator
    {
        private readonly EventHolder m_eventHolder;

        private CrownCollectionCoreLoopViewModel m_viewModel;

        public CrownCollectionCoreLoopMediator(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as CrownCollectionCoreLoopViewModel;
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
