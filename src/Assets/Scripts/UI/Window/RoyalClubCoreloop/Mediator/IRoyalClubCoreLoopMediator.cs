/*
 * Declares only the close button handler for the royal club core loop window.
 */
namespace Assets.Scripts.UI.Window.RoyalClubCoreloop.Mediator
{
    public interface IRoyalClubCoreLoopMediator : IMediator
    {
        void OnCloseButtonClick();
    }
}
