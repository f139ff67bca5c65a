/*
 * Rate-us window view that connects its close and rate buttons to a mediator. Zenject calls
 * Construct with the concrete mediator type, so the container must be able to resolve that class.
 * Construct sets the view model's window reference and hands the model to the mediator before
 * Initialize adds the button listeners. Dispose removes the same two listeners.
 */
using Assets.Scripts.UI.Window.RateUsWindow.Mediator;
using Assets.Scripts.UI.Window.RateUsWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.RateUsWindow
{
    internal class RateUsWindow : BaseWindow
    {
        [SerializeField] 
        private RateUsWindowViewModel m_viewModel;
        
        private IRateUsWindowMediator m_mediator;

        [Inject]
        public void Construct(RateUsWindowMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }
        
        public override void Initialize()
        {
            base.Initialize();

            InitializeButtons();
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeButtons();
        }

        #region Initialize/Dispose

        /// <summary>
        /// Each listener added here has a matching RemoveListener in DisposeButtons; adding one
        /// means adding its removal there too.
        /// </summary>
        private void InitializeButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.RateButton.onClick.AddListener(m_mediator.OnRateButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.RateButton.onClick.RemoveListener(m_mediator.OnRateButtonClick);
        }

        #endregion
    }
}
