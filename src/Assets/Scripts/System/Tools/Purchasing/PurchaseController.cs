/*
 * Drives in-app purchases through Unity IAP. Initialize loads product metadata and the saved
 * purchase history, and the store reports readiness through OnInitialized. BuyProductID starts a
 * purchase, and ProcessPurchase or OnPurchaseFailed ends it; in debug mode BuyProductID simulates
 * the whole purchase locally instead of calling the store. Each completed purchase is appended to
 * a price history kept as JSON in game state, which backs the paying-user and spend-threshold
 * checks. Purchase state shared across calls lives in m_isPurchaseProcesing and m_onfinish, which
 * BuyProductID sets and ProcessPurchase clears.
 */
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.MiniJSON;

namespace Assets.Scripts.System.Tools.Purchasing
{
    public class PurchaseController : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// When set in the inspector, purchases are simulated locally and prices come from
        /// GlobalConst.PRODUCT_PRICES instead of store metadata.
        /// </summary>
        [SerializeField] private bool m_debugMode;
        private List<ProductMeta> m_productData;
        private IStoreController m_StoreController;
        private IExtensionProvider m_StoreExtensionProvider;
        /// <summary>
        /// Set only by OnInitialized. IsInitialized requires it even in debug mode, so debug
        /// purchases also wait for the store callback.
        /// </summary>
        private bool m_isInitialized;
        /// <summary>
        /// True means no store purchase is pending. BuyProductID sets it false before
        /// InitiatePurchase, and the matching branch of ProcessPurchase and OnPurchaseFailed set it
        /// back.
        /// </summary>
        private bool m_isPurchaseProcesing = true;

        /// <summary>
        /// Callback saved by BuyProductID for a store purchase. ProcessPurchase runs it after its
        /// own completion delegate and then clears it.
        /// </summary>
        private Action m_onfinish;

        private PurchaseHistoryData m_purchaseHistoryData;
        /// <summary>
        /// Snapshot of IsPayingUser taken in Initialize, so it keeps its value even after purchases
        /// made later in the session.
        /// </summary>
        private bool m_isPayingUserOnSessionStart;

        public PurchaseHistoryData PurchaseHistoryData => m_purchaseHistoryData;
        public bool IsPayingUser => m_purchaseHistoryData != null && m_purchaseHistoryData.Purchases.Count > 0;
        public bool IsPayingUserOnSessionStart => m_isPayingUserOnSessionStart;
        public bool IsMoneyThresholdReached => IsGotBigPurchase();
        public bool IsDebugMode => m_debugMode;
        public List<ProductMeta> ProductData => m_productData;
        /// <summary>
        /// Reflects the last store initialization outcome: OnInitialized sets it true, and either
        /// OnInitializeFailed overload sets it false.
        /// </summary>
        public bool IsAutorisateInGoogle { get; private set; } = true;
        /// <summary>
        /// Starts true and is cleared by ProductFlagUp on a debug purchase; nothing shown sets it
        /// back.
        /// </summary>
        public bool InterstitialADSEnabled { get; private set; } = true;

        /// <summary>
        /// Null until OnInitialized has stored the store controller.
        /// </summary>
        public ProductCollection Products => m_StoreController == null ? null : m_StoreController.products;

        public void Initialize()
        {
            // IsInitialized is true only after OnInitialized, so until the store reports readiness
            // each call reloads products and history and retakes the paying-user snapshot.
            if (IsInitialized())
            {
                return;
            }

            InitProducts();
            InitPurchaseHistory();
            // Must follow InitPurchaseHistory, because IsPayingUser reads the loaded history.
            m_isPayingUserOnSessionStart = IsPayingUser;
        }

        private void InitProducts()
        {
            m_productData = ApplicationContainer.Instance.FileManager.ReadXMLProductMeta(
                ApplicationContainer.Instance.GlobalConst.NAME_XML_PRODUCT_META);
        }

