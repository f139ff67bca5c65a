/*
 * Connects the override-sync dialog's view model to an injected mediator. Construct hands the
 * model over, Initialize binds the load and cancel buttons, and Show runs the base show before the
 * mediator's own show step.
 */
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow.Mediators;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow.Models;
using UnityEngine;
using Zenject;


namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow
{
    public class FacebookOverrideSyncWindow : FacebookSyncMainWindow
    {
        [SerializeField]
        private FacebookOverrideSyncWindowViewModel m_viewModel;

        private IFacebookOverrideSyncWindowMediator m_mediator;

        /// <summary>
        /// Uses m_mediator when it binds the buttons, so it needs the injected Construct to have
        /// run before it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        #region Injection

        [Inject]
        public void Construct(IFacebookOverrideSyncWindowMediator facebookOverrideSyncWindowMediator)
        {
            m_mediator = facebookOverrideSyncWindowMediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }
        
        #endregion
        
        public override void Show()
        {
            base.Show();
            m_mediator.ExecutShow();
        }
        
        #region WindowButtons
        
        private void InitializeButtons()
        {
            m_viewModel.LoadDataButton.onClick.AddListener(m_mediator.OnLoadDataButtonClicked);
            // Cancel has two listeners, called in the order added. The mediator handles the cancel
            // first, then the window is closed.
            m_viewModel.CancelButton.onClick.AddListener(m_mediator.OnCancelButtonClicked);
            m_viewModel.CancelButton.onClick.AddListener(m_mediator.CloseCurrentWindow);
        }
        #endregion
    }
}
