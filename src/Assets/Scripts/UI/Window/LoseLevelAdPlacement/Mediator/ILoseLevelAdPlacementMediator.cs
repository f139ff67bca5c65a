/*
 * Mediator contract for the lose-level ad placement window: set up and update its view, react to
 * closing, and handle continue and watch-ad clicks.
 */
namespace Assets.Scripts.UI.Window.LoseLevelAdPlacement.Mediator
{
    public interface ILoseLevelAdPlacementMediator : IMediator
    {
        void SetUpWindowView();
        void UpdateWindowView();
        void OnWindowClosed();
        void OnContinueButtonClick();
        void OnWatchAdButtonClick();
    }
}
