/*
 * Declares the boost purchase mediator's set up, display and close steps.
 */
namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Mediator
{

	public interface IPurchaseBoostMediator : IMediator
	{
		void SetUpWindow();
		void DisplayWindow();
		void CloseWindow();
	}
}
