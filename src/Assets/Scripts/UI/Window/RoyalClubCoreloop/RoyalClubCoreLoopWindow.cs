/*
 * Core loop window that binds its close button to the mediator and pulses a tap prompt while it is
 * open. Construct links the view model and mediator. Initialize adds the listener and starts the
 * pulse. Dispose removes both.
 */
using Assets.Scripts.UI.Window.RoyalClubCoreloop.Mediator;
using Assets.Scripts.UI.Window.RoyalClubCoreloop.ViewModel;
using Zenject;

namespace Assets.Scripts.UI.Window.RoyalClubCoreloop
{
    public sealed class RoyalClubCoreLoopWindow : BaseWindow
    {
        [UnityEngine.SerializeField]
        private RoyalClubCoreLoopViewModel m_viewModel;

        private IRoyalClubCoreLoopMediator m_mediator;


        [Inject]
        private void Construct(IRoyalClubCoreLoopMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.TapToAnimator.PlayScalePulseAnimation();
        }
        
        public override void Dispose()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            // Stops the routine that PlayScalePulseAnimation started in Initialize, so the pulse
            // does not keep running after the window is disposed.
            m_viewModel.TapToAnimator.EndCurrentRoutine();
        }
    }
}
