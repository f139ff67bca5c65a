/*
 * Window shown after a royal club purchase. Construct links it to the mediator. Initialize runs
 * the base setup, binds the tap button, then lets the mediator set the animation, sound and reward
 * layout. Dispose runs the base cleanup, unbinds the button and stops the animation through the
 * mediator.
 */
using Assets.Scripts.UI.Window.RoyalClubPurchased.Mediator;
using Assets.Scripts.UI.Window.RoyalClubPurchased.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.RoyalClubPurchased
{
    public class RoyalClubPurchasedWindow : BaseWindow
    {
        [SerializeField] private RoyalClubPurchasedViewModel m_viewModel;
        private IRoyalClubPurchasedMediator m_mediator;

        [Inject]
        public void Construct(IRoyalClubPurchasedMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }
        
        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            m_mediator.InitializeWindow();
        }
        
        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
            m_mediator.DisposeWindow();
        }
        
        /// <summary>
        /// Must stay paired with DisposeButtons, using the same method on the same mediator.
        /// </summary>
        private void InitializeButtons()
        {
            m_viewModel.TapToButton.onClick.AddListener(m_mediator.OnTapToContinueClick);
        }
        
        private void DisposeButtons()
        {
            m_viewModel.TapToButton.onClick.RemoveListener(m_mediator.OnTapToContinueClick);
        }
    }
}
