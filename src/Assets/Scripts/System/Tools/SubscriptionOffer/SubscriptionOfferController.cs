/*
 * Runs a subscription offer: it decides whether to show the offer, buys the product, grants the
 * sign-up rewards and a repeating crystal reward. Whether the player is subscribed is cached in
 * m_isOfferSubscribed and refreshed from the purchase service in Initialize, after each purchase,
 * and, when the feature is enabled, on the purchase-controller-initialized and date-shift events.
 * The crystal cooldown is a timestamp string in game state, written and parsed with the invariant
 * culture so the two always agree. Current times come from the NTP date.
 */
using System;
using System.Globalization;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools.Purchases.PurchaseService;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.System.Tools.SubscriptionOffer.Internal.Configuration;
using Assets.System.Tools.Purchases.PurchaseService.Internal.Configuration;
using I2.Loc;


namespace Assets.Scripts.System.Tools.SubscriptionOffer
{
    public class SubscriptionOfferController : ISubscriptionOfferController, IDisposable
    {
        private readonly DataBaseHolder _dataBaseHolder;
        private readonly EventHolder _eventHolder;
        private readonly FeatureConfigManager _featureConfigManager;
        private readonly IPurchaseService _purchaseService;

        private bool m_isOfferSubscribed;
        private bool m_isDebugSubscriptionPurchased;

        /// <summary>
        /// The single product this controller checks, buys and prices.
        /// </summary>
        private ProductID _subscriptionProduct = ProductID.SubscriptionOffer1;

        public SubscriptionOfferController(DataBaseHolder dataBaseHolder, FeatureConfigManager featureConfigManager,
            EventHolder eventHolder, IPurchaseService purchaseService)
        {
            _dataBaseHolder = dataBaseHolder;
            _eventHolder = eventHolder;
            _featureConfigManager = featureConfigManager;
            _purchaseService = purchaseService;
        }

        /// <summary>
        /// The status is read even when the feature is off, so IsOfferSubscribed stays correct.
        /// Events are hooked only when it is on.
        /// </summary>
        public void Initialize()
        {
            UpdateSubscriptionStatus();
            if (_featureConfigManager.Config.SubscriptionOfferIsEnabled == false) return;
            InitEvents();
        }

        private void InitEvents()
        {
            _eventHolder.OnPurchaseControllerInitializedEvent += UpdateSubscriptionStatus;
            _eventHolder.OnDateShiftEvent += UpdateSubscriptionStatus;
        }

        /// <summary>
        /// Removing a handler that was never added does nothing, so this is harmless when
        /// Initialize skipped InitEvents.
        /// </summary>
        private void DisposeEvents()
        {
            if (_eventHolder != null)
            {
                _eventHolder.OnPurchaseControllerInitializedEvent -= UpdateSubscriptionStatus;
                _eventHolder.OnDateShiftEvent -= UpdateSubscriptionStatus;
            }
        }


        /// <summary>
        /// All three conditions must hold. With the feature on and no subscription, 5 completed
        /// levels gives false and 6 gives true.
        /// </summary>
        public bool IsOfferAvailable()
        {
            return _featureConfigManager.Config.SubscriptionOfferIsEnabled 
                   && _dataBaseHolder.LevelDataController.GetLevelCountComplete() >= SubscriptionOfferConst.START_LEVEL 
                   && !m_isOfferSubscribed;
        }

        public bool IsOfferSubscribed()
        {
            return m_isOfferSubscribed;
        }

        public void Dispose()
        {
            DisposeEvents();
        }

        public void UpdateSubscriptionStatus()
        {
            m_isOfferSubscribed = _purchaseService.SubscriptionService.IsProductSubscribed(_subscriptionProduct);
        }

        /// <summary>
        /// Grants the sign-up rewards: unlimited energy for the subscription interval converted
        /// from minutes to hours, plus 10000 crystals. It then sets the subscribed-once flag and
        /// refreshes the cached status.
        /// </summary>
        public void OnSubscribed()
        {
            Singleton<ApplicationContainer>.Instance.EnergyController
                .EnergyUnlimitedValueActivate(SubscriptionServiceConst.SUBSCRIPTION_INTERVAL_MINUTES / 60);
            
            _dataBaseHolder.Profiles.AddCrystal(SubscriptionOfferConst.SUBSCRIBE_CRYSTALS_COUNT);
            _dataBaseHolder.GameState.SetState(SubscriptionOfferConst.SUBSCRIBED_ONCE_KEY, 1);
            UpdateSubscriptionStatus();
        }

