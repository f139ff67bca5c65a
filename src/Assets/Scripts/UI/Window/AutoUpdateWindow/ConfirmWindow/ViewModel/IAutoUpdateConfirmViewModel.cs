/*
 * Exposes the claim reward button and the current reward value text.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.ViewModel
{
    public interface IAutoUpdateConfirmViewModel : IViewModel
    {
        Button ClaimRewardButton { get; }
        TextMeshProUGUI CurrentRewardValueText { get; }
    }
}
