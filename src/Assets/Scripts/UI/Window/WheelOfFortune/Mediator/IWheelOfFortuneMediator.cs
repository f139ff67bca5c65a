/*
 * Wheel window mediator. ShowSpinningAnimation takes a sector index, and callers that omit source
 * pass the literal "-".
 */
namespace Assets.Scripts.UI.Window.WheelOfFortune.Mediator
{
    public interface IWheelOfFortuneMediator : IMediator
    {
        void DisplayWindow();
        void CloseWindowAction();
        void OnCloseButtonClick();
        void ShowSpinningAnimation(int sectorIndex, string source = "-");
        void OnCrystalButtonClick();
    }
}
