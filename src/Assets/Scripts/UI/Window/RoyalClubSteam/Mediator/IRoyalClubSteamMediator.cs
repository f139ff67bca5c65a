/*
 * Declares the royal club Steam window's Initialize plus its close and purchase handlers.
 */
namespace Assets.Scripts.UI.Window.RoyalClubSteam.Mediator
{
    public interface IRoyalClubSteamMediator : IMediator
    {
        void Initialize();

        void OnCloseButtonClick();
        void OnPurchaseButtonClick();
    }
}
