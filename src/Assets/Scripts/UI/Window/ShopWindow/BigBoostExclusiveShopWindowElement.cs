/*
 * Displays and sells one of two crystal-priced bundles, chosen by the ShopWindowElementType given
 * to Initialize. Initialize caches shared services from ApplicationContainer and then fills the
 * icons, counts, name, price and discount text for that type. A click debits crystals at the same
 * configured price that is shown. On success it adds the bundle's boosts and energy bottles to the
 * player, registers and displays a shop reward, and runs the caller's callback. On failure it
 * opens the shop's crystal tab, and in both cases it raises the inventory counter event.
 */
using Assets.Scripts.System.Application;
using System;
using System.Collections.Generic;
using TMPro;
using UI.Tools.SpecialEventDecorator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public class BigBoostExclusiveShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        [SerializeField] private Image m_mainImage;
        [SerializeField] private GameObject m_saleBadge;
        [SerializeField] private TextMeshProUGUI m_nameText;
        [SerializeField] private TextMeshProUGUI m_priceText;
        [SerializeField] private TextMeshProUGUI m_discountText;
        /// <summary>
        /// Paired by index with m_bundleItemCount, so slot i's icon and number describe the same
        /// item; BoostBundle fills slots 0 to 5 and AlchemistPack fills 0 to 7, so both lists need
        /// at least eight entries for AlchemistPack or indexing throws.
        /// </summary>
        [SerializeField] private List<Image> m_bundleItemIcon;
        [SerializeField] private List<TextMeshProUGUI> m_bundleItemCount;
        [SerializeField] private CanvasGroup m_canvasGroup;

        [Header("Decoration")]
        [SerializeField] private SpecialEventDecorationHandler m_decorationHandler;

        /// <summary>
        /// Set only by Initialize, and it drives display, price and granting alike; a type matched
        /// by none of the switches shows nothing, prices at 0 and grants nothing.
        /// </summary>
        private ShopWindowElementType m_type;

        private Assets.Scripts.System.DataBase.DataBaseHolder m_dataBaseHolder;
        private Assets.Scripts.System.Application.GlobalConst m_globalConst;
        private UIController m_uiController;
        private Action m_onBuyItem;

        /// <summary>
        /// Explicit interface implementation that hands interface callers this component's own
        /// GameObject.
        /// </summary>
        GameObject IShopWindowElement.gameObject => base.gameObject;

        /// <summary>
        /// Reads the ApplicationContainer singleton, so that container must already be populated
        /// when Initialize runs.
        /// </summary>
        public void Construct()
        {
            m_dataBaseHolder = ApplicationContainer.Instance.DataBaseHolder;
            m_globalConst = ApplicationContainer.Instance.GlobalConst;
            m_uiController = ApplicationContainer.Instance.UIController;
        }

        /// <summary>
        /// Construct has to come first because SetUpBundle reads m_uiController and m_globalConst.
        /// </summary>
        public void Initialize(ShopWindowElementType type, Action onBuyItem)
        {
            Construct();

            m_type = type;
            m_onBuyItem = onBuyItem;

            SetUpBundle();
        }

        /// <summary>
        /// Each call attempts its own debit and purchase; nothing here stops a second purchase of
        /// the same bundle.
        /// </summary>
        public void OnButtonClick()
        {
            PurchaseBundle();
        }

        private void SetUpBundle()
        {
            switch (m_type)
            {
                case ShopWindowElementType.BoostBundle:
                    // BoostBundle slot order is hint, time freeze, wildcard, line hint, magnet,
                    // add time, and the count lines below follow the same order.
                    m_bundleItemIcon[0].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_HINT_NAME);
                    m_bundleItemIcon[1].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_TIMEFREEZE_NAME);
                    m_bundleItemIcon[2].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_WILDCARD_NAME);
                    m_bundleItemIcon[3].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_LINEHINT_NAME);
                    m_bundleItemIcon[4].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_MAGNET_NAME);
                    m_bundleItemIcon[5].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_ADD_TIME_NAME);

                    m_bundleItemCount[0].text = m_globalConst.BOOSTBUNDLE_CONTENT_HINT_COUNT.ToString();
                    m_bundleItemCount[1].text = m_globalConst.BOOSTBUNDLE_CONTENT_TIMEFREEZE_COUNT.ToString();
                    m_bundleItemCount[2].text = m_globalConst.BOOSTBUNDLE_CONTENT_WILDCARD_COUNT.ToString();
                    m_bundleItemCount[3].text = m_globalConst.BOOSTBUNDLE_CONTENT_LINEHINT_COUNT.ToString();
                    m_bundleItemCount[4].text = m_globalConst.BOOSTBUNDLE_CONTENT_MAGNET_COUNT.ToString();
                    m_bundleItemCount[5].text = m_globalConst.BOOSTBUNDLE_CONTENT_ADD_TIME_COUNT.ToString();

                    // The large pack image comes from a different atlas than the item icons.
                    m_mainImage.sprite = m_uiController.ShopPackIconsSpriteAtlas.GetSprite(m_globalConst.ICON_BOOST_BUNDLE_2_NAME);
                    // Uses the same constant that GetPackCrystalPrice charges, so the shown price
                    // and the debited amount match.
                    m_priceText.text = m_globalConst.BOOSTBUNDLE_PRICE.ToString();
                    // The localization key is "common/" plus the enum name, e.g.
                    // "common/BoostBundle".
                    m_nameText.text = I2.Loc.LocalizationManager.GetTranslation("common/" + ShopWindowElementType.BoostBundle);
                    // BoostBundle's discount label is fixed text, while AlchemistPack's is built
                    // from configuration.
                    m_discountText.text = "-50%";

                    // Each bundle type passes its own decoration index: 1 here and 0 for
                    // AlchemistPack.
                    EnableSpecialDecorationIfNeeded(1);
                    break;

                case ShopWindowElementType.AlchemistPack:
                    // Slots 0 and 2 hold energy bottles from the energy atlas, and the remaining
                    // slots hold boosters from the booster atlas.
                    m_bundleItemIcon[0].sprite = m_uiController.EnergyIconsSpriteAtlas.GetSprite(m_globalConst.ICON_ENERGYPACK_3_NAME);
                    m_bundleItemIcon[1].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_LINEHINT_NAME);
                    m_bundleItemIcon[2].sprite = m_uiController.EnergyIconsSpriteAtlas.GetSprite(m_globalConst.ICON_ENERGYPACK_4_NAME);
                    m_bundleItemIcon[3].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_ADD_TIME_NAME);
                    m_bundleItemIcon[4].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_HINT_NAME);
                    m_bundleItemIcon[5].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_MAGNET_NAME);
                    m_bundleItemIcon[6].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_TIMEFREEZE_NAME);
                    m_bundleItemIcon[7].sprite = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst.ICON_WILDCARD_NAME);

                    m_bundleItemCount[0].text = m_globalConst.ALCHEMIST_PACK_ENERGY_3_COUNT.ToString();
                    m_bundleItemCount[1].text = m_globalConst.ALCHEMIST_PACK_LINEHINT_COUNT.ToString();
                    m_bundleItemCount[2].text = m_globalConst.ALCHEMIST_PACK_ENERGY_4_COUNT.ToString();
                    m_bundleItemCount[3].text = m_globalConst.ALCHEMIST_PACK_ADDTIME_COUNT.ToString();
                    m_bundleItemCount[4].text = m_globalConst.ALCHEMIST_PACK_HINT_COUNT.ToString();
                    m_bundleItemCount[5].text = m_globalConst.ALCHEMIST_PACK_MAGNET_COUNT.ToString();
                    m_bundleItemCount[6].text = m_globalConst.ALCHEMIST_PACK_TIMEFREEZE_COUNT.ToString();
                    m_bundleItemCount[7].text = m_globalConst.ALCHEMIST_PACK_WILDCARD_COUNT.ToString();

                    m_mainImage.sprite = m_uiController.ShopPackIconsSpriteAtlas.GetSprite(m_globalConst.ICON_ALCHEMIST_PACK_NAME);
                    m_priceText.text = m_globalConst.ALCHEMIST_PACK_CRYSTAL_PRICE.ToString();
                    m_nameText.text = I2.Loc.LocalizationManager.GetTranslation("common/" + ShopWindowElementType.AlchemistPack);
                    // For example, an ALCHEMIST_PACK_DISCOUNT of 30 produces "-30%".
                    m_discountText.text = string.Format("-{0}%", m_globalConst.ALCHEMIST_PACK_DISCOUNT);

                    EnableSpecialDecorationIfNeeded(0);
                    break;
            }
        }

        private void EnableSpecialDecorationIfNeeded(int index)
        {
            m_decorationHandler.CheckForEventActiveByIndex(index);
        }

        /// <summary>
        /// The debit call's boolean result alone decides between granting the bundle and sending
        /// the player to buy crystals.
        /// </summary>
        private void PurchaseBundle()
        {
            int crystalPrice = GetPackCrystalPrice();

            if (m_dataBaseHolder.Profiles.DebitCrystal(crystalPrice))
                ConfirmPackPurchase();
            else
                ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab);

            // Raised after either branch, so listeners refresh whether or not the purchase went
            // through.
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        /// <summary>
        /// Items reach the profile before the reward is registered and displayed, and the caller's
        /// callback runs last.
        /// </summary>
        private void ConfirmPackPurchase()
        {
            SetProductsToProfile();

            SendAnalyticsEvent();

            ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
            ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, null);

            m_onBuyItem?.Invoke();
        }

        /// <summary>
        /// Each boost is a read-add-write on the profile count; e.g. holding 3 hints with a bundle
        /// hint count of 5 stores 8.
        /// </summary>
        private void SetProductsToProfile()
        {
            switch (m_type)
            {
                case ShopWindowElementType.BoostBundle:
                    m_dataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.Hint, m_dataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint) + m_globalConst.BOOSTBUNDLE_CONTENT_HINT_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.FreezeTime, m_dataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime) + m_globalConst.BOOSTBUNDLE_CONTENT_TIMEFREEZE_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.LineHint, m_dataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.LineHint) + m_globalConst.BOOSTBUNDLE_CONTENT_LINEHINT_COUNT);
                    // Wildcard, add time and magnet are stored under NonConsumableLevelBoostType,
                    // while hint, freeze time and line hint use ConsumableLevelBoostType.
                    m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.TrippleWildcard, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.TrippleWildcard) + m_globalConst.BOOSTBUNDLE_CONTENT_WILDCARD_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.AddTime, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime) + m_globalConst.BOOSTBUNDLE_CONTENT_ADD_TIME_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.Magnet, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.Magnet) + m_globalConst.BOOSTBUNDLE_CONTENT_MAGNET_COUNT);
                    break;
                case ShopWindowElementType.AlchemistPack:
                    // Energy bottles go through EnergyService rather than profile boost counts:
                    // the ENERGY_3 count becomes Energy60 bottles and the ENERGY_4 count becomes
                    // Energy100 bottles.
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy60, m_globalConst.ALCHEMIST_PACK_ENERGY_3_COUNT);
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy100, m_globalConst.ALCHEMIST_PACK_ENERGY_4_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.Hint, m_dataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint) + m_globalConst.ALCHEMIST_PACK_HINT_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.LineHint, m_dataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.LineHint) + m_globalConst.ALCHEMIST_PACK_LINEHINT_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.FreezeTime, m_dataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime) + m_globalConst.ALCHEMIST_PACK_TIMEFREEZE_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.AddTime, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime) + m_globalConst.ALCHEMIST_PACK_ADDTIME_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.Magnet, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.Magnet) + m_globalConst.ALCHEMIST_PACK_MAGNET_COUNT);
                    m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.TrippleWildcard, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.TrippleWildcard) + m_globalConst.ALCHEMIST_PACK_WILDCARD_COUNT);
                    break;
            }
        }

        private void SendAnalyticsEvent()
        {
        }

        /// <summary>
        /// Mirrors the price each SetUpBundle case displays; any other type costs 0.
        /// </summary>
        private int GetPackCrystalPrice()
        {
            switch (m_type)
            {
                case ShopWindowElementType.BoostBundle:
                    return m_globalConst.BOOSTBUNDLE_PRICE;
                case ShopWindowElementType.AlchemistPack:
                    return m_globalConst.ALCHEMIST_PACK_CRYSTAL_PRICE;
            }

            return 0;
        }

        /// <summary>
        /// Returns the serialized canvas group as assigned in the inspector.
        /// </summary>
        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        public void InitializeDecorIndex(int index)
        {
            
        }
    }
}
