/*
 * Hosts a window with a single install button whose logic lives in an injected mediator. Construct
 * passes the serialized view model, with its owning window set, to the mediator. Initialize adds
 * the install click listener and Close removes it, so the listener is attached only between those
 * two calls.
 */
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.Mediator;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow
{
    public class AutoUpdateWarningWindow : BaseWindow
    {
        [SerializeField] private AutoUpdateWarningViewModel m_viewModel;
        private IAutoUpdateWarningMediator m_mediator;

        [Inject]
        public void Construct(IAutoUpdateWarningMediator mediator)
        {
            m_mediator = mediator;
            
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Close()
        {
            base.Close();
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.InstallButton.onClick.AddListener(m_mediator.OnInstallButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.InstallButton.onClick.RemoveListener(m_mediator.OnInstallButtonClick);
        }
    }
}
