/*
 * Per-product subscription contract: mark a product subscribed and query that flag. Check whether
 * a date falls in its subscription period, and get its subscription end time as a TimeSpan.
 */
using System;
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.Tools.Purchases.PurchaseService
{
    public interface ISubscriptionService
    {
        void SetProductSubscribed(ProductID productID);
        bool IsProductSubscribed(ProductID productID);
        bool IsDateInSubscriptionPeriod(ProductID productID, DateTime date);
        TimeSpan GetSubscriptionEndTime(ProductID productId);
    }
}
