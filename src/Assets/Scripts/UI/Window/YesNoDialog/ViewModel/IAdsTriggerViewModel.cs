/*
 * Ads trigger view: a message text and the ad, shop and close buttons.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.YesNoDialog.ViewModel
{
    public interface IAdsTriggerViewModel : IViewModel
    {
        TextMeshProUGUI Message { get; }
        Button ADButton { get; }
        Button ShopButton { get; }
        Button CloseButton { get; }
    }
}
