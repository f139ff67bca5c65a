/*
 * Mediator contract with a single click handler for the Gotcha button.
 */
namespace Assets.Scripts.UI.Window.DailyOfferEnd.Mediator
{
    public interface IDailyOfferEndMediator : IMediator
    {
        void OnGotchaButtonClick();
    }
}
