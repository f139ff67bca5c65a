/*
 * Declares the royal club purchased window's setup, disposal and tap-to-continue handler.
 */
namespace Assets.Scripts.UI.Window.RoyalClubPurchased.Mediator
{
    public interface IRoyalClubPurchasedMediator : IMediator
    {
        void InitializeWindow();
        void DisposeWindow();
        void OnTapToContinueClick();
    }
}
