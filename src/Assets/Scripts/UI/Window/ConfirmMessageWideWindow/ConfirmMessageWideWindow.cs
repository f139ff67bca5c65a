/*
 * Connects a wide confirmation window to an injected mediator. The injected Construct links the
 * serialized view model back to the window and passes it to the mediator. Initialize sends confirm
 * and cancel clicks to the mediator, and Show calls the base display before the mediator's show
 * step.
 */
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Mediator;
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.ConfirmMessageWideWindow
{
    public class ConfirmMessageWideWindow : BaseWindow
    {
        #region Serialize Fields view model
        [SerializeField]
        private ConfirmMessageWideWindowViewModel m_viewModel;
        #endregion

        #region Fields
        private IConfirmMessageWideWindowMediator m_mediator;
        #endregion

        #region Constructor

        [Inject]
        public void Construct(IConfirmMessageWideWindowMediator confirmMessageWideWindowMediator)
        {
            m_mediator = confirmMessageWideWindowMediator;
            // Assigned before SetModel, so the mediator gets a model that already references this
            // window.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        #endregion

        #region Window Override Methods

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.ExecutShow();
        }
        #endregion

        #region Button Initialize Methods

        private void InitializeButtons()
        {
            m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnOkButtonClick);
            m_viewModel.CancelButton.onClick.AddListener(m_mediator.OnCancelButtonClick);
        }
        #endregion
    }
}
