/*
 * Wheel controller contract. Initialize receives the concrete WheelOfFortuneController from the
 * System layer, and the remaining members show, refresh button state and close.
 */
using Assets.Scripts.System.WheelOfFortune;

namespace Assets.Scripts.UI.Window.WheelOfFortune.Controllers
{
    public interface IWheelOfFortuneController
    {
        void Initialize(WheelOfFortuneController wheelOfFortuneController);
        void Show();
        void UpdateButtonState();
        void Close();
    }
}
