/*
 * Runs a time-limited first-purchase offer with two types, Boosters and Crystals, whose persistent
 * state lives in GameState under keys made of a GlobalConst prefix plus the type name. Initialize
 * reads feature config and subscribes to the timer tick; PrepareOffers must follow. PrepareOffers
 * sets up the accumulated timers, ends both types once the offer time has passed, and starts
 * Crystals if it is new or may respawn. While a type is active, MultiplyCountIfNeeded scales
 * reward counts by its configured multiplier. A tick below one second ends both types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using ModestTree;

namespace Assets.Scripts.System.Tools.FirstPurchaseOffer
{
    public class FirstPurchaseOfferController
    {
        private bool m_isOfferEnabled; 
        private int m_crystalMultiplier = 1;
        private int m_moneyMultiplier = 1;
        private List<int> m_offerTimers = new List<int>();
        private int m_cooldownTime;
        /// <summary>
        /// In-memory flags that start false in every new instance, so IsOfferActive stays false
        /// until StartOfferIfNeeded sets a flag. Any type missing from this dictionary would throw
        /// in IsOfferActive.
        /// </summary>
        private Dictionary<FirstPurchaseOfferType, bool> m_isOfferStarted = new Dictionary<FirstPurchaseOfferType, bool>()
        {
            {FirstPurchaseOfferType.Boosters, false},
            {FirstPurchaseOfferType.Crystals, false}
        };

        public int CooldownTime => m_cooldownTime;
        
        /// <summary>
        /// Calling this more than once subscribes OnOfferTimerTick again, so each tick would be
        /// handled several times.
        /// </summary>
        public void Initialize()
        {
            var configModel = ApplicationContainer.Instance.FeatureConfigManager.Config;

            m_isOfferEnabled = configModel.FPOIsOfferEnabled;
            // Despite its name, m_crystalMultiplier receives FPOBoostersMultiplier and is returned
            // for Boosters, while m_moneyMultiplier receives FPOCrystalsMultiplier and is returned
            // for Crystals.
            m_crystalMultiplier = configModel.FPOBoostersMultiplier;
            m_moneyMultiplier = configModel.FPOCrystalsMultiplier;
            m_offerTimers = configModel.FPOOfferTimes;
            m_cooldownTime = configModel.FPOCooldownTime;
            
            InitEvents();
        }

        public void PrepareOffers()
        {
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_GENERATED, 1);
            // The accumulated timers are zeroed only when the action-time key does not yet exist,
            // so accumulated time carries over between calls.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY))
            {
                ResetOfferTimers();
            }
            // Both types end together once the stored action time reaches the offer time for the
            // Crystals start count.
            if (IsOfferTimeOver())
            {
                SetOfferOver(FirstPurchaseOfferType.Boosters);
                SetOfferOver(FirstPurchaseOfferType.Crystals);
            }
            // Only Crystals is started here, so within this class only the Crystals flag can
            // become true.
            StartOfferIfNeeded(FirstPurchaseOfferType.Crystals);
            ApplicationContainer.Instance.EventHolder.OnResetFirstMultiplierTimer();
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnFirstMultiplierTimerTickEvent += OnOfferTimerTick;
        }

        public void SetOfferPurchased(FirstPurchaseOfferType type)
        {
            // A purchase is recorded only while the type is active; once recorded, it blocks
            // Crystals from respawning.
            if (!IsOfferActive(type)) return;
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_PURCHASED_KEY + type;
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(key, 1);
            ApplicationContainer.Instance.EventHolder.OnUpdateCurrentActiveCouponRibbons();
        }

        private void SetOfferOver(FirstPurchaseOfferType type)
        {
            // The over state is persisted in GameState, while the started flag is cleared only in
            // memory.
            m_isOfferStarted[type] = false;
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_OVER_KEY + type;
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(key, 1);
            ApplicationContainer.Instance.EventHolder.OnUpdateCurrentActiveCouponRibbons();
        }

        private void ResetOfferOver(FirstPurchaseOfferType type)
        {
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_OVER_KEY + type;
            ApplicationContainer.Instance.DataBaseHolder.GameState.RemoveState(key);
            // Also removes the FIRST_PURCHASE_OFFER_SHOWN key along with the over key.
            ApplicationContainer.Instance.DataBaseHolder.GameState.RemoveState(ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SHOWN);
            ApplicationContainer.Instance.EventHolder.OnUpdateCurrentActiveCouponRibbons();
        }

        public bool IsOfferOver(FirstPurchaseOfferType type)
        {
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_OVER_KEY + type;
            return ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(key);
        }

        public bool IsOfferPurchased(FirstPurchaseOfferType type)
        {
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_PURCHASED_KEY + type;
            return ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(key);
        }

        public bool IsOfferAvailableForRespawn(FirstPurchaseOfferType type)
        {
            // Boosters never respawns. Crystals respawns only when it is over, the cooldown has
            // elapsed and it was never bought.
            switch (type)
            {
                case FirstPurchaseOfferType.Boosters:
                    return false;
                case FirstPurchaseOfferType.Crystals:
                    return IsOfferOver(type) && IsCooldownTimeOver() && !IsOfferPurchased(type);
                default:
                    return false;
            }
        }

        private void IncreaseOfferStartCount(FirstPurchaseOfferType type)
        {
            int count = GetOfferStartCount(type);
            count++;
            SetOfferStartCount(type, count);
        }

        /// <summary>
        /// Returns 0 when no start count has been stored.
        /// </summary>
        private int GetOfferStartCount(FirstPurchaseOfferType type)
        {
            int count = 0;
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_START_COUNT_KEY + type;
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(key))
            {
                count = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(key, 0);
            }
            return count;
        }

        private void SetOfferStartCount(FirstPurchaseOfferType type, int startCount)
        {
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_START_COUNT_KEY + type;
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(key, startCount);
        }

        /// <summary>
        /// Durations are in minutes and are indexed by how often the offer has respawned. With [60,
        /// 120, 240], a count of 0 gives 60, 1 gives 120 and 5 gives 240, the last entry. An empty
        /// list gives 0, which makes IsOfferTimeOver true immediately.
        /// </summary>
        public int GetOfferTime(FirstPurchaseOfferType type)
        {
            int time = 0;
            if (m_offerTimers.IsEmpty())
            {
                return time;
            }
            int count = GetOfferStartCount(type);
            time = count < m_offerTimers.Count ? m_offerTimers[count] : m_offerTimers.Last();
            return time;
        }

        private bool IsOfferTimeOver()
        {
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY;
            TimeSpan time = TimeSpan.FromMinutes(GetOfferTime(FirstPurchaseOfferType.Crystals));
            // The stored sum is in seconds and the configured time in minutes; for example, 3600
            // stored seconds against 60 minutes counts as over.
            return TimeSpan.FromSeconds(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(key, 0)) >= time;
        }
        
        private bool IsCooldownTimeOver()
        {
            string key = ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_COOLDOWN_TIME_KEY;
            TimeSpan time = TimeSpan.FromMinutes(m_cooldownTime);
            return TimeSpan.FromSeconds(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(key, 0)) >= time;
        }

        private void StartOfferIfNeeded(FirstPurchaseOfferType type)
        {
            if (!m_isOfferEnabled)
            {
                return;
            }
            // First run: a type that is neither bought nor over starts without increasing the
            // start count, so it gets the first duration.
            if (!IsOfferPurchased(type) && !IsOfferOver(type))
            {
                m_isOfferStarted[type] = true;
                ApplicationContainer.Instance.EventHolder.OnStartFirstMultiplierTimer();
                return;
            }
            // On respawn the start count is increased, so the next duration in the list is used.
            // The over and shown keys are cleared and both accumulated timers return to zero.
            if (IsOfferAvailableForRespawn(type))
            {
                m_isOfferStarted[type] = true;
                IncreaseOfferStartCount(type);
                ResetOfferOver(type);
                ResetOfferTimers();
                ApplicationContainer.Instance.EventHolder.OnStartFirstMultiplierTimer();
            }
        }

        private void ResetOfferTimers()
        {
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY, 0);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_COOLDOWN_TIME_KEY, 0);
        }

        public bool IsOfferActive(FirstPurchaseOfferType type)
        {
            // The type must be enabled, started in this session, not over and not purchased.
            return m_isOfferEnabled&&m_isOfferStarted[type] && !IsOfferOver(type) && !IsOfferPurchased(type);
        }

        public int GetMultiplyCoefficient(FirstPurchaseOfferType type)
        {
            if (!IsOfferActive(type))
            {
                // Returning 1 leaves counts unchanged, so MultiplyCountIfNeeded is a no-op for
                // inactive types; for example, 100 with an active Crystals multiplier of 2 gives
                // 200.
                return 1;
            }
            switch (type)
            {
                case FirstPurchaseOfferType.Boosters:
                    return m_crystalMultiplier;
                case FirstPurchaseOfferType.Crystals:
                    return m_moneyMultiplier;
                default:
                    return 1;
            }
        }

        public int MultiplyCountIfNeeded(int count, FirstPurchaseOfferType type)
        {
            return count * GetMultiplyCoefficient(type);
        }

        private void OnOfferTimerTick(TimeSpan span)
        {
            // Any span below one second, including a negative one, ends both types, even if only
            // Crystals was started, and refreshes the map offer view.
            if (span.TotalSeconds < 1.0d)
            {
                SetOfferOver(FirstPurchaseOfferType.Boosters);
                SetOfferOver(FirstPurchaseOfferType.Crystals);
                ApplicationContainer.Instance.EventHolder.OnUpdateMapOfferView();
            }
        }
    }
}
