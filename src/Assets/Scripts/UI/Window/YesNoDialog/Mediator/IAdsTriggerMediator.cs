/*
 * Ads trigger mediator: message text setup and the ad, shop and close button handlers.
 */
namespace Assets.Scripts.UI.Window.YesNoDialog.Mediator
{
    public interface IAdsTriggerMediator : IMediator
    {
        void SetUpMessageText();
        void OnADSButtonClick();
        void OnShopButtonClick();
        void OnCloseButtonClick();
    }
}
