/*
 * Supplies the boost purchase window's close and crystal shop buttons, a crystal count and help
 * text, and a BoosterLandingElement prefab with a PrefabParent rect.
 */
namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Model
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Scripts.UI.Window.ShopWindow.BoosterElement;

    public interface IPurchaseBoostViewModel : IViewModel
    {
        Button CloseButton { get; }
        Button CrystalShopButton { get; }
        TextMeshProUGUI CrystalCountText { get; }
        TextMeshProUGUI BoosterHelpText { get; }
        BoosterLandingElement ElementPrefab { get; }
        RectTransform PrefabParent { get; }
    }
}
