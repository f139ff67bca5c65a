/*
 * Connects the cups event coreloop window to its injected mediator. Injection links the serialized
 * view model to the window and hands it to the mediator, and Initialize sends close-button clicks
 * to the mediator.
 */
using Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Mediator;
using Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow
{
    public class CupsCoreloopWindow : BaseWindow
    {
        #region Serialize Fields View Model
        [SerializeField]
        private CupsCoreloopWindowViewModel m_viewModel;
        #endregion

        #region Fields
        private ICupsCoreloopWindowMediator m_mediator;
        #endregion

        #region Constructor
        [Inject]
        public void Construct(ICupsCoreloopWindowMediator coreloopWindowMediator)
        {
            // Both assignments come before SetModel, so the mediator receives a model already
            // linked to this window.
            m_viewModel.ThisWindow = this;
            m_mediator = coreloopWindowMediator;
            m_mediator.SetModel(m_viewModel);
        }
        #endregion

        #region BaseWindow Override Methods
        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }
        #endregion

        #region Button Initialize Methods
        private void InitializeButtons()
        {
            m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }
        #endregion
    }
}
