/*
 * Declares the royal club big shop mediator: setup, update and disposal, plus handlers for the
 * core loop and close buttons, a free offer, five numbered offers of 3, 15, 30, 50 and 100, and a
 * subscription offer.
 */
namespace Assets.Scripts.UI.Window.RoyalClubBigShop.Mediator
{
    public interface IRoyalClubBigShopMediator : IMediator
    {
        void InitializeWindow();
        void UpdateWindow();
        void OnCoreLoopButtonClick();
        void OnCloseButtonClick();
        void OnFreeOfferButtonClick();
        void On3CrowOfferButtonClick();
        void On15CrowOfferButtonClick();
        void On30CrowOfferButtonClick();
        void On50CrowOfferButtonClick();
        void On100CrowOfferButtonClick();
        void OnSubscriptionOfferButtonClick();
        void DisposeWindow();
    }
}