        public void SubscribeOffer(Action onFinish)
        {
            // onFinish is invoked only from the success callback, after OnSubscribed has granted
            // the rewards.
            Action finishCached = onFinish;
            Action onSuccessPurchase = () =>
            {
                OnSubscribed();
                finishCached?.Invoke();
            };
            _purchaseService.BuyProductID(_subscriptionProduct, onSuccessPurchase);
        }

        /// <summary>
        /// Returns false while not subscribed, and true if no reward time was ever stored.
        /// Otherwise the cooldown must have strictly passed: a reward at 10:00 becomes available
        /// again only after 10:00 the next day. If the stored string fails to parse, lastRewardTime
        /// is DateTime.MinValue, so the reward counts as available.
        /// </summary>
        public bool IsCrystalRewardAvailable()
        {
            if (!m_isOfferSubscribed)
                return false;

            string key = SubscriptionOfferConst.CRYSTALS_REWARD_DATETIME_KEY;
            
            if (!_dataBaseHolder.GameState.HasKey(key))
                return true;

            var currentDateTime = Singleton<ApplicationContainer>.Instance.NTPDate.Date;
            DateTime.TryParse(_dataBaseHolder.GameState.GetStateStringValue(key), CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var lastRewardTime);

            return currentDateTime > (lastRewardTime +
                                      TimeSpan.FromMinutes(SubscriptionOfferConst.CRYSTAL_REWARD_COOLDOWN_MINUTES));
        }

        /// <summary>
        /// Does not check IsCrystalRewardAvailable itself. The order is: add the crystals, store
        /// the reward time, signal the inventory counter change, then register and display the
        /// reward. onFinish runs through the reward display.
        /// </summary>
        public void RewardCrystals(Action onFinish)
        {
            var count = SubscriptionOfferConst.DAILY_CRYSTALS_COUNT;
            _dataBaseHolder.Profiles.AddCrystal(count);

            SetCrystalsRewarded();

            _eventHolder.OnInventoryCounterChanged();
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler
                .RegisterNewReward(ItemRewardType.Crystal, count.ToString());
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, onFinish);
        }

        private void SetCrystalsRewarded()
        {
            // Stored with the invariant culture so the TryParse calls read it back regardless of
            // device locale.
            var curDateTime = Singleton<ApplicationContainer>.Instance.NTPDate.Date;
            _dataBaseHolder.GameState.SetState(SubscriptionOfferConst.CRYSTALS_REWARD_DATETIME_KEY,
                curDateTime.ToString(CultureInfo.InvariantCulture));
        }

        public TimeSpan GetTimeForSubscriptionEnd()
        {
            return _purchaseService.SubscriptionService.GetSubscriptionEndTime(_subscriptionProduct);
        }

        /// <summary>
        /// Time left until the next crystal reward, which is negative once the cooldown has passed.
        /// A last reward at 08:00 and a current time of 20:00 give 12 hours.
        /// </summary>
        public TimeSpan GetTimeForNextReward()
        {
            var key = SubscriptionOfferConst.CRYSTALS_REWARD_DATETIME_KEY;
            var currentDateTime = Singleton<ApplicationContainer>.Instance.NTPDate.Date;
            DateTime.TryParse(_dataBaseHolder.GameState.GetStateStringValue(key), CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var lastRewardTime);

            return lastRewardTime + TimeSpan.FromMinutes(SubscriptionOfferConst.CRYSTAL_REWARD_COOLDOWN_MINUTES) - currentDateTime;
        }

        /// <summary>
        /// Produces text such as "4.99 USD / " followed by the translated period word.
        /// </summary>
        public string GetOfferPriceString()
        {
            var price = _purchaseService.GetPrice(_subscriptionProduct);
            var currencyCode = _purchaseService.GetCurrency(_subscriptionProduct);
            var subscriptionPeriod = LocalizationManager.GetTranslation("common/week_text");

            return string.Format("{0} {1} / {2}", price, currencyCode, subscriptionPeriod);
        }

        /// <summary>
        /// Only the presence of the key matters; the stored value is ignored.
        /// </summary>
        public bool IsSubscribedOnce()
        {
            return _dataBaseHolder.GameState.HasKey(SubscriptionOfferConst.SUBSCRIBED_ONCE_KEY);
        }
    }
}
