/*
 * Declares the pre-level boost mediator's setup and update steps and the handlers for its two
 * buttons.
 */
namespace Assets.Scripts.UI.Window.PreLevelBoostAquire.Mediator
{
    public interface IPreLevelBoostAcquireMediator : IMediator
    {
        void Initialize();
        void OnWatchAdButtonClick();
        void OnGetRewardButtonClick();
        void UpdateWindow();
    }
}
