/*
 * Links an avatar-choice window to its injected mediator. On injection, the serialized view model
 * gets a back-reference to the window and is handed to the mediator. Initialize then routes
 * confirm clicks to the mediator, and Close removes that route. Show runs the base display before
 * the mediator's show step.
 */
using Assets.Scripts.UI.Window.ChooseAvatarWindow.Mediators;
using Assets.Scripts.UI.Window.ChooseAvatarWindow.Models;
using Zenject;
using UnityEngine;

namespace Assets.Scripts.UI.Window.ChooseAvatarWindow
{
    public class ChooseAvatarWindow : BaseWindow
    {
        #region Serialize Fields view model
        [SerializeField]
        private ChooseAvatarWindowViewModel m_viewModel;
        #endregion

        #region Fields
        private IChooseAvatarWindowMediator m_mediator;
        #endregion

        #region Constructor
        [Inject]
        private void Construct(
            IChooseAvatarWindowMediator chooseAvatarWindowMediator)
        {
            m_mediator = chooseAvatarWindowMediator;
            // Set before SetModel, so the mediator receives a model that already points back to
            // this window.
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

        public override void Close()
        {
            base.Close();
            DisposeButtons();
        }
        #endregion

        #region Button Initialize Methods

        private void InitializeButtons()
        {
            m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnOkButtonClick);
        }

        private void DisposeButtons()
        {
            // A delegate built from the same mediator method matches the one added in
            // InitializeButtons, so the confirm listener is removed when the window closes.
            m_viewModel.ConfirmButton.onClick.RemoveListener(m_mediator.OnOkButtonClick);
        }
        #endregion
    }
}
