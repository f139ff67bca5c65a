/*
 * Mediator contract with a single install button click handler.
 */
namespace Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.Mediator
{
    public interface IAutoUpdateWarningMediator : IMediator
    {
        void OnInstallButtonClick();
    }
}
