/*
 * Handles the discard popup's two buttons: each handler runs the matching callback from the shared
 * runtime data, if one is set, and then closes the popup through the event holder. SetModel must
 * be called first, because both handlers read the window from the view model.
 */
using Scripts.System.Tools.StarterPack.UI.DiscardPopup.RuntimeData;
using Scripts.System.Tools.StarterPack.UI.DiscardPopup.ViewModel;

namespace Scripts.System.Tools.StarterPack.UI.DiscardPopup.Mediator
{
    using Assets.Scripts.System.Tools;
    using Assets.Scripts.UI.Window;

    public sealed class DiscardStarterPackMediator : IDiscardStarterPackMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly IDiscardStarterPackRuntimeData m_runtimeData;

        private IDiscardStarterPackViewModel m_viewModel;

        public DiscardStarterPackMediator(EventHolder eventHolder, IDiscardStarterPackRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            // A view model of any other type leaves the field null.
            m_viewModel = viewModel as IDiscardStarterPackViewModel;
        }

        public void OnTakeOfferButtonClick()
        {
            m_runtimeData.OnWatchAdAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void OnDiscardOfferButtonClick()
        {
            m_runtimeData.OnDiscardAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
