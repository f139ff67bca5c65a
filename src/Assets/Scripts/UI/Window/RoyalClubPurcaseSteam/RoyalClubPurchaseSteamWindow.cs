/*
 * Purchase confirmation window that wires itself to its mediator. Construct stores the mediator,
 * gives the view model this window, and then passes the view model on. Initialize runs the base
 * setup and the mediator's setup, then listens on the tap button. Dispose reverses these steps.
 */
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.Mediator;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.ViewModel;
using Zenject;

namespace Assets.Scripts.UI.Window.RoyalClubPurcaseSteam
{
    public sealed class RoyalClubPurchaseSteamWindow : BaseWindow
    {
        [UnityEngine.SerializeField]
        private RoyalClubPurchaseSteamViewModel m_viewModel;

        private IRoyalClubPurchaseSteamMediator m_mediator;

        [Inject]
        private void Construct(IRoyalClubPurchaseSteamMediator mediator)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            
            m_mediator.Initialize();
            
            m_viewModel.TapToButton.onClick.AddListener(m_mediator.OnTapToContinueClick);
        }

        public override void Dispose()
        {
            base.Dispose();
            
            m_mediator.Dispose();
            
            // Removes the same method on the same mediator that Initialize added, so the two calls
            // cancel out.
            m_viewModel.TapToButton.onClick.RemoveListener(m_mediator.OnTapToContinueClick);
        }
    }
}
