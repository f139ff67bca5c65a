/*
 * A Zenject-bound window that hands all of its content and button logic to an injected
 * ILocationCompleteMediator.
 */
using Assets.Scripts.UI.Window.LocationCompleteWindow.Mediator;
using Assets.Scripts.UI.Window.LocationCompleteWindow.ViewModel;
using Zenject;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LocationCompleteWindow
{
    internal class LocationCompleteWindow : BaseWindow
    {
        [SerializeField] private LocationCompleteViewModel m_viewModel;
        
        private ILocationCompleteMediator m_mediator;
        
        /// <summary>
        /// Zenject calls this before Initialize. The view model gets a back-reference to this
        /// window so the mediator can close it, and the mediator receives the view model.
        /// </summary>
        [Inject]
        public void Construct(ILocationCompleteMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }
        
        public override void Initialize()
        {
            base.Initialize();
            InitializeButton();
        }
        
        /// <summary>
        /// The base Show runs first, then the mediator fills the sprite and texts.
        /// </summary>
        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButton();
        }
        
        private void InitializeButton()
        {
            m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }
        
        /// <summary>
        /// Removes the same delegate added in InitializeButton, so the close button stops calling
        /// the mediator after Dispose.
        /// </summary>
        private void DisposeButton()
        {
            m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
