/*
 * Exposes the safe help window's main body and multiplier texts and a tap-to-continue button.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model
{
    using TMPro;
    using UnityEngine.UI;

    public interface ISafeHelpWindowViewModel : IViewModel
    {
        TextMeshProUGUI MainBodyText { get; }
        TextMeshProUGUI MultiplierText { get; }
        Button TapToContinueButton { get; }
    }
}
