/*
 * Mediator contract: handle the claim click and display the reward.
 */
namespace Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.Mediator
{
    public interface IAutoUpdateConfirmMediator : IMediator
    {
        void OnClaimButtonClick();
        void DisplayRewardValue();
    }
}
