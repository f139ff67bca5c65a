/*
 * Mediator contract: fill in window content, then set up or dispose its buttons.
 */
namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.Mediator
{
    public interface IAddressableProblemsMediator : IMediator
    {
        void SetUpWindowContent();
        void InitializeButtons();
        void DisposeButtons();
    }
}
