/*
 * Tracks time-limited subscriptions by storing each product's NTP-based start time in GameState as
 * an invariant-culture string. A product counts as active until SUBSCRIPTION_INTERVAL_MINUTES
 * after that start. IsProductSubscribed also deletes the key once it has expired, while the other
 * queries only read it.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.System.Tools.Purchases.PurchaseService;
using Assets.System.Tools.Purchases.PurchaseService.Internal;
using Assets.System.Tools.Purchases.PurchaseService.Internal.Configuration;
using System;
using System.Globalization;

namespace Assets.Scripts.System.Tools.Purchases.PurchaseService
{
	public class SubscriptionService : ISubscriptionService
	{
		private readonly DataBaseHolder _databaseHolder;
		private readonly NTPDate _ntpDate;
		
		public SubscriptionService(DataBaseHolder dataBaseHolder)
		{
			_databaseHolder = dataBaseHolder;
			// The clock comes from the application container rather than from injection, so it
			// must exist before this service is constructed.
			_ntpDate = Singleton<ApplicationContainer>.Instance.NTPDate;
		}
        
		public void SetProductSubscribed(ProductID productID)
		{
			string key = GetSubscriptionKey(productID);
			// Buying again overwrites the start time, which restarts the period from now rather
			// than extending it.
			_databaseHolder.GameState.SetState(key, _ntpDate.Date.ToString(CultureInfo.InvariantCulture));
		}
        
		public bool IsProductSubscribed(ProductID productID)
		{
			string subscriptionKey = GetSubscriptionKey(productID);
			
			if (!_databaseHolder.GameState.HasKey(subscriptionKey))
			{
				return false;
			}
			
			DateTime currentDate = _ntpDate.Date;
			// A value that fails to parse leaves DateTime.MinValue, which counts as long expired
			// and is removed below.
			DateTime.TryParse(_databaseHolder.GameState.GetStateStringValue(subscriptionKey), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime subscritionDate);
			TimeSpan intervalSpan = TimeSpan.FromMinutes(SubscriptionServiceConst.SUBSCRIPTION_INTERVAL_MINUTES);
			
			if (currentDate >= subscritionDate + intervalSpan)
			{
				_databaseHolder.GameState.RemoveState(subscriptionKey);
				return false;
			}
			
			return true;
		}

		public bool IsDateInSubscriptionPeriod(ProductID productID, DateTime date)
		{
			string subscriptionKey = GetSubscriptionKey(productID);
			
			if (!_databaseHolder.GameState.HasKey(subscriptionKey))
			{
				return false;
			}
			DateTime.TryParse(_databaseHolder.GameState.GetStateStringValue(subscriptionKey), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime subscritionDate);
			
			DateTime endDate = subscritionDate + TimeSpan.FromMinutes(SubscriptionServiceConst.SUBSCRIPTION_INTERVAL_MINUTES);

			// Both ends are inclusive, and the stored key is left untouched even when the period
			// has passed.
			return date >= subscritionDate && date <= endDate;
		}

		public TimeSpan GetSubscriptionEndTime(ProductID productId)
		{
			string subscriptionKey = GetSubscriptionKey(productId);
			
			if (!_databaseHolder.GameState.HasKey(subscriptionKey))
			{
				return TimeSpan.Zero;
			}

			DateTime.TryParse(_databaseHolder.GameState.GetStateStringValue(subscriptionKey), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime subscritionDate);
			DateTime currentDate = _ntpDate.Date;

			// The result is not clamped. With a 60-minute interval, a start 45 minutes ago gives
			// 15 minutes, and a start 70 minutes ago gives minus 10 minutes.
			TimeSpan endTime = subscritionDate + TimeSpan.FromMinutes(SubscriptionServiceConst.SUBSCRIPTION_INTERVAL_MINUTES) - currentDate;
			return endTime;
		}

		private string GetSubscriptionKey(ProductID productID)
		{
			// The key is the enum name plus a suffix, such as
			// RoyalSubscription1_subscription_datetime.
			return $"{productID}_subscription_datetime";
		}
	}
}
