/*
 * Exposes the shop window's scene references to its mediator: prefabs for large and small offer
 * elements, the scroll and layout containers they go into, tab and close buttons, crystal and
 * energy counter visuals, seasonal sprites, and the first-purchase ribbon and timer objects. Every
 * member declared here is get-only, so a consumer can read these references but cannot replace
 * them through this interface.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.EnergyCountHandler;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow.ViewModel
{
    public interface IShopViewModel : IViewModel
    {
        WOFShopWindowElement BigWofPrefab { get; }
        BigBoostExclusiveShopWindowElement BigBoostExclusivePrefab { get; }
        /// <summary>
        /// AlchemistPackPrefab reuses BigBoostExclusivePrefab's element type, and the Halloween and
        /// NewYear prefabs reuse BigCrystalExclusivePrefab's, so these differ by prefab rather than
        /// by component type.
        /// </summary>
        BigBoostExclusiveShopWindowElement AlchemistPackPrefab { get; }
        BigCrystalExclusiveShopWindowElement BigCrystalExclusivePrefab { get; }
        /// <summary>
        /// The X3 prefabs use the FirstPurchase element types, which are separate from the plain
        /// crystal types of BigCrystalExclusivePrefab and SmallSrystalOfferPrefab.
        /// </summary>
        BigCrystalExclusiveShopWindowElementFirstPurchase X3BigCrystalExclusivePrefab { get; }
        FreeShopWindowElement BigFreeEnergyPrefab { get; }
        FreeShopWindowElement BigFreeCrystalPrefab { get; }
        UnlimitEnergyShopWindowElement BigUnlimEnergyPrefab { get; }
        BigCrystalExclusiveShopWindowElement HalloweenOfferPrefab { get; }
        BigCrystalExclusiveShopWindowElement NewYearOfferPrefab { get; }
      
        SmallCrystalShopWindowElement SmallSrystalOfferPrefab { get; }
        SmallCrystalShopWindowElementFirstPurchase X3SmallSrystalOfferPrefab { get; }

        SmallBoostShopWindowElement SmallBoostOfferPrefab { get; }
        SmallEnergyShopWindowElement SmallEnergyOfferPrefab { get; }
        /// <summary>
        /// Both show-more prefabs share the ShowMoreShopWindowElement type.
        /// </summary>
        ShowMoreShopWindowElement SmallShowMorePrefab { get; }
        ShowMoreShopWindowElement SmallBoosterShowMorePrefab { get; }
        Image PanelBlock { get; }
        List<ShopTabModel> ShopTabModels { get; }
        
        RectTransform Scroll { get; }
        ContentSizeFitter ShopContentFitter { get; }
        Transform ShopVerticalLayout { get; }
        Button ButtonExit { get; }
        Button ButtonCrystalTab { get; }
        Button ButtonEnergyTab { get; }
        Button ToggleEnergyViewButton { get; }
        Button CloseButton { get; }
        RectTransform ElementsParent { get; }
        TextMeshProUGUI CrystalCount { get; }
        TextMeshProUGUI EnergyCount { get; }
        RectTransform EnergyFillRect { get; }
        RectTransform EnergyBarMask { get; }
        Image EnergyFillImage { get; }
        Image InfinityEnergySign { get; }
        Button ButtonCollapsTab { get; }
        float Amplitude { get; }
        float Period { get; }
        Sprite HalloweenBack { get; }
        Sprite NewYearTil { get; }
        /// <summary>
        /// There are three parallel button lists, one per tab, in addition to the single
        /// ButtonCrystalTab and ButtonEnergyTab references above.
        /// </summary>
        List<Button> EnergyTabButtonList { get; }
        List<Button> CrystalTabButtonList { get; }
        List<Button> BoostersTabButtonList { get; }
        EnergyUpdateCountHandler EnergyUpdateCountHandler { get; }


        GameObject FirstPurchaseOfferRibbon { get; }
        GameObject FirstPurchaseOfferTimerPlate { get; }
        TextMeshProUGUI FirstPurchaseOfferRibbonText { get; }
        TextMeshProUGUI FirstPurchaseOfferTimerText { get; }
        Image FirstPurchaseOfferRibbonImage { get; }
        Button FirstPurchaseOfferButton { get; }
    }
}
