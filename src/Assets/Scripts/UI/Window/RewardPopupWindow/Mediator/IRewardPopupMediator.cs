/*
 * Declares the reward popup mediator: window setup, inventory and energy refreshes, a free crystal
 * timer tick that takes a TimeSpan, three button handlers and closing.
 */
namespace Assets.Scripts.UI.Window.RewardPopupWindow.Mediator
{
    using global::System;

    public interface IRewardPopupMediator : IMediator
    {
        void ConfigureWindow();
        void UpdateInventory();
        void UpdateEnergyCount();

        void FreeCrystalTimeTick(TimeSpan span);

        void OnCloseButtonClick();
        void OnEnergyButtonClick();
        void OnCrystalButtonClick();

        void WindowClose();
    }
}
