// Stand-in for Unity In-App Purchasing (UnityEngine.Purchasing), a billing service that is not rebuilt: the types the scripts name; StandInStore answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products;

        internal ProductCollection(IEnumerable<Product> products) => m_Products = products.ToList();

        /// <summary>The product whose id or store id is the given one, else null.</summary>
        public Product WithID(string id) =>
            m_Products.FirstOrDefault(p => p.definition.id == id) ?? m_Products.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public enum Result { True, False, Unsupported }

    /// <summary>Reads a subscription from the product's receipt: it is subscribed while the store holds a paid receipt for it.</summary>
    public class SubscriptionManager
    {
        private readonly Product m_Product;

        public SubscriptionManager(Product product, string intro_json) => m_Product = product;

        public SubscriptionInfo getSubscriptionInfo()
        {
            if (m_Product.definition.type != ProductType.Subscription)
                throw new InvalidOperationException("Not a subscription product: " + m_Product.definition.id);
            return new SubscriptionInfo(!string.IsNullOrEmpty(m_Product.receipt));
        }
    }

    public class SubscriptionInfo
    {
        private readonly bool m_Subscribed;

        internal SubscriptionInfo(bool subscribed) => m_Subscribed = subscribed;

        public Result isSubscribed() => m_Subscribed ? Result.True : Result.False;
    }

    /// <summary>
    /// The stand-in's store (Unity's is a billing service and is not rebuilt): it lists the products it is given
    /// and answers each purchase on a later frame through the listener's OnPurchaseFailed with PaymentDeclined,
    /// unpaid. Restoring transactions finds none.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>
        /// TEST ONLY: set by a test's own call to make the next purchase paid (answered through ProcessPurchase).
        /// Nothing else may set it; the store resets it when it uses it.
        /// </summary>
        public static bool ApproveNextPurchaseForTest;

        private readonly IStoreListener m_Listener;
        private int m_NextTransaction;

        public StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            m_Listener = listener;
            products = new ProductCollection(definitions.Select(d =>
                new Product(d, new ProductMetadata("\u2014", "", 0m))));
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            EngineLoop.BeforeUpdate += Answer;

            void Answer()
            {
                EngineLoop.BeforeUpdate -= Answer;
                if (product == null || products.WithID(product.definition.id) != product)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (ApproveNextPurchaseForTest)
                {
                    ApproveNextPurchaseForTest = false;
                    product.transactionID = "standin-" + (++m_NextTransaction);
                    product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true);
    }
}
