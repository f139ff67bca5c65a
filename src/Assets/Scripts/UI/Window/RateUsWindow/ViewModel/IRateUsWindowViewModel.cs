/*
 * Exposes the rate-us window's close and rate buttons.
 */
namespace Assets.Scripts.UI.Window.RateUsWindow.ViewModel
{
    using UnityEngine.UI;

    public interface IRateUsWindowViewModel : IViewModel
    {
        Button CloseButton { get; }
        Button RateButton { get; }
    }
}
