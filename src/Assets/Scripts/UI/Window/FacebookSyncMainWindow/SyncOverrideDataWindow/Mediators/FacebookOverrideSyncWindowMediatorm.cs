/*
 * Mediator for the override-sync window, with the same flow as the sync-new-data mediator.
 * SetModel stores the model, and ExecutShow runs the inherited window-content initializer and then
 * the tip-content one. CloseCurrentWindow closes the model's window through the event holder.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Madiators;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow.Models;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow.Mediators
{
    public class FacebookOverrideSyncWindowMediatorm : FacebookSyncMainWindowMediator, IFacebookOverrideSyncWindowMediator
    {
        private IFacebookOverrideSyncWindowViewModel m_viewModel;

        public void SetModel(IViewModel viewModel)
        {
            // This is null if the model does not implement IFacebookOverrideSyncWindowViewModel.
            m_viewModel = viewModel as IFacebookOverrideSyncWindowViewModel;
        }

        public void ExecutShow()
        {
            InitializeWindowContentData();
            InitializeTipContentData();
        }

        public void CloseCurrentWindow()
        {
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
