/*
 * Binds the item-reward window's view model to an injected mediator and passes each lifecycle step
 * on to it. Construct gives the mediator the model. Initialize binds the tap-to-close button and
 * then has the mediator set the window up. Show and Close call the base class first and then the
 * mediator. Dispose removes the listener that Initialize added.
 */
using Assets.Scripts.UI.Window.GetItemWindow.Mediator;
using Assets.Scripts.UI.Window.GetItemWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.GetItemWindow
{
    public class GetItemWindow : BaseWindow
    {
        [SerializeField]
        private GetItemViewModel m_viewModel;

        private IGetItemMediator m_mediator;
        
        [Inject]
        public void Construct(IGetItemMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        #region BaseWindow

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            
            // Called after the button is bound, so the mediator's setup runs on a window whose
            // click handling is already in place.
            m_mediator.SetUpWindow();
        }
        
        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindow();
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
            m_viewModel.TtcButton.onClick.AddListener(m_mediator.TTCButtonClick);
        }

        /// <summary>
        /// RemoveListener gets a fresh delegate from the same method group; it still matches the
        /// one added because both have the same target and method.
        /// </summary>
        private void DisposeButtons()
        {
            m_viewModel.TtcButton.onClick.RemoveListener(m_mediator.TTCButtonClick);
        }

        #endregion
    }
}
