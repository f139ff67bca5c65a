/*
 * Mediator for the sync-new-data window. It stores the model it is given and, on show, runs the
 * inherited window-content initializer before the tip-content one. Closing asks the event holder
 * to close the window that the model points to.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Madiators;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Models;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Mediators
{
    public class FacebookSyncWindowMediator : FacebookSyncMainWindowMediator, IFacebookSyncWindowMediator
    {
        private IFacebookSyncMainWindowViewModel m_viewModel;

        public void SetModel(IViewModel viewModel)
        {
            // as yields null for any other model type, and CloseCurrentWindow would then fail
            // reading ThisWindow.
            m_viewModel = viewModel as IFacebookSyncMainWindowViewModel;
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
