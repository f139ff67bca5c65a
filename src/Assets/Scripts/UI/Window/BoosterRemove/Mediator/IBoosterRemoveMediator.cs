/*
 * Mediator contract: set up window content, handle close and confirm clicks.
 */
namespace Assets.Scripts.UI.Window.BoosterRemove.Mediator
{
    public interface IBoosterRemoveMediator : IMediator
    {
        void SetUpWindowContent();
        void OnCloseButtonClick();
        void OnConfirmButtonClick();
    }
}
