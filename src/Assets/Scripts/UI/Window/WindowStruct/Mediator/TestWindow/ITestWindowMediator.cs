/*
 * Test window mediator contract: handlers for the close and OK buttons.
 */
namespace Assets.Scripts.UI.Window.WindowStruct.Mediator.TestWindow
{
    public interface ITestWindowMediator : IMediator
    {
        void OnCloseButtonClick();
        void OnOkButtonClick();
    }
}
