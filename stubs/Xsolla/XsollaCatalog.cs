// Stand-in for the Xsolla SDK (Xsolla.Catalog): the store's catalog is on a server that is not here, and every purchase answers unpaid
// (its browser closes, onCancel) unless a test set XsollaStandIn.ApproveNextPurchaseForTest.
using System;
using System.Globalization;
using Xsolla.Core;

namespace Xsolla.Catalog
{
    public class Price
    {
        public string amount;
        public string currency;

        public float GetAmount() => float.TryParse(amount, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
    }

    public class StoreItem
    {
        public string sku;
        public Price price;
    }

    public class StoreItems
    {
        public StoreItem[] items;
    }

    public static class XsollaCatalog
    {
        public static void GetCatalog(Action<StoreItems> onSuccess, Action<Error> onError, int limit = 50, int offset = 0,
            string locale = null, string country = null, string additionalFields = null)
        {
            // Paging, locale, country and additionalFields are ignored; every call fails on a
            // later frame instead of fetching store items.
            StandInServer.Later(() => onError?.Invoke(new Error { errorMessage = "the catalog can't be reached (no store server here)" }));
        }

        public static void Purchase(string sku, Action<OrderStatus> onSuccess, Action<Error> onError, Action<OrderData> onBrowseClosed)
        {
            // Unlike the SDK, no payment page or XsollaWebBrowser is opened before this answer.
            StandInServer.Later(() =>
            {
                if (string.IsNullOrEmpty(sku))
                {
                    onError?.Invoke(new Error { errorMessage = "no sku" });
                }
                else if (XsollaStandIn.ApproveNextPurchaseForTest)
                {
                    XsollaStandIn.ApproveNextPurchaseForTest = false;
                    onSuccess?.Invoke(new OrderStatus { content = new OrderContent { items = new[] { new OrderItem { sku = sku } } } });
                }
                else
                {
                    UnityEngine.Debug.Log("[Xsolla] order for " + sku + " closed unpaid");
                    onBrowseClosed?.Invoke(new OrderData());
                }
            });
        }
    }
}
