/*
 * Runs one purchasable crystal-pack tile in the shop. Initialize maps a ShopWindowElementType to a
 * pack count, store price and currency, product id, atlas icon and decoration index, and fills the
 * UI from them. It also subscribes to product-purchase events and registers the tile's no-ads
 * badge with NoAdsService. A click goes through OnButtonClick, which checks the network, PlayFab
 * login and Google sign-in, and only then asks PurchaseService to buy the stored product. The
 * purchase callback runs the stored pack action, which queues and displays the shop reward and
 * calls the owner's onBuyItem, before analytics and the first-purchase update. Initialize must run
 * before any click, because the purchase path reads the product id, type and action that it
 * stores.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.Purchasing;
using I2.Loc;
using Scripts.System.Tools.NoAds.Data;
using System;
using TMPro;
using UI.Tools.SpecialEventDecorator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public class SmallCrystalShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        [SerializeField] private Image m_mainImage;

        /// <summary>
        /// Hidden by SetSales on every Initialize.
        /// </summary>
        [SerializeField] private GameObject m_saleBadge;

        /// <summary>
        /// Shows the pack's crystal count, not a title.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_headerText;

        [SerializeField] private TextMeshProUGUI m_priceText;

        [SerializeField] private TextMeshProUGUI m_currencyText;

        [SerializeField] private CanvasGroup m_canvasGroup;

        [SerializeField] private TextMeshProUGUI m_discountText;

        /// <summary>
        /// Passed to NoAdsService together with the product id on each Initialize.
        /// </summary>
        [SerializeField] private GameObject m_noAdsBadge;

        /// <summary>
        /// Given one of three decoration indices (0, 1, 2) chosen from the pack type, so packs 1
        /// and 4, 2 and 5, and 3 and 6 share an index.
        /// </summary>
        [Header("Decorations")]
        [SerializeField] private SpecialEventDecorationHandler m_decorationHandler;

        /// <summary>
        /// Pack type handed to RewardClaimHandler when a purchase is rewarded; only the six known
        /// pack types assign it.
        /// </summary>
        private ShopWindowElementType m_type;

        /// <summary>
        /// Per-pack action built in Initialize that wraps PurchaseCrystal; the purchase callback
        /// invokes it, not the button.
        /// </summary>
        private Action m_onClick;

        /// <summary>
        /// Owner's callback, run last in PurchaseCrystal after the rewards are displayed.
        /// </summary>
        private Action m_onBuyItem;

        private int m_currentDecorIndex;

        /// <summary>
        /// Product bought by InvokeTransaction and reported to analytics and NoAdsService; it keeps
        /// its previous value if Initialize gets a type that no case matches.
        /// </summary>
        private ProductID m_currentproductId;

        /// <summary>
        /// Protected so the first-purchase subclass can build its bonus label from it; it is 0 for
        /// an unmatched type.
        /// </summary>
        protected int m_currentRewardValue;

        /// <summary>
        /// Hides the sale badge unconditionally; no branch here shows it.
        /// </summary>
        private void SetSales()
        {
            m_saleBadge.SetActive(value: false);
        }

        /// <summary>
        /// Satisfies IShopWindowElement.gameObject with this component's own GameObject.
        /// </summary>
        GameObject IShopWindowElement.gameObject => base.gameObject;

        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        public void InitializeDecorIndex(int index)
        {
            m_currentDecorIndex = index;
        }

        /// <summary>
        /// Count and price are read from GlobalConst and PurchaseService at call time, so calling
        /// Initialize again picks up current values.
        /// </summary>
        public virtual void Initialize(ShopWindowElementType type, Action onBuyItem)
        {
            // These defaults survive when no case matches: no sprite, "free" as both price and
            // currency, count 0 and a null action, so the purchase callback's m_onClick?.Invoke
            // does nothing.
            Sprite sprite = null;
            string text = "free";
            string text2 = "free";
            int num = 0;
            // Each case assigns this before building its delegate, so the closure passes that
            // pack's count to PurchaseCrystal.
            int currentRewardValue;
            Action action = null;
            m_onBuyItem = onBuyItem;
            switch (type)
            {
            case ShopWindowElementType.Small_CrystalPack_1:
                // Gives num (for the header) and currentRewardValue (for the closure) the same
                // count; a constant of 100 shows "100" in the header.
                num = (currentRewardValue = ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_1_COUNT);
                text = ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.CrystalPack_1).ToString();
                text2 = ApplicationContainer.Instance.PurchaseService.GetCurrency(ProductID.CrystalPack_1);
                m_currentproductId = ProductID.CrystalPack_1;
                sprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_1_NAME);
                action = delegate 
                {
                    PurchaseCrystal(currentRewardValue);
                };
                m_type = ShopWindowElementType.Small_CrystalPack_1;
                // Decoration indices across packs 1 to 6 run 0, 1, 2, 0, 1, 2.
                m_decorationHandler.CheckForEventActiveByIndex(0);
                break;
            case ShopWindowElementType.Small_CrystalPack_2:
                num = (currentRewardValue = ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_2_COUNT);
                text = ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.CrystalPack_2).ToString();
                text2 = ApplicationContainer.Instance.PurchaseService.GetCurrency(ProductID.CrystalPack_2);
                m_currentproductId = ProductID.CrystalPack_2;
                sprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_2_NAME);
                action = delegate 
                {
                    PurchaseCrystal(currentRewardValue);
                };
                m_type = ShopWindowElementType.Small_CrystalPack_2;
                m_decorationHandler.CheckForEventActiveByIndex(1);
                break;
            case ShopWindowElementType.Small_CrystalPack_3:
                num = (currentRewardValue = ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_3_COUNT);
                text = ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.CrystalPack_3).ToString();
                text2 = ApplicationContainer.Instance.PurchaseService.GetCurrency(ProductID.CrystalPack_3);
                m_currentproductId = ProductID.CrystalPack_3;
                sprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_3_NAME);
                action = delegate 
                {
                    PurchaseCrystal(currentRewardValue);
                };
                m_type = ShopWindowElementType.Small_CrystalPack_3;
                m_decorationHandler.CheckForEventActiveByIndex(2);
                break;
            case ShopWindowElementType.Small_CrystalPack_4:
                num = (currentRewardValue = ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_4_COUNT);
                text = ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.CrystalPack_4).ToString();
                text2 = ApplicationContainer.Instance.PurchaseService.GetCurrency(ProductID.CrystalPack_4);
                m_currentproductId = ProductID.CrystalPack_4;
                sprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_4_NAME);
                action = delegate 
                {
                    PurchaseCrystal(currentRewardValue);
                };
                m_type = ShopWindowElementType.Small_CrystalPack_4;
                // Pack 4 uses decoration index 0, as pack 1 does.
                m_decorationHandler.CheckForEventActiveByIndex(0);
                break;
            case ShopWindowElementType.Small_CrystalPack_5:
                num = (currentRewardValue = ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_5_COUNT);
                text = ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.CrystalPack_5).ToString();
                text2 = ApplicationContainer.Instance.PurchaseService.GetCurrency(ProductID.CrystalPack_5);
                m_currentproductId = ProductID.CrystalPack_5;
                sprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_5_NAME);
                action = delegate 
                {
                    PurchaseCrystal(currentRewardValue);
                };
                m_type = ShopWindowElementType.Small_CrystalPack_5;
                m_decorationHandler.CheckForEventActiveByIndex(1);
                break;
            case ShopWindowElementType.Small_CrystalPack_6:
                num = (currentRewardValue = ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_6_COUNT);
                text = ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.CrystalPack_6).ToString();
                text2 = ApplicationContainer.Instance.PurchaseService.GetCurrency(ProductID.CrystalPack_6);
                m_currentproductId = ProductID.CrystalPack_6;
                sprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_6_NAME);
                action = delegate 
                {
                    PurchaseCrystal(currentRewardValue);
                };
                m_type = ShopWindowElementType.Small_CrystalPack_6;
                m_decorationHandler.CheckForEventActiveByIndex(2);
                break;
            }
            // Assigned after the switch, so an unmatched type resets the protected reward value to
            // 0.
            m_currentRewardValue = num;
            m_mainImage.sprite = sprite;
            m_headerText.text = num.ToString();
            m_priceText.text = text;
            m_currencyText.text = text2;
            m_onClick = action;
            SetSales();
            // Subscribes OnPurchaseMade so that every product purchase refreshes no-ads state;
            // DisposeEvents removes it on destroy.
            InitEvents();
            // Registers this tile's product id and badge, then calls HandleUpdate on the result at
            // once instead of waiting for a purchase event.
            ApplicationContainer.Instance.NoAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(m_currentproductId, m_noAdsBadge)).HandleUpdate();
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnProductPurchasedEvent += OnPurchaseMade;
        }

        private void DisposeEvents()
        {
            // The null check lets teardown proceed when the container no longer exists, where
            // unsubscribing would dereference null.
            if (!(ApplicationContainer.Instance == null))
            {
                ApplicationContainer.Instance.EventHolder.OnProductPurchasedEvent -= OnPurchaseMade;
            }
        }

        /// <summary>
        /// The pending window opens first and is closed on each failure branch; on the success
        /// branch it stays open into InvokeTransaction.
        /// </summary>
        public void OnButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.ShowPendingWindow();
            ApplicationContainer.Instance.ApplicationController.TestNetwork(delegate
            {
                // Buying needs both internet and a PlayFab login; if either is missing, the
                // no-connection window is shown.
                if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable() && ApplicationContainer.Instance.DataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
                {
                    // Google sign-in is a further requirement; without it the user sees an
                    // account-disconnected dialog with localized header, message and confirm text.
                    if (ApplicationContainer.Instance.DataBaseHolder.SessionData.IsAutorisateInGoogle)
                    {
                        InvokeTransaction();
                    }
                    else
                    {
                        ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                        string translation = LocalizationManager.GetTranslation("common/account_disconnected_header");
                        string translation2 = LocalizationManager.GetTranslation("common/account_disconnected_message");
                        ApplicationContainer.Instance.UIController.ShowMessageDialog(translation2, translation, LocalizationManager.GetTranslation("common/confirm_button"));
                    }
                }
                else
                {
                    ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                    // Passes OnButtonClick as the retry action, so a retry reruns the whole check
                    // chain, starting from the pending window.
                    ApplicationContainer.Instance.EventHolder.ShowNoConnectionWindow(OnButtonClick);
                }
            });
        }

        /// <summary>
        /// All steps after BuyProductID run in its callback: the stored pack action first, then
        /// analytics for the product, then the crystal first-purchase offer is marked purchased.
        /// </summary>
        private void InvokeTransaction()
        {
            ApplicationContainer.Instance.PurchaseService.BuyProductID(m_currentproductId, delegate
            {
                m_onClick?.Invoke();
                ApplicationContainer.Instance.AnaliticsEventHolder.PurchaseBundle(m_currentproductId);
                ApplicationContainer.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Queues the shop reward by pack type and displays it; the caller's onBuyItem runs only
        /// after DisplayRewards.
        /// </summary>
        private void PurchaseCrystal(int count)
        {
            ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
            // Read before InvokeTransaction marks the offer purchased, so the first purchase still
            // shows as IncreasedPurchase.
            RewardClaimType rewardClaimType = ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
            ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(rewardClaimType);
            m_onBuyItem?.Invoke();
        }

        /// <summary>
        /// Ignores which product was bought and refreshes no-ads state for any purchase.
        /// </summary>
        private void OnPurchaseMade(ProductID productID)
        {
            ApplicationContainer.Instance.NoAdsService.HandleUpdate();
        }

        /// <summary>
        /// Disposes the container's NoAdsService, then unsubscribes OnPurchaseMade.
        /// </summary>
        private void OnDestroy()
        {
            ApplicationContainer.Instance.NoAdsService.Dispose();
            DisposeEvents();
        }
    }
}
