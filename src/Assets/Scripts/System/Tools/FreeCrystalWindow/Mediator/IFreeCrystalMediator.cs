/*
 * Mediates the free crystal window: takes a view model, configures the window and handles claim,
 * close and window close.
 */
using Assets.Scripts.UI.Window;

namespace Assets.Scripts.System.Tools.FreeCrystalWindow.Mediator
{
    public interface IFreeCrystalMediator
    {
        void SetModel(IViewModel viewModel);
        
        void ConfigureWindow();

        void OnClaimButtonClick();
        
        void OnCloseButtonClick();

        void WindowClose();
    }
}
