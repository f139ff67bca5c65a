/*
 * Declares the Steam royal club purchase mediator's Initialize, tap-to-continue handler and
 * Dispose.
 */
namespace Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.Mediator
{
    public interface IRoyalClubPurchaseSteamMediator : IMediator
    {
        void Initialize();
        void OnTapToContinueClick();
        void Dispose();
    }
}
