/*
 * Holds one static, read-only subscription interval, given in minutes.
 */
namespace Assets.System.Tools.Purchases.PurchaseService.Internal.Configuration
{
	public class SubscriptionServiceConst
	{
		public static readonly int SUBSCRIPTION_INTERVAL_MINUTES = 10080;	// One week
	}
}
