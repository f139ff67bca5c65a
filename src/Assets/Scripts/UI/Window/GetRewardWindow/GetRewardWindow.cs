/*
 * Binds the reward window's view model to an injected mediator and passes each lifecycle step on
 * to it. Construct gives the mediator the model. Initialize binds the tap-to-close button and lets
 * the mediator prepare the window. Show and Close run the base class first and then the mediator.
 * Dispose removes the listener that Initialize added.
 */
using Assets.Scripts.UI.Window.GetRewardWindow.Mediator;
using Assets.Scripts.UI.Window.GetRewardWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.GetRewardWindow
{
    public class GetRewardWindow : BaseWindow
    {
        [SerializeField]
        private GetRewardViewModel m_viewModel;

        private IGetRewardMediator m_mediator;
        
        [Inject]
        public void Construct(IGetRewardMediator mediator)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }
        
        #region BaseWindow
        
        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();

            // Runs after the button is bound, so the mediator prepares a window that already
            // handles taps.
            m_mediator.InitializeWindow();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindowContent();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.CloseWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
        }
        #endregion
        
        #region Buttons

        private void InitializeButtons()
        {
            m_viewModel.TapToCloseButton.onClick.AddListener(m_mediator.TTCButtonClick);
        }

        /// <summary>
        /// Undoes InitializeButtons; the method-group delegate matches the added one by target and
        /// method, so the right listener is removed.
        /// </summary>
        private void DisposeButtons()
        {
            m_viewModel.TapToCloseButton.onClick.RemoveListener(m_mediator.TTCButtonClick);
        }

        #endregion
    }
}
