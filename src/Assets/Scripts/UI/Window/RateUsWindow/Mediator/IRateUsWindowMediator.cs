/*
 * Declares the rate-us window's two button handlers, close and rate.
 */
namespace Assets.Scripts.UI.Window.RateUsWindow.Mediator
{
    public interface IRateUsWindowMediator : IMediator
    {
        void OnCloseButtonClick();
        void OnRateButtonClick();
    }
}
