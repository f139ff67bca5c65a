/*
 * Connects the new-data sync dialog's view model to an injected mediator. Construct hands the
 * model over, Initialize binds the two buttons, and Show runs the base show before the mediator's
 * own show step.
 */
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Models;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Mediators;
using UnityEngine;
using Zenject;


namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow
{
    public class FacebookSyncWindow : FacebookSyncMainWindow
    {
        
        
        [SerializeField]
        private FacebookSyncWindowViewModel m_viewModel;
        
        private IFacebookSyncWindowMediator m_mediator;

        [Inject]
        public void Construct(IFacebookSyncWindowMediator facebookSyncWindowMediator)
        {
            m_mediator = facebookSyncWindowMediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            // Runs after base.Show, so the mediator acts on a window that the base class has
            // already shown.
            m_mediator.ExecutShow();
        }

        private void InitializeButtons()
        {
            m_viewModel.LoadDataButton.onClick.AddListener(m_mediator.OnLoadDataButtonClicked);
            // The keep button gets two listeners, and UnityEvent calls them in the order they were
            // added. The mediator therefore handles the keep choice before the window closes.
            m_viewModel.KeepCurrentDataButton.onClick.AddListener(m_mediator.OnKeepDataButtonClicked);
            m_viewModel.KeepCurrentDataButton.onClick.AddListener(m_mediator.CloseCurrentWindow);
        }
    }
}
