/*
 * Builds and runs one shop card that sells a crystal pack or a seasonal bundle. Initialize takes
 * the element type and calls a per-type setup routine, which sets the product id and fills two
 * parallel lists: reward sprites and reward count strings. The routine then instantiates a reward
 * grid prefab chosen by the sprite count, and fills price, currency and name text from the
 * purchase service and localization. Next, Initialize registers the card's no-ads badge for that
 * product and subscribes to product-purchased events. A click tests the network, and only when the
 * player is online, logged in to PlayFab and authorised with Google does it run the type's buy
 * method. Each buy method, on success, logs analytics, shows rewards and marks the first-purchase
 * crystals offer used.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.SpecialEvent.Events;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.SpecialOffersContainer;
using Assets.Scripts.System.Tools.Purchasing;
using I2.Loc;
using ModestTree;
using Scripts.System.Tools.NoAds.Data;
using TMPro;
using UI.Tools.SpecialEventDecorator;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public class BigCrystalExclusiveShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        /// <summary>
        /// These are the list lengths that each setup routine must produce in m_rewardSprites. For
        /// example, SetUpAdeptPack adds 7 sprites, so it matches SEVEN_CONTENT_INDEX and uses
        /// holder 1.
        /// </summary>
        private const int FOUR_CONTENT_INDEX = 4;
        private const int SEVEN_CONTENT_INDEX = 7;
        private const int EIGHT_CONTENT_INDEX = 8;
        private const int NINE_CONTENT_INDEX = 9;
        
        /// <summary>
        /// These are positions in m_personalOfferPrefabs, paired one-to-one with the counts above.
        /// The Inspector list must hold at least four prefabs in this order, or
        /// InitializeCurrentOffer throws when it indexes past the end of the list.
        /// </summary>
        private const int FOUR_CONTENT_HOLDER_ID = 0;
        private const int SEVEN_CONTENT_HOLDER_ID = 1;
        private const int EIGHT_CONTENT_HOLDER_ID = 2;
        private const int NINE_CONTENT_HOLDER_ID = 3;
        
        #region Fields

        /// <summary>
        /// Setup routines only ever switch one of these images on and never switch any off, so the
        /// prefab should start with all of them inactive. SetUpBeginnersOffer reuses the apprentice
        /// image, and the Halloween and New Year bundles turn none on.
        /// </summary>
        [Header("Pack Images")]
        [SerializeField] private GameObject m_archmagePackImage;
        [SerializeField] private GameObject m_masterPackImage;
        [SerializeField] private GameObject m_expertPackImage;
        [SerializeField] private GameObject m_adeptPackImage;
        [SerializeField] private GameObject m_apprenticePackImage;
        [SerializeField] private GameObject m_beginnerPackImage;
        /// <summary>
        /// SetCurrentOfferVisualType hides this badge whenever it finds offer data and shows the
        /// offer badge in its place.
        /// </summary>
        [SerializeField] protected GameObject m_saleBadge;
        [SerializeField] protected TextMeshProUGUI m_nameText;
        [SerializeField] protected TextMeshProUGUI m_priceText;
        [SerializeField] protected TextMeshProUGUI m_сurrencyText;
        [SerializeField] protected TextMeshProUGUI m_discountText;
        [SerializeField] protected CanvasGroup m_canvasGroup;
        [SerializeField] protected Image m_notEventImage;
        [SerializeField] private TextMeshProUGUI m_productPriceText;
        [SerializeField] private TextMeshProUGUI m_productCurrencyText;
        /// <summary>
        /// Passed with m_productID into a NoAdsDataPayload during Initialize, so the no-ads service
        /// can drive this badge for the card's product.
        /// </summary>
        [SerializeField] private GameObject m_noAdsBadge;
        
        [Header("Special Offer Settings")]
        [SerializeField] protected SpecialOffersContainer m_specialOffersContainer;
        /// <summary>
        /// Hidden at the start of every Initialize call and shown again only when
        /// SetCurrentOfferVisualType finds data for the requested offer type.
        /// </summary>
        [SerializeField] protected GameObject m_offerBadgeObject;
        [SerializeField] protected TextMeshProUGUI m_offerBadgeText;
        [SerializeField] protected TextMeshProUGUI m_offerRibbonText;
        [SerializeField] protected Image m_offerBadgeImage;
        [SerializeField] protected Image m_offerRibbonImage;
        /// <summary>
        /// Hidden at the start of Initialize. It is turned on by SetUpAsNewYearBundle, and by
        /// SetUpArchmagePack when the first current event is NewYear.
        /// </summary>
        [SerializeField] private GameObject m_specialDiscountObject;
        
        [Header("Content Prefabs")]
        [SerializeField] private Transform m_contentHolder;
        /// <summary>
        /// Grid prefabs indexed by the holder ids above. Each prefab receives both reward lists
        /// through its Initialize call.
        /// </summary>
        [SerializeField] private List<OfferPresetContent> m_personalOfferPrefabs;
        /// <summary>
        /// Optional. UpdateSpecialDecor returns early when it is not assigned.
        /// </summary>
        [SerializeField] private SpecialEventDecorationHandler m_eventDecorHandler;

        /// <summary>
        /// This list and m_rewardCount are parallel: count i labels sprite i. Each setup routine
        /// replaces both with new lists, so their order must be kept matched when a reward is added
        /// or moved.
        /// </summary>
        private List<Sprite> m_rewardSprites;
        private List<string> m_rewardCount;
        /// <summary>
        /// Set by Initialize. It picks the setup routine there, picks the buy method in
        /// InvokeTransaction, and is passed to RegisterNewShopReward after a successful purchase.
        /// </summary>
        private ShopWindowElementType m_type;
        /// <summary>
        /// Chosen by the setup routine and read by the price and currency lookups, the no-ads
        /// registration and every buy method. A type that no case in Initialize handles leaves it
        /// at its default enum value.
        /// </summary>
        private ProductID m_productID;
        /// <summary>
        /// Optional callback. InvokeTransaction invokes it after dispatching a purchase.
        /// </summary>
        private global::System.Action m_onBuyItem;
        private int m_currentDecorIndex;

        #endregion

        /// <summary>
        /// Looks up a sale for this card in the last entry of the current events list: it takes the
        /// dictionary entry whose key equals m_type and writes its value as a discount, so a value
        /// of 30 shows "-30%". For a Halloween or NewYear event type, read from the first list
        /// entry, apprentice, adept and archmage cards then switch to the event's crystal offer
        /// product and reload price and currency.
        /// </summary>
        private void SetSales()
        {
            // With no current events, nothing on the card changes.
            if (Singleton<ApplicationContainer>.Instance.SpecialEventsHolder.GetCurrentEventsList().Count > 0)
            {
                var itemsWithSales = Singleton<ApplicationContainer>.Instance.SpecialEventsHolder.GetCurrentEventsList().Last().GetDictionary().Where(x => x.Key == m_type).ToList();

                // When the event has no entry for this card's type, the sale badge and discount
                // text are left as they were.
                if (itemsWithSales.Count() > 0)
                {
                    m_saleBadge.SetActive(true);
                    m_discountText.text = $"-{itemsWithSales[0].Value}%";
                
                    switch (Singleton<ApplicationContainer>.Instance.SpecialEventsHolder.GetCurrentEventsList()[0].eventType)
                    {
                        case SpecialEventType.Halloween:
                        {
                            // Only these three pack types get an event product. Any other matched
                            // type keeps its product id and price.
                            switch (itemsWithSales[0].Key)
                            {
                                case ShopWindowElementType.ApprenticePack:
                                    m_productID = ProductID.HelloweenCrystalExclusiveOffer_1;
                                    m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
                                    m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
                                    break;
                                case ShopWindowElementType.AdeptPack:
                                    m_productID = ProductID.HelloweenCrystalExclusiveOffer_2;
                                    m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
                                    m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
                                    break;
                                case ShopWindowElementType.ArchmagePack:
                                    m_productID = ProductID.HelloweenCrystalExclusiveOffer_3;
                                    m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
                                    m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
                                    break;
                            }
                            break;
                        }
                        case SpecialEventType.NewYear:
                        {
                            // Same mapping as the Halloween branch, but to the NewYear crystal
                            // offer products.
                            switch (itemsWithSales[0].Key)
                            {
                                case ShopWindowElementType.ApprenticePack:
                                    m_productID = ProductID.NewYearCrystalExclusiveOffer_1;
                                    m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
                                    m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
                                    break;
                                case ShopWindowElementType.AdeptPack:
                                    m_productID = ProductID.NewYearCrystalExclusiveOffer_2;
                                    m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
                                    m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
                                    break;
                                case ShopWindowElementType.ArchmagePack:
                                    m_productID = ProductID.NewYearCrystalExclusiveOffer_3;
                                    m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
                                    m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
                                    break;
                            }
                            break;
                        }
                    }
                }
            }  
        }
        
        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        public void InitializeDecorIndex(int index)
        {
            m_currentDecorIndex = index;
        }
        
        /// <summary>
        /// Must run before OnButtonClick, because the buy path reads m_type and m_productID, which
        /// only this call sets.
        /// </summary>
        public virtual void Initialize(ShopWindowElementType type, global::System.Action onBuyItem = null)
        {
            m_type = type;
            m_onBuyItem = onBuyItem;
            // Both objects are hidden first so that each card shows only what its own setup
            // routine turns back on.
            m_offerBadgeObject.SetActive(false);
            m_specialDiscountObject.SetActive(false);
            
            // NewYarOffer and SantaPack both use SetUpAsNewYearBundle, so both sell
            // ProductID.SantaPack. They differ only in which buy method InvokeTransaction later
            // picks.
            switch (type)
            {
                case ShopWindowElementType.BeginnerPack:
                    SetUpBeginnerPack();
                    break;
                case ShopWindowElementType.ApprenticePack:
                    SetUpApprenticePack();
                    break;
                case ShopWindowElementType.AdeptPack: 
                    SetUpAdeptPack();
                    break;
                case ShopWindowElementType.ExpertPack:
                    SetUpExpertPack();
                    break;
                case ShopWindowElementType.MasterPack:
                    SetUpMasterPack();
                    break;
                case ShopWindowElementType.ArchmagePack: 
                    SetUpArchmagePack();
                    break;
                case ShopWindowElementType.Discount:
                    SetUpBeginnersOffer();
                    break;
                case ShopWindowElementType.HalloweenOffer:
                    SetUpAsHalloweenBundle();
                    break;
                case ShopWindowElementType.NewYarOffer:
                    SetUpAsNewYearBundle();
                    break;
                case ShopWindowElementType.SantaPack:
                    SetUpAsNewYearBundle();
                    break;
            }
            
            // Runs after the switch because the payload needs the product id that setup chose.
            // HandleUpdate is called on the registration result at once, and again through
            // OnPurchaseMade on every purchase.
            Singleton<ApplicationContainer>.Instance.NoAdsService.
                RegisterNewNoAdsElement(new NoAdsDataPayload(m_productID, m_noAdsBadge))
                .HandleUpdate();
            // Each Initialize call adds another subscription. OnDestroy removes one through
            // DisposeEvents.
            InitEvents();
        }

        private void InitEvents()
        {
            // OnPurchaseMade is called for every purchased product, not only this card's.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnProductPurchasedEvent += OnPurchaseMade;
        }

        private void DisposeEvents()
        {
            // Returns early when the singleton instance is null, so unsubscribing never
            // dereferences it.
            if (Singleton<ApplicationContainer>.Instance == null) return;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnProductPurchasedEvent -= OnPurchaseMade;
        }

        /// <summary>
        /// Opens the pending window before the network test. Each failing branch below closes it;
        /// the success branch does not close it here.
        /// </summary>
        public void OnButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowPendingWindow();
            
            // The checks run inside the callback, so they see the result of this network test
            // rather than an earlier state.
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                // Both an internet connection and a PlayFab login are required. If either is
                // missing, the no-connection branch runs.
                if (Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable() && 
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
                {
                    // A connected player who is not authorised with Google gets the
                    // account-disconnected message instead of a purchase.
                    if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.IsAutorisateInGoogle)
                        InvokeTransaction();
                    else
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                        
                        var confirmActionHeader = LocalizationManager.GetTranslation("common/account_disconnected_header");
                        var confirmActionText = LocalizationManager.GetTranslation("common/account_disconnected_message");
                        Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(
                            confirmActionText, confirmActionHeader, LocalizationManager.GetTranslation("common/confirm_button"));
                    }
                }
                else
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                    // Passes this method itself as the retry action, so retrying repeats the whole
                    // flow, including showing the pending window and testing the network again.
                    Singleton<ApplicationContainer>.Instance.EventHolder.ShowNoConnectionWindow(OnButtonClick);
                }
            });
        }

        /// <summary>
        /// Returns without changes when the container has no data for the type, so the offer badge
        /// stays hidden from Initialize and the sale badge keeps its prior state. It is called with
        /// WeRecommend by the beginner pack, MostPopular by adept, BestOffer by archmage and
        /// NewYear by the New Year bundle.
        /// </summary>
        protected virtual void SetCurrentOfferVisualType(SpecialOfferType offerType)
        {
            var offerData = m_specialOffersContainer.GetCurrentOfferData(offerType);
            
            if (offerData == null) return;
            
            m_saleBadge.SetActive(false);
            m_offerBadgeObject.SetActive(true);
            
            // An empty localization key keeps whatever badge text the prefab already has. The
            // materials below are assigned in either case.
            if (!offerData.OfferBadgeLocalizationKey.IsEmpty())
                m_offerBadgeText.text = LocalizationManager.GetTranslation(offerData.OfferBadgeLocalizationKey);

            m_offerBadgeText.fontMaterial = offerData.BadgeFondMaterial;
            m_offerRibbonText.fontMaterial = offerData.RibbonFondMaterial; ;
            m_offerBadgeImage.material = offerData.OfferBadgeMaterial;
            m_offerRibbonImage.material = offerData.OfferRibbonMaterial;
        }
        
        /// <summary>
        /// Runs only after the checks in OnButtonClick pass. It selects the buy method from m_type,
        /// and a type without a case starts no purchase.
        /// </summary>
        private void InvokeTransaction()
        {
            switch (m_type)
            {
                case ShopWindowElementType.BeginnerPack: BuyBeginnerPack(); break;
                case ShopWindowElementType.ApprenticePack: BuyApprenticePack(); break;
                case ShopWindowElementType.AdeptPack: BuyAdeptPack(); break;
                case ShopWindowElementType.ExpertPack: BuyExpertPack(); break;
                case ShopWindowElementType.MasterPack: BuyMasterPack(); break;
                case ShopWindowElementType.ArchmagePack: BuyArchmagePack(); break;
                case ShopWindowElementType.Discount: BuyBundle_4(); break;
                case ShopWindowElementType.HalloweenOffer: BuyBundle_5(); break;
                case ShopWindowElementType.NewYarOffer: BuyBundle_NewYear(); break;
                case ShopWindowElementType.SantaPack: BuyBundle_SantaPack(); break;
            }
            
            // Invoked once the buy call returns, outside the success callbacks, so it runs
            // whatever the purchase result is.
            m_onBuyItem?.Invoke();
        }
        
        /// <summary>
        /// Decor indices come from the setup routines: beginner 3, apprentice 1, adept 5, expert 2,
        /// master 3, archmage 4. The beginners offer and the seasonal bundles never call this.
        /// </summary>
        private void UpdateSpecialDecor(int decorIndex)
        {
            if (m_eventDecorHandler == null) return;
            m_eventDecorHandler.CheckForEventActiveByIndex(decorIndex);
        }

        /// <summary>
        /// Builds four rewards, which select holder 0. The sprite order (crystal, add time, magnet,
        /// wildcard) must match the count order below.
        /// </summary>
        private void SetUpBeginnerPack()
        {
            m_productID                     = ProductID.BeginnerPack;
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();

            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_BEGINNER_PACK_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_BEGINNER_PACK_ADDTIME_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_BEGINNER_PACK_MAGNET_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_BEGINNER_PACK_WILDCARD_COUNT.ToString());
            
            // Must follow the list building, because the grid prefab is chosen from
            // m_rewardSprites.Count and receives both lists.
            SetCurrentRewardPrefab();
            
            m_beginnerPackImage.SetActive(true);
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            // The localization key is "common/" plus the enum name, so ProductID.BeginnerPack
            // looks up "common/BeginnerPack".
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");
            
            // Writes a fixed "-20%" label here rather than a value taken from event data.
            if (m_discountText != null)
                m_discountText.text = "-20%";

            SetCurrentOfferVisualType(SpecialOfferType.WeRecommend);
            UpdateSpecialDecor(3);
        }

        /// <summary>
        /// Builds four rewards, which select holder 0. The order here is crystal, wildcard, add
        /// time, magnet, which differs from the beginner pack. There is no offer badge, so the card
        /// shows none.
        /// </summary>
        private void SetUpApprenticePack()
        {
            m_productID                     = ProductID.ApprenticePack;
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();

            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_APPRENTICE_PACK_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_APPRENTICE_PACK_WILDCARD_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_APPRENTICE_PACK_ADDTIME_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_APPRENTICE_PACK_MAGNET_COUNT.ToString());
            
            SetCurrentRewardPrefab();
            
            m_apprenticePackImage.SetActive(true);
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");
            
            // Hides the whole parent of the discount text instead of writing a label. The null
            // check covers only m_discountText, so its parent must exist whenever the text is
            // assigned.
            if (m_discountText != null)
                m_discountText.transform.parent.gameObject.SetActive(false);
            
            UpdateSpecialDecor(1);
        }

        /// <summary>
        /// Builds seven rewards, which select holder 1, and requests the MostPopular offer badge.
        /// </summary>
        private void SetUpAdeptPack()
        {
            m_productID                     = ProductID.AdeptPack;
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();

            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ADEPT_PACK_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ADEPT_PACK_HINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ADEPT_PACK_FREEZE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ADEPT_PACK_LINEHINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ADEPT_PACK_WILD_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ADEPT_PACK_ADDTIME_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ADEPT_PACK_MAGNET_COUNT.ToString());
            
            SetCurrentRewardPrefab();
            
            m_adeptPackImage.SetActive(true);
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");

            if (m_discountText != null)
                m_discountText.transform.parent.gameObject.SetActive(false);

            SetCurrentOfferVisualType(SpecialOfferType.MostPopular);
            UpdateSpecialDecor(5);
        }

        /// <summary>
        /// Same seven rewards and order as the adept pack, using expert counts. It uses holder 1
        /// and requests no offer badge.
        /// </summary>
        private void SetUpExpertPack()
        {
            m_productID                     = ProductID.ExpertPack;
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();
            
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_EXPERT_PACK_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_EXPERT_PACK_HINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_EXPERT_PACK_FREEZE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_EXPERT_PACK_LINEHINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_EXPERT_PACK_WILD_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_EXPERT_PACK_ADDTIME_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_EXPERT_PACK_MAGNET_COUNT.ToString());

            SetCurrentRewardPrefab();
            
            m_expertPackImage.SetActive(true);
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");
            
            if (m_discountText != null)
                m_discountText.transform.parent.gameObject.SetActive(false);
            
            UpdateSpecialDecor(2);
        }

        /// <summary>
        /// Builds eight rewards, which select holder 2. Double score sits between add time and
        /// magnet in both lists.
        /// </summary>
        private void SetUpMasterPack()
        {
            m_productID                     = ProductID.MasterPack;
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();
            
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_HINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_FREEZE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_LINEHINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_WILD_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_ADDTIME_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_DOUBLE_SCORE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_MASTER_PACK_MAGNET_COUNT.ToString());
            
            SetCurrentRewardPrefab();
            
            m_masterPackImage.SetActive(true);
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");
            
            if (m_discountText != null)
                m_discountText.transform.parent.gameObject.SetActive(false);
            
            UpdateSpecialDecor(3);
        }

        /// <summary>
        /// Chooses between two products from the first current event. With an empty list the type
        /// is null, and comparing null to NewYear is false, so the regular ArchmagePack is used.
        /// </summary>
        private void SetUpArchmagePack()
        {
            var l_currentEvents = Singleton<ApplicationContainer>.Instance.SpecialEventsHolder.GetCurrentEventsList();
            var l_currentEventType = l_currentEvents.Count > 0 ? 
                (SpecialEventType?)l_currentEvents[0].eventType : null;

            if (l_currentEventType == SpecialEventType.NewYear)
            {
                m_specialDiscountObject.SetActive(true);
                // The price, currency and name below all follow this choice, so the name key
                // becomes "common/ArchmagePackDiscount" in this branch.
                m_productID = ProductID.ArchmagePackDiscount;
            }
            else
            {
                m_specialDiscountObject.SetActive(false);
                m_productID = ProductID.ArchmagePack;
            }

            // Builds the same eight-reward layout as the master pack, using archmage counts, so it
            // uses holder 2.
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();
            
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_HINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_FREEZE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_LINEHINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_WILD_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_ADDTIME_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_DOUBLE_SCORE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_MAGNET_COUNT.ToString());
            
            SetCurrentRewardPrefab();

            m_archmagePackImage.SetActive(true);
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");

            if (m_discountText != null)
                m_discountText.transform.parent.gameObject.SetActive(false);

            SetCurrentOfferVisualType(SpecialOfferType.BestOffer);
            UpdateSpecialDecor(4);
        }

        /// <summary>
        /// Built for ShopWindowElementType.Discount. It has four booster rewards and no crystals,
        /// which selects holder 0, and it reuses the apprentice pack image.
        /// </summary>
        private void SetUpBeginnersOffer()
        {
            m_productID             = ProductID.BeginersOffer;
            m_rewardSprites       = new List<Sprite>();
            m_rewardCount         = new List<string>();

            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_HINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_FREEZE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_LINEHINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_WILD_COUNT.ToString());
            
            SetCurrentRewardPrefab();
            
            m_apprenticePackImage.SetActive(true);
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");
            
            // Writes a fixed "-85%" label. No offer badge or decor is requested.
            if (m_discountText != null)
                m_discountText.text = "-85%";
        }

        /// <summary>
        /// Builds seven rewards, which select holder 1. It sets no name text and no pack image, so
        /// those keep the prefab's content.
        /// </summary>
        private void SetUpAsHalloweenBundle()
        {
            m_productID                     = ProductID.HalloweenOffer;
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();
            
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAXCOMBO_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ENERGY_FOR_DISPLAY_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.HALLOWEEN_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.HALLOWEEN_HINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.HALLOWEEN_FREEZE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.HALLOWEEN_LINEHINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.HALLOWEEN_WILD_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.HALLOWEEN_MAXCOMBO_COUNT.ToString());
            // The energy reward is a time span, not a count: the value is followed by a space and
            // the translated hours word, so a value of 24 gives "24 " plus that translation.
            m_rewardCount.Add($"{Singleton<ApplicationContainer>.Instance.GlobalConst.HALLOWEEN_ENERGYTIME_COUNT} {LocalizationManager.GetTranslation("common/hours_single_text")}");

            SetCurrentRewardPrefab();
            
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
        }
        
        /// <summary>
        /// Used for both NewYarOffer and SantaPack. It builds nine rewards, which select holder 3,
        /// and always shows the special discount object.
        /// </summary>
        private void SetUpAsNewYearBundle()
        {
            m_specialDiscountObject.SetActive(true);
            m_productID                     = ProductID.SantaPack;
            m_rewardSprites               = new List<Sprite>();
            m_rewardCount                 = new List<string>();
            
            // This order (crystal, hint, freeze, wildcard, line hint, add time, energy, magnet,
            // double score) differs from the other packs, and the counts below follow it
            // one-to-one.
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_UNLIM_ENERGYPACK_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME));
            m_rewardSprites.Add(Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME));

            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_CRYSTAL_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_HINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_FREEZE_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_WILD_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_LINEHINT_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_ADDTIME_COUNT.ToString());
            // Like the Halloween energy reward, this entry is hours followed by the translated
            // hours word rather than a plain count.
            m_rewardCount.Add($"{Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_UNLIM_ENERGY_HOURS} {LocalizationManager.GetTranslation("common/hours_single_text")}");
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_MAGNET_COUNT.ToString());
            m_rewardCount.Add(Singleton<ApplicationContainer>.Instance.GlobalConst.SHOP_SANTA_PACK_DOUBLE_SCORE_COUNT.ToString());;

            SetCurrentRewardPrefab();
            
            m_priceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productID).ToString();
            m_сurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productID);
            m_nameText.text = LocalizationManager.GetTranslation($"common/{m_productID.ToString()}");

            SetCurrentOfferVisualType(SpecialOfferType.NewYear);
        }

        /// <summary>
        /// Picks the reward grid prefab from the number of reward sprites. 4 sprites use holder 0,
        /// 7 use holder 1, 8 use holder 2 and 9 use holder 3. Any other count matches no case and
        /// adds no grid, so the card shows no reward icons.
        /// </summary>
        private void SetCurrentRewardPrefab()
        {
            switch (m_rewardSprites.Count)
            {
                case FOUR_CONTENT_INDEX: InitializeCurrentOffer(FOUR_CONTENT_HOLDER_ID); break;
                case SEVEN_CONTENT_INDEX: InitializeCurrentOffer(SEVEN_CONTENT_HOLDER_ID); break;
                case EIGHT_CONTENT_INDEX: InitializeCurrentOffer(EIGHT_CONTENT_HOLDER_ID); break;
                case NINE_CONTENT_INDEX: InitializeCurrentOffer(NINE_CONTENT_HOLDER_ID); break;
            }
        }

        private void SetPackImageScale(Vector3 imageScale)
        {
        }

        /// <summary>
        /// Instantiates the chosen grid as a child of m_contentHolder and hands it both reward
        /// lists, which the grid lays out.
        /// </summary>
        private void InitializeCurrentOffer(int index)
        {
            var l_holder = Object.Instantiate(m_personalOfferPrefabs[index],m_contentHolder);
            l_holder.Initialize(m_rewardSprites, m_rewardCount);
        }

        #region BuyTransaction

        /// <summary>
        /// All ten buy methods share this body. m_productID decides what is bought, and m_type
        /// decides which shop reward is registered.
        /// </summary>
        private void BuyBeginnerPack()
        {
            // The lambda reads m_productID and m_type when the purchase succeeds, not when it
            // starts, so another Initialize call in between would change what is logged and
            // rewarded.
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                // Analytics is logged first, then the reward is registered before DisplayRewards
                // shows it.
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                // The first-purchase bonus is read before SetOfferPurchased below marks it used.
                // Swapping the two lines would always give Purchased. Every buy method here
                // relies on this order.
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Selected by ApprenticePack and buys ProductID.ApprenticePack, which is set in
        /// SetUpApprenticePack.
        /// </summary>
        private void BuyApprenticePack()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Selected by AdeptPack and buys ProductID.AdeptPack.
        /// </summary>
        private void BuyAdeptPack()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Selected by ExpertPack and buys ProductID.ExpertPack.
        /// </summary>
        private void BuyExpertPack()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Selected by MasterPack and buys ProductID.MasterPack.
        /// </summary>
        private void BuyMasterPack()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Buys whichever of ArchmagePack or ArchmagePackDiscount SetUpArchmagePack chose when the
        /// card was set up.
        /// </summary>
        private void BuyArchmagePack()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Selected by ShopWindowElementType.Discount, so it buys ProductID.BeginersOffer. Its
        /// claim type still depends on the Crystals first-purchase offer, even though this bundle
        /// holds no crystals.
        /// </summary>
        private void BuyBundle_4()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        /// <summary>
        /// Selected by HalloweenOffer and buys ProductID.HalloweenOffer.
        /// </summary>
        private void BuyBundle_5()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }
        
        /// <summary>
        /// Selected by NewYarOffer. Because SetUpAsNewYearBundle sets the product, this buys
        /// ProductID.SantaPack.
        /// </summary>
        private void BuyBundle_NewYear()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }
        
        /// <summary>
        /// Selected by SantaPack and buys the same ProductID.SantaPack product. Only m_type, passed
        /// to RegisterNewShopReward, differs from the NewYarOffer path.
        /// </summary>
        private void BuyBundle_SantaPack()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productID, () =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productID);
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                var l_claimType = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals) 
                    ? RewardClaimType.IncreasedPurchase : RewardClaimType.Purchased;
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(l_claimType);
                Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.SetOfferPurchased(FirstPurchaseOfferType.Crystals);
            });
        }

        #endregion

        /// <summary>
        /// Ignores which product was bought. Any purchase anywhere refreshes the no-ads service
        /// state.
        /// </summary>
        private void OnPurchaseMade(ProductID productID)
        {
            Singleton<ApplicationContainer>.Instance.NoAdsService.HandleUpdate();
        }

        /// <summary>
        /// Tears down no-ads handling, then removes the purchase-event subscription that InitEvents
        /// added.
        /// </summary>
        private void OnDestroy()
        {
            Singleton<ApplicationContainer>.Instance.NoAdsService.Dispose();
            DisposeEvents();
        }
    }
}
