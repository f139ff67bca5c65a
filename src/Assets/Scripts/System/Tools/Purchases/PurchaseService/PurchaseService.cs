/*
 * Sells products through the Xsolla SDK and answers price and currency queries from a catalog it
 * loads itself. Initialize loads two catalog pages into _storeItems and preloads a hidden web
 * browser. BuyProductID then fakes a successful order in debug mode, buys at once when logged in,
 * or otherwise queues the purchase in _onLoginSucces and logs in first. A successful order reaches
 * OnPurchaseSuccess, which maps the SKU back to product metadata, records subscriptions and
 * purchase history, then runs either the caller's _onFinish callback or the built-in offer
 * handling. Each of the two fields holds only one pending request, so a newer call replaces an
 * older one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.System.Tools.Purchases.PurchaseService;
using Assets.System.Tools.Purchases.PurchaseService.Internal;
using Cysharp.Threading.Tasks;
using ModestTree;
using UnityEngine;
using UnityEngine.Purchasing;
using Xsolla.Catalog;
using Xsolla.Core;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.System.Tools.Purchases.PurchaseService
{
    public class PurchaseService : IPurchaseService, IDisposable
    {
        /// <summary>
        /// Callback of the current purchase. BuyProductID sets it, and OnPurchaseSuccess clears it
        /// after running it once; a new purchase overwrites it.
        /// </summary>
        private Action _onFinish;
        /// <summary>
        /// Action to run once login succeeds, normally the queued BuyProduct. It is cleared on
        /// success or cancel but kept across login-error retries.
        /// </summary>
        private Action _onLoginSucces;
        
        private readonly ISubscriptionService _subscriptionService;
        /// <summary>
        /// Copied from the purchase controller in Initialize; it stays false until then.
        /// </summary>
        private bool _isDebugMode;
        /// <summary>
        /// Browser object found by name after warmup. Its Canvas stays hidden until login or
        /// purchase needs it, and Unity's object truth test guards each use.
        /// </summary>
        private GameObject _browserInstance;
        private bool _isLoggedIn;
		
        /// <summary>
        /// Resolved through the application container on every access, not cached.
        /// </summary>
        private PurchaseController _purchaseController => Singleton<ApplicationContainer>.Instance.PurchaseController;
        public ISubscriptionService SubscriptionService => _subscriptionService;

        /// <summary>
        /// SKU catalog filled asynchronously by the catalog callbacks. It is empty until the first
        /// page arrives, so price and currency lookups return defaults before then.
        /// </summary>
        private List<StoreItem> _storeItems = new();

        public PurchaseService(ISubscriptionService subscriptionService)
        {
            _subscriptionService = subscriptionService;
        }
		
        public void Initialize()
        {
            _isDebugMode = _purchaseController.IsDebugMode;
			
            // Requests two pages of 50 items at offsets 0 and 50, so at most the first 100 catalog
            // items load. Both responses append to the same list.
            XsollaCatalog.GetCatalog(OnItemsRequestSuccess, OnError, 50, 0, null, null, "long_description");
            XsollaCatalog.GetCatalog(OnItemsRequestSuccess, OnError, 50, 50, null, null, "long_description");
            BrowserWarmup();
        }

        private void LoginToXSolla()
        {
            // A saved token logs in without UI. Otherwise the browser canvas is shown and the
            // login widget opens, and its three callbacks lead to success, retry and cancel.
            if (!Xsolla.Auth.XsollaAuth.AuthViaSavedToken())
            {
                if (_browserInstance)
                {
                    _browserInstance.GetComponent<Canvas>().enabled = true;
                }

                Xsolla.Auth.XsollaAuth.AuthWithXsollaWidget(
                    OnAuthenticationSuccess, OnLoginError, OnLoginCanceled);
            }
            else
            {
                OnAuthenticationSuccess();
            }
        }

        private void OnAuthenticationSuccess()
        {
            // Invokes, then clears, the pending action so that a later login does not replay an
            // old purchase.
            _isLoggedIn = true;
            _onLoginSucces?.Invoke();
			
            _onLoginSucces = null;
        }

        private void BrowserWarmup()
        {
            // Opens the payment page in the background to preload it, then hides the browser's
            // Canvas. Find relies on Open having already created a GameObject with that name.
            Xsolla.Core.XsollaWebBrowser.Open("https://secure.xsolla.com/paystation4/ru/cache-warmup", false);
            _browserInstance = GameObject.Find("XsollaWebBrowser");
            _browserInstance.GetComponent<Canvas>().enabled = false;
        }

        private void OnItemsRequestSuccess(StoreItems storeItems)
        {
            // Items without a price are skipped, and this is the only place items are added, so
            // GetStoreProduct never returns a priceless item.
            foreach (var storeItem in storeItems.items)
            {
                if (storeItem.price == null)
                {
                    continue;
                }

                _storeItems.Add(storeItem);
            }
        }
		
        private void OnPurchaseSuccess(OrderStatus status)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
            // Only the first item of the order is used. Its SKU is matched to ProductData by
            // SteamID, so every sold SKU needs a ProductMeta entry.
            OrderItem orderItem = status.content.items.First();
            string skuId = orderItem.sku;
            ProductMeta productMeta = GetProductMeta(skuId);

            ProductID productID = productMeta.ProductID;

            // Subscriptions get a start timestamp through the subscription service before the
            // history entry is written.
            if (productMeta.ProductType == ProductType.Subscription)
            {
                _subscriptionService.SetProductSubscribed(productID);
            }

            // Takes the price from the catalog, or from the debug price table in debug mode, and
            // falls back to 0 when the item is unknown.
            float productPrice = GetPrice(productID);

            _purchaseController.AddPurchaseToHistory(new PurchaseHistoryElement
            {
                DateTime = DateTime.Now,
                Price = productPrice
            });

            Singleton<ApplicationContainer>.Instance.EventHolder.ResetCooldownIfNeeded();

            // When there is a caller callback, the bundle is applied, listeners are notified and
            // the method returns. The special-offer and beginner-offer handling below therefore
            // runs only for purchases started without a callback; the first BuyProductID overload
            // always passes one.
            if (_onFinish != null)
            {
                Singleton<ApplicationContainer>.Instance.PurchaseBundleHandler.ApplyBundlePurchase(productID, false);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnProductPurchased(productID);
                _onFinish.Invoke();
                _onFinish = null;
                return;
            }
            else
            {
                // Offer products are recognised by the substring SpecialOffer in the enum member's
                // name.
                if (productID.ToString().Contains("SpecialOffer"))
                {
                    Singleton<ApplicationContainer>.Instance.PersonalOfferController.OfferModelPurchased(productID);
                }
            }

            // For the beginner offer, marks its popup as over, fires the finish and map events,
            // then persists and starts the personal-offer pre-cooldown.
            if (productID == ProductID.BeginersOffer)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                    Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_POPUP_OVER_KEY,
                    1);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnTriggerBeginnerOfferFinish();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnMapActive();

                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                    Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED,
                    1);
                Singleton<ApplicationContainer>.Instance.PersonalOfferController.InitPreCooldown();
            }
        }

        private void OnError(Error error)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
            Debug.LogError("!!! Error: " + error.errorMessage);
            Console.LOG("!!! Error: " + error.errorMessage);
        }

        private async void OnLoginError(Error error)
        {
            Debug.LogError("!!! Login Error: " + error.errorMessage);
            Console.LOG("!!! Login Error: " + error.errorMessage);

            // Waits 200 ms and retries login with no limit. The purchase queued in _onLoginSucces
            // stays, so it runs after a later success.
            await UniTask.Delay(TimeSpan.FromMilliseconds(200));

            LoginToXSolla();
        }

        private async void OnLoginCanceled()
        {
            // Cancelling login closes the pending window and drops the queued purchase.
            OnPurchaseCancelled(null);
            _onLoginSucces = null;
        }
		
        public void BuyProductID(ProductID productId, Action<OfferModel, List<Sprite>, List<int>, Action> onFinish, OfferModel model, List<Sprite> rewardSprites,
            List<int> rewardCountList, Action onPurchase)
        {
            // Wraps the offer-specific callback in a plain Action that captures the model and
            // rewards, so the shared purchase path can invoke it without knowing its arguments.
            Action onPurchaseCallback = () => { onFinish?.Invoke(model, rewardSprites, rewardCountList, onPurchase); };

            BuyProductID(productId, onPurchaseCallback);
        }
		
        public void BuyProductID(ProductID productId, Action onFinish, bool isTestMode = false)
        {
            // GetSku needs the product to be present in ProductData; the SteamID field it returns
            // serves as the Xsolla SKU. _onFinish is assigned before any branch runs.
            string sku = GetSku(productId);
            _onFinish = onFinish;

            // A local function captures the SKU, so the same purchase can run now or later from
            // _onLoginSucces.
            void BuyProduct()
            {
                Console.LOG("Xsolla go to buy with sku: " + sku);
                
                if (_browserInstance)
                {
                    _browserInstance.GetComponent<Canvas>().enabled = true;
                }

                // Success, error and cancel all close the pending window; only success reaches the
                // product logic.
                XsollaCatalog.Purchase(
                    sku,
                    OnPurchaseSuccess, OnError, OnPurchaseCancelled
                );
            }

            // Debug mode builds an order that holds just the SKU and completes it synchronously,
            // with no network call and no login.
            if (_isDebugMode)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                OrderStatus orderStatus = new()
                {
                    content = new OrderContent()
                    {
                        items = new OrderItem[]
                        {
                            new()
                            {
                                sku = sku
                            }
                        }
                    }
                };

                OnPurchaseSuccess(orderStatus);
            }
            else if (_isLoggedIn)
            {                
                BuyProduct();
            }
            else
            {
                // Overwrites any earlier queued purchase, so only the latest one runs after login.
                _onLoginSucces = BuyProduct;
                LoginToXSolla();
            }
        }

        public string GetCurrency(ProductID productID)
        {
            if (_isDebugMode)
            {
                return "USD";
            }

            string sku = GetSku(productID);
            StoreItem storeItem = GetStoreProduct(sku);

            // Null when the catalog has no item for the SKU, including before it has loaded.
            return storeItem?.price.currency;
        }

        public float GetPrice(ProductID productID)
        {
            if (_isDebugMode)
            {
                // Debug prices come from the GlobalConst PRODUCT_PRICES table, or 0 when the
                // product is absent.
                if (!Singleton<ApplicationContainer>.Instance.GlobalConst.PRODUCT_PRICES.ContainsKey(productID))
                {
                    return 0f;
                }
                return Singleton<ApplicationContainer>.Instance.GlobalConst.PRODUCT_PRICES[productID];
            }
            
            string sku = GetSku(productID);
            StoreItem storeItem = GetStoreProduct(sku);

            // Outside debug mode, returns 0 when the catalog is not loaded yet or lacks the SKU.
            return storeItem?.price.GetAmount() ?? 0f;
        }

        private string GetSku(ProductID productID)
        {
            ProductMeta productMeta = GetProductMeta(productID);
            return productMeta.SteamID;
        }
		
        private StoreItem GetStoreProduct(string sku)
        {
            if (_storeItems.IsEmpty())
            {
                return null;
            }

            return _storeItems.Find(item => item.sku == sku);
        }

        private ProductMeta GetProductMeta(string sku)
        {
            // SteamID holds the store SKU for lookups in both directions; Find returns null when
            // no entry matches.
            return _purchaseController.ProductData.Find(product => product.SteamID == sku);
        }
		
        private ProductMeta GetProductMeta(ProductID productID)
        {
            return _purchaseController.ProductData.Find(product => product.ProductID == productID);
        }

        /// <summary>
        /// orderData is not read; the login-cancel path passes null.
        /// </summary>
        private void OnPurchaseCancelled(OrderData orderData)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
        }

        public float GetThresholdPrice()
        {
            return 1000;
        }

        public void Dispose()
        {
        }
    }
}