        /// <summary>
        /// Store callback on success. It marks the controller ready, which lets BuyProductID and
        /// RestorePurchases proceed, and then notifies listeners.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("[PurchaseController] Initialization successful");

            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
            IsAutorisateInGoogle = true;
            m_isInitialized = true;
            ApplicationContainer.Instance.EventHolder.OnPurchaseControllerInitialized();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log(string.Format("[PurchaseController] OnInitializeFailed. Reason: {0}.", error));
            IsAutorisateInGoogle = false;
        }

        public void OnInitializeFailed(InitializationFailureReason error, string message)
        {
            Debug.Log(string.Format("[PurchaseController] OnInitializeFailed. Reason: {0}. Message: {1}", error, message));
            IsAutorisateInGoogle = false;
        }

        private bool IsInitialized()
        {
            // Debug mode removes the need for a store controller and extension provider, but
            // m_isInitialized must still be true.
            return ((m_StoreController != null && m_StoreExtensionProvider != null) || m_debugMode) && m_isInitialized;
        }

        private void BuyProductID(
            ProductID productId,
            Action<DataBase.Models.PersonalOffer.OfferModel,
            List<Sprite>,
            List<int>,
            Action> onFinish,
            DataBase.Models.PersonalOffer.OfferModel model,
            List<Sprite> rewardSprites,
            List<int> rewardCountList,
            Action onPurchase)
        {
            // Captures the offer arguments in a parameterless closure, so the callback fits the
            // single Action slot that the other overload stores.
            Action a = delegate
            {
                onFinish?.Invoke(model, rewardSprites, rewardCountList, onPurchase);
            };

            BuyProductID(productId, a);
        }

        /// <summary>
        /// Starts a purchase. Failures are reported by closing the pending window and logging
        /// rather than by throwing, since any exception is caught below.
        /// </summary>
        private void BuyProductID(ProductID productId, Action onFinish, bool isTestMode = false)
        {
            try
            {

                if (IsInitialized())
                {
                    // Debug path: simulates the full purchase flow synchronously, including
                    // history, bundle rewards and events, without contacting the store.
                    if (m_debugMode)
                    {
                        ApplicationContainer.Instance.EventHolder.ClosePendingWindow();

                        ProductFlagUp(productId);

                        string stPrice = GetProductPriceString(productId);
                        DateTime date = DateTime.Now;
                        // Drops the leading currency character and accepts a comma decimal
                        // separator, so "$4,99" becomes "4.99" and parses to 4.99. The "-"
                        // returned for an unpriced product becomes an empty string, TryParse fails
                        // and price stays 0.
                        string priceStr = stPrice.Substring(1, stPrice.Length - 1).Replace(',', '.');
                        float price = 0;
                        float.TryParse(priceStr, NumberStyles.Float, CultureInfo.InvariantCulture, out price);

                        Debug.Log("[PurchaseController] temp prise STR = " + priceStr);

                        PurchaseHistoryElement element = new PurchaseHistoryElement();
                        element.DateTime = date;
                        element.Price = price;
                        AddPurchaseToHistory(element);

                        ApplicationContainer.Instance.EventHolder.ResetCooldownIfNeeded();
                        ApplicationContainer.Instance.PurchaseBundleHandler.ApplyBundlePurchase(productId, isTestMode);
                        SaveLocal();

                        Debug.Log(string.Format("[ProcessPurchaseDebug] Buying product: {0}", productId));

                        ApplicationContainer.Instance.EventHolder.OnProductPurchased(productId);
                        // Subscription products also raise the debug subscription event.
                        if (m_productData.Find((ProductMeta item) => item.ProductID == productId && item.ProductType == ProductType.Subscription) != null)
                        {
                            ApplicationContainer.Instance.EventHolder.OnDebugSubscriptionPurchased(productId);
                        }

                        onFinish?.Invoke();
                        // A purchase switches ads off through the DONT_SHOW_ADS game-state flag;
                        // ProcessPurchase sets the same flag for store purchases.
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.DONT_SHOW_ADS, 1);
                    }
                    else
                    {
                        // While a store purchase is already pending the call does nothing, not
                        // even closing the pending window.
                        if (m_isPurchaseProcesing)
                        {
                            string str = string.Empty;
                            Product product = m_StoreController.products.WithID(str);

                            if (product != null && product.availableToPurchase)
                            {
                                // Cleared before InitiatePurchase so a second tap cannot start
                                // another purchase before the store answers.
                                m_isPurchaseProcesing = false;
                                m_onfinish = onFinish;
                                m_StoreController.InitiatePurchase(product);
                            }
                            else
                            {
                                ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                                Debug.LogError("[PurchaseController] BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                            }
                        }
                    }
                }
                else
                {
                    ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                    Debug.Log("[PurchaseController] BuyProductID FAIL. Not initialized.");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the debug simulation, closes the pending
                // window so the UI is not left waiting.
                ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                Debug.LogError("[PurchaseController] BuyProductID: FAIL. Exception during purchase. " + ex);
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.LogError("[PurchaseController] RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Only Apple platforms support restore here. Restored transactions arrive from the
            // store through ProcessPurchase, so the callback below only logs the result.
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer || UnityEngine.Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                IAppleExtensions extension = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                extension.RestoreTransactions(
                    delegate (bool result)
                    {
                        Debug.Log("[PurchaseController] RestorePurchases continuing: " + result.ToString() + ". If no further messages, no purchases available to restore.");
                    });
            }
            else
            {
                Debug.LogError("[PurchaseController] RestorePurchases FAIL. Not supported on this platform. Current = " + UnityEngine.Application.platform);
            }
        }

        /// <summary>
        /// Store callback for each purchase to deliver. It returns Complete on both branches, which
        /// tells Unity IAP the transaction is finished and will not be delivered again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            string objectName;

            Debug.Log("[PurchaseController] ProcessPurchase");

            ProductMeta productMeta = null;
            foreach (ProductMeta meta in m_productData)
            {
                productMeta = meta;
            }

            string storeID = string.Empty;

            if (string.Equals(args.purchasedProduct.definition.id, storeID, StringComparison.Ordinal))
            {
                ifContainSpecialOfferinCase(productMeta);

                string[] productData = storeID.Split('.');
                objectName = string.Empty;
                // Builds an analytics object name from the dot-separated ID segments after the
                // third, capitalising two known segments: "a.b.c.strongbox.small" gives
                // "StrongBoxsmall".
                for (int i = 3; i < productData.Length; i++)
                {
                    if (productData[i] == "specialoffer")
                    {
                        productData[i] = "SpecialOffer";
                    }
                    else if (productData[i] == "strongbox")
                    {
                        productData[i] = "StrongBox";
                    }
                    objectName += productData[i];
                }

                var date = DateTime.Now;
                // The localized price is recorded as it is, in the player's store currency, so
                // history amounts are not in a single currency.
                float localizedPrice = (float)args.purchasedProduct.metadata.localizedPrice;

                PurchaseHistoryElement element = new PurchaseHistoryElement
                {
                    DateTime = date,
                    Price = localizedPrice
                };

                AddPurchaseToHistory(element);
                ApplicationContainer.Instance.EventHolder.ResetCooldownIfNeeded();
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.DONT_SHOW_ADS, 1);

                string payload = (string)MiniJsonExtensions.HashtableFromJson(args.purchasedProduct.receipt)["Payload"];

                // Combining with null returns the delegate itself, and combining with a null
                // m_onfinish leaves it unchanged. When both exist, analytics and reward delivery
                // run before the caller's callback.
                Action onFinish = (Action)Delegate.Combine((Action)Delegate.Combine(null, (Action)delegate
                {
                    Application.Console.LOG("[PurchaseController] Validated purchase: " + args.purchasedProduct.definition.id);
                    decimal value = args.purchasedProduct.metadata.localizedPrice;
                    string isoCurrencyCode = args.purchasedProduct.metadata.isoCurrencyCode;
                    string transactionId = args.purchasedProduct.transactionID;
                    string inappId = string.Empty;
                    string inappPrice = string.Empty;
                    long inappVolume = 0;
                    string inappFirstContent = string.Empty;

                    if (productMeta.ProductType == ProductType.Subscription)
                    {
                        ApplicationContainer.Instance.AnaliticsEventHolder.TrackSubscriptionAdjust((double)value, isoCurrencyCode, storeID, inappId, inappPrice, inappFirstContent, inappVolume);
                    }
                    ApplicationContainer.Instance.AnaliticsEventHolder.PaymentAdjust(storeID, (double)value, isoCurrencyCode, transactionId, inappId, objectName);

                    ApplicationContainer.Instance.PurchaseBundleHandler.ApplyBundlePurchase(productMeta.ProductID, false);
                    ApplicationContainer.Instance.EventHolder.OnProductPurchased(productMeta.ProductID);
                }), m_onfinish);
                // The pending window closes before the callbacks run.
                ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                onFinish?.Invoke();

                // The offer bookkeeping here runs only when BuyProductID stored no callback, as
                // for purchases not started through it.
                if (m_onfinish == null)
                {
                    if (productMeta.ProductID.ToString().Contains("SpecialOffer"))
                    {
                        ApplicationContainer.Instance.PersonalOfferController.OfferModelPurchased(productMeta.ProductID);
                    }
                    // Finishing the beginner offer marks its popup as over and starts the
                    // personal-offer pre-cooldown.
                    if (productMeta.ProductID == ProductID.BeginersOffer)
                    {
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_POPUP_OVER_KEY, 1);
                        ApplicationContainer.Instance.EventHolder.OnTriggerBeginnerOfferFinish();
                        ApplicationContainer.Instance.EventHolder.OnMapActive();
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED, 1);
                        ApplicationContainer.Instance.PersonalOfferController.InitPreCooldown();
                    }
                }
                // Frees BuyProductID to start the next store purchase.
                m_isPurchaseProcesing = true;
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                Debug.Log(string.Format("[PurchaseController] ProcessPurchase: FAIL. Unrecognized product: '{0}'",
                    args.purchasedProduct.definition.id));
            }
            // Cleared on both branches so a stored callback is never reused for a later purchase.
            m_onfinish = null;

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Ignores the ID: any debug purchase disables interstitial ads for the rest of the
        /// session.
        /// </summary>
        private void ProductFlagUp(ProductID id)
        {
            InterstitialADSEnabled = false;
        }

        private string GetProductPriceString(ProductID id)
        {
            // Without store products, or in debug mode, prices come from the GlobalConst table
            // with a dollar sign in front, and a product missing from the table yields "-".
            // string.Format uses the current culture, so the number may come out as "$4,99", which
            // the debug purchase path handles.
            if (Products == null || IsDebugMode)
            {
                if (!ApplicationContainer.Instance.GlobalConst.PRODUCT_PRICES.ContainsKey(id))
                {
                    return "-";
                }

                return string.Format("${0}", ApplicationContainer.Instance.GlobalConst.PRODUCT_PRICES[id]);
            }

            string str = string.Empty;

            return string.Format("{0} {1}", Products.WithID(str).metadata.localizedPrice, Products.WithID(str).metadata.isoCurrencyCode);
        }

        private float GetPriceFromId(ProductID id)
        {
            // Same fallback as GetProductPriceString, but returns the number, with 0 for a product
            // missing from the table.
            if (Products == null || m_debugMode)
            {
                if (!ApplicationContainer.Instance.GlobalConst.PRODUCT_PRICES.ContainsKey(id))
                {
                    return 0;
                }

                return ApplicationContainer.Instance.GlobalConst.PRODUCT_PRICES[id];
            }

            string str = string.Empty;

            return (float)Products.WithID(str).metadata.localizedPrice;
        }

        private string GetCurrencyFromId(ProductID id)
        {
            if (Products == null || m_debugMode)
            {
                // Debug prices are treated as US dollars.
                return "USD";
            }

            string str = string.Empty;

            // Null-conditional access turns a missing product or metadata into an empty currency
            // string instead of an exception.
            return Products.WithID(str)?.metadata?.isoCurrencyCode ?? "";
        }

        private string GetProductNameById(ProductID id)
        {
            string str = string.Empty;
            string[] split = str.Split('.');
            string language = string.Empty;
            for (int i = 3; i < split.Length; i++)
            {
                if (split[i] == "specialoffer")
                {
                    split[i] = "SpecialOffer";
                }
                else if (split[i] == "strongbox")
                {
                    split[i] = "StrongBox";
                }
                language += split[i];
            }
            return language;
        }

        private void ifContainSpecialOfferinCase(ProductMeta notnullable)
        {
            // For special-offer IDs, takes the text after the last underscore as the offer
            // percentage: "SpecialOffer_30" gives cut_index 13 and "30". int.Parse throws if that
            // suffix is not a number.
            if (notnullable.ProductID.ToString().Contains("SpecialOffer"))
            {
                int cut_index;
                string str = notnullable.ProductID.ToString();
                cut_index = str.LastIndexOf("_", StringComparison.Ordinal) + 1;
                string str_offer_percentage = str.Substring(cut_index, str.Length - cut_index);
                int offer_percentage = int.Parse(str_offer_percentage);

                string str_offer_duration_type = ApplicationContainer.Instance
                    .DataBaseHolder
                    .GameState
                    .GetStateStringValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_EVENT_TYPE).ToLower();
            }
        }

        public void GetLocal()
        {

            return;
        }

        private void SaveLocal()
        {
            return;
        }

        /// <summary>
        /// Store callback for a failed or cancelled purchase. It closes the pending window, frees
        /// the purchase slot and shows a cancelled or failed window depending on the reason.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("[PurchaseController] OnPurchaseFailed. Product: {0}. Failure reason: {1}",
                product.definition.storeSpecificId, failureReason));
            ApplicationContainer ctx = ApplicationContainer.Instance;
            ctx.EventHolder.ClosePendingWindow();
            // Initialize returns at once when the store is ready, so this reloads data only if the
            // store never finished initializing.
            Initialize();
            m_isPurchaseProcesing = true;

            if (failureReason == PurchaseFailureReason.UserCancelled)
            {
                ctx.EventHolder.ShowTransactionCancelledWindow(product.definition.storeSpecificId);
                return;
            }

            ctx.EventHolder.ShowTransactionFailedWindow(product.definition.storeSpecificId);
        }

        /// <summary>
        /// Starts an empty history when no saved JSON exists; otherwise JsonUtility rebuilds it
        /// from the stored string.
        /// </summary>
        public void InitPurchaseHistory()
        {
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PURCHASE_HISTORY_JSON))
            {
                m_purchaseHistoryData = new PurchaseHistoryData
                {
                    Purchases = new List<PurchaseHistoryElement>()
                };
            }
            else
            {
                string json = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(
                        ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PURCHASE_HISTORY_JSON);
                m_purchaseHistoryData = JsonUtility.FromJson<PurchaseHistoryData>(json);
            }
        }

        /// <summary>
        /// Requires InitPurchaseHistory to have run first. Each add reserializes the whole history
        /// and writes it back under the same key, so the stored JSON matches memory after every
        /// add.
        /// </summary>
        public void AddPurchaseToHistory(PurchaseHistoryElement purchase)
        {
            Debug.Log(string.Format("[PurchaseController] Add purchase to history: {0}", purchase));
            m_purchaseHistoryData.Purchases.Add(purchase);
            string json = JsonUtility.ToJson(m_purchaseHistoryData);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PURCHASE_HISTORY_JSON, json);
        }

        /// <summary>
        /// Compares the largest recorded price with the threshold product's price. History prices
        /// 1.99 and 9.99 against a threshold of 4.99 give true; an empty or missing history gives
        /// false.
        /// </summary>
        private bool IsGotBigPurchase()
        {
            if (m_purchaseHistoryData == null || m_purchaseHistoryData.Purchases.Count == 0)
            {
                return false;
            }
            float maxPrice = m_purchaseHistoryData.Purchases.Max(purchase => purchase.Price);
            float threshold = GetPriceFromId(GetThresholdId());
            return maxPrice >= threshold;
        }

        /// <summary>
        /// Threshold check for a candidate product: true when its price is at least the threshold
        /// product's price, both taken from GetPriceFromId.
        /// </summary>
        public bool IsPriceUponThreshold(ProductID productId)
        {
            float price = GetPriceFromId(productId);
            float threshold = GetThresholdPrice();
            return price >= threshold;
        }

        /// <summary>
        /// Builds an enum member name from the purchase prefix, the configured threshold value and
        /// the fixed suffix "_60", so a value of 30 looks up "&lt;prefix&gt;30_60". Enum.Parse
        /// throws if no such member exists.
        /// </summary>
        private ProductID GetThresholdId()
        {
            int percentage = ApplicationContainer.Instance.FeatureConfigManager.Config.InterstitialThresholdPrice;
            return (ProductID)Enum.Parse(typeof(ProductID),
                $"{ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PURCHASE_PREFIX}{percentage}_60");
        }

        private float GetThresholdPrice()
        {
            return GetPriceFromId(GetThresholdId());
        }

        /// <summary>
        /// A product with no receipt counts as not subscribed. Otherwise Unity IAP's
        /// SubscriptionManager decides, and only Result.True counts, so False and Unsupported both
        /// give false.
        /// </summary>
        private bool IsSubscribedTo(Product subscription)
        {
            if (subscription.receipt == null)
            {
                return false;
            }

            SubscriptionManager manager = new SubscriptionManager(subscription, null);
            SubscriptionInfo info = manager.getSubscriptionInfo();
            Result isSubscribed = info.isSubscribed();
            return isSubscribed == Result.True;
        }

        private bool IsSubscribedTo(ProductID productId)
        {
            // Before initialization and in debug mode, subscriptions are reported as absent.
            if (!m_isInitialized || IsDebugMode)
            {
                return false;
            }
            // First throws if no metadata entry has this ID.
            ProductMeta productMeta = m_productData.First(meta => meta.ProductID == productId);
            string storeSpecificId = string.Empty;
            Product product = Products.WithID(storeSpecificId);
            return IsSubscribedTo(product);
        }
    }

    /// <summary>
    /// Record of a product's enum ID, per-store IDs and product type. The fields are private and
    /// are set only by the constructor.
    /// </summary>
    [Serializable]
    public class ProductMeta
    {
        private ProductID _productID;
        private string _googleplayID;
        private string _appstoreID;
        private string _steamID;
        private ProductType _productType;

        public ProductID ProductID => _productID;
        public string GoogleplayID => _googleplayID;
        public string AppstoreID => _appstoreID;
        public string SteamID => _steamID;
        public ProductType ProductType => _productType;

        public ProductMeta(ProductID productId, string googleId, string appleId, string steamId, ProductType productType)
        {
            _productID = productId;
            _googleplayID = googleId;
            _appstoreID = appleId;
            _steamID = steamId;
            _productType = productType;
        }
    }
}
