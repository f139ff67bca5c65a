/*
 * Tracks rate-limited reward triggers and runs reward flows that are paid in crystals or free.
 * Initialize fills a dictionary from MotivationTriggerType to a trigger object, and each trigger
 * keeps its cooldown timestamps in GameState so charges survive restarts. The query methods read
 * charge counts and recharge times through that dictionary. A ShowRewardedAD or LaunchFreeTrigger
 * call stores its callbacks in shared fields and checks for a charge; TryToInvoke then debits
 * crystals (unless free) and fires start, reward and close in that order, and for typed triggers
 * the charge itself is debited inside the start callback. Only one request's callbacks are held at
 * a time, and each call overwrites the previous ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.ShopWindow;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class MotivationADSHolder
    {
        /// <summary>
        /// Models a clip of m_CLIP_SIZE independent slots, each with its own stored timestamp. A
        /// slot is ready when its timestamp is older than the recharge duration in minutes, and the
        /// charge count is the number of ready slots plus any testing charge.
        /// </summary>
        private class ShellMotivationTrigger : IMotivationTrigger
        {
            /// <summary>
            /// A value of 0 means use the global default, a negative value means no cooldown, and
            /// anything else is minutes; it is set by the three-argument constructor or by
            /// ChangeDuration.
            /// </summary>
            private float m_CUSTOM_RECHARGE_DURATION;

            private readonly int m_CLIP_SIZE = 3;

            /// <summary>
            /// Formatted with the trigger type name and the slot index, giving one stored timestamp
            /// string per slot.
            /// </summary>
            private readonly string m_TIME_KEY = "ADSTrigger_{0}_shell_{1}_timeKey";

            /// <summary>
            /// Cached result of the last recount, including the testing charge.
            /// </summary>
            private int m_charges;

            /// <summary>
            /// Holds either 0 or 1, and UpdateChargesCount adds it on top of the counted ready
            /// slots.
            /// </summary>
            private int m_testingCharges;

            /// <summary>
            /// Minutes, because callers compare it with TotalMinutes. Zero picks the paid or free
            /// global constant by paying status at session start, and a negative value is clamped
            /// to 0. Example: a custom 1440 makes a used slot ready again 24 hours later.
            /// </summary>
            private float m_RECHARGE_DURATION
            {
                get
                {
                    if (m_CUSTOM_RECHARGE_DURATION == 0f)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart)
                        {
                            return Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_RECHARGE_DURATION;
                        }

                        return Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_RECHARGE_DURATION_PAID;
                    }

                    if (m_CUSTOM_RECHARGE_DURATION < 0f)
                    {
                        return 0f;
                    }

                    return m_CUSTOM_RECHARGE_DURATION;
                }
            }

            public MotivationTriggerType Type { get; private set; }

            /// <summary>
            /// Keeps the default clip of 3 and a custom duration of 0, so the global recharge
            /// constant applies.
            /// </summary>
            public ShellMotivationTrigger(MotivationTriggerType type)
            {
                Type = type;

                // The recount builds its storage keys from Type, so Type has to be assigned before
                // this call.
                UpdateChargesCount();
            }

            /// <summary>
            /// The custom duration stays 0 here, so the global recharge constant applies.
            /// </summary>
            public ShellMotivationTrigger(MotivationTriggerType type, int clipsize)
            {
                Type = type;
                m_CLIP_SIZE = clipsize;

                UpdateChargesCount();
            }

            public ShellMotivationTrigger(MotivationTriggerType type, int clipsize, float rechargeDuration)
            {
                Type = type;
                m_CLIP_SIZE = clipsize;

                m_CUSTOM_RECHARGE_DURATION = rechargeDuration;

                UpdateChargesCount();
            }

            /// <summary>
            /// Recounts from storage on every call, so slots that recharged since the last call are
            /// included.
            /// </summary>
            public int GetCharges()
            {
                UpdateChargesCount();

                return m_charges;
            }

            public bool DebitCharge()
            {
                UpdateChargesCount();

                // m_charges includes the testing charge, so this check can pass with no ready
                // slot; the loop then finds none and the method returns false.
                if (m_charges >= 1)
                {
                    DateTime time;
                    // Takes the first ready slot in index order. Example: clip 3, duration 60,
                    // slot 0 used 10 minutes ago and slot 1 never used, so slot 1 is chosen.
                    for (int i = 0; i < m_CLIP_SIZE; i++)
                    {
                        // A missing or unparsable value leaves time at DateTime.MinValue, so that
                        // slot counts as ready.
                        DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(string.Format(m_TIME_KEY, Type.ToString(), i)), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);

                        if ((DateTime.UtcNow - time).TotalMinutes > m_RECHARGE_DURATION)
                        {
                            m_charges--;
                            // Stamping the slot with the current UTC time starts its cooldown;
                            // invariant culture lets the TryParse calls read it back the same way
                            // under any device locale.
                            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(string.Format(m_TIME_KEY, Type.ToString(), i), DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Recounts ready slots and overwrites m_charges. Example: clip 3, duration 60, slots
            /// stamped 10 and 90 minutes ago plus one empty slot give a count of 2.
            /// </summary>
            private void UpdateChargesCount()
            {
                m_charges = 0;
                DateTime time;
                for (int i = 0; i < m_CLIP_SIZE; i++)
                {
                    if (Type == MotivationTriggerType.RewardHint)
                    {
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(string.Format(m_TIME_KEY, Type.ToString(), i));
                    }
                    DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(string.Format(m_TIME_KEY, Type.ToString(), i)), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);

                    if ((DateTime.UtcNow - time).TotalMinutes > m_RECHARGE_DURATION)
                    {
                        m_charges++;
                    }
                }
                m_charges += m_testingCharges;
            }

            /// <summary>
            /// Deleting the stamps makes every slot parse as MinValue and so count as ready; the
            /// next recount gives the full clip plus any testing charge.
            /// </summary>
            public void RestoreCharges()
            {
                for (int i = 0; i < m_CLIP_SIZE; i++)
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(string.Format(m_TIME_KEY, Type.ToString(), i));
                }
                m_charges = m_CLIP_SIZE;
            }

            /// <summary>
            /// Among slots still cooling down, takes the oldest stamp and returns the time left
            /// until it recharges. Example: duration 60, slots stamped 10 and 30 minutes ago, so
            /// the 30-minute one wins and 30 minutes remain. Returns zero when no slot is cooling.
            /// </summary>
            public TimeSpan TimeToRecharge()
            {
                DateTime time;
                DateTime minTime = DateTime.MaxValue;
                for (int i = 0; i < m_CLIP_SIZE; i++)
                {
                    DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(string.Format(m_TIME_KEY, Type.ToString(), i)), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
                    DateTime toMinutes = time + TimeSpan.FromMinutes(m_RECHARGE_DURATION);

                    if (time < minTime && DateTime.UtcNow < toMinutes)
                    {
                        minTime = time;
                    }
                }

                if (minTime != DateTime.MaxValue)
                {
                    return minTime + TimeSpan.FromMinutes(m_RECHARGE_DURATION) - DateTime.UtcNow;
                }

                return TimeSpan.Zero;
            }

            /// <summary>
            /// Assigns rather than increments, so repeated calls still add only one charge.
            /// </summary>
            public void AddTestingCharge()
            {
                m_testingCharges = 1;
            }

            public void RemoveTestingCharge()
            {
                m_testingCharges = 0;
            }
            /// <summary>
            /// Takes effect on the next read because m_RECHARGE_DURATION is evaluated each time;
            /// passing 0 returns to the global constant.
            /// </summary>
            public void ChangeDuration(float duration)
            {
                m_CUSTOM_RECHARGE_DURATION = duration;
            }
        }

        /// <summary>
        /// Models one shared cooldown window: a single timestamp plus a stored remaining count.
        /// When the window has expired, the count refills to m_CLIP_SIZE; otherwise the stored
        /// count is used.
        /// </summary>
        private class ClipMotivationTrigger : IMotivationTrigger
        {
            private readonly int m_CLIP_SIZE = 1;

            private readonly string m_COUNT_KEY = "ADSTrigger_{0}_countKey";

            private readonly string m_TIME_KEY = "ADSTrigger_{0}_timeKey";

            private int m_charges;

            private int m_testingCharges;

            /// <summary>
            /// Minutes, fixed at construction from the current paying status: 24 for paying users,
            /// 3 otherwise.
            /// </summary>
            private float m_RECHARGE_DURATION = ((!Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUser) ? 3 : 24);

            public MotivationTriggerType Type { get; private set; }

            public ClipMotivationTrigger(MotivationTriggerType type)
            {
                Type = type;
                UpdateChargesCount();
            }

            public int GetCharges()
            {
                UpdateChargesCount();
                return m_charges;
            }

            /// <summary>
            /// Persists the decremented count, and stamps the time only if the previous window has
            /// expired. The window therefore starts at the first debit after a refill, and later
            /// debits inside it do not extend it. Example: clip 1, duration 3, a debit at minute 0
            /// stores count 0 and stamp 0; GetCharges reads 0 until minute 3, then refills to 1.
            /// </summary>
            public bool DebitCharge()
            {
                UpdateChargesCount();

                if (m_charges >= 1)
                {
                    m_charges--;
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(string.Format(m_COUNT_KEY, Type.ToString()), m_charges);

                    DateTime time;
                    DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(string.Format(m_TIME_KEY, Type.ToString())), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);

                    if ((DateTime.UtcNow - time).TotalMinutes > m_RECHARGE_DURATION)
                    {
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(string.Format(m_TIME_KEY, Type.ToString()), DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
                    }

                    return true;
                }

                return false;
            }

            /// <summary>
            /// An expired window, or no stamp at all (parsed as MinValue), refills the count and
            /// writes it back; otherwise the stored count is read, defaulting to m_CLIP_SIZE.
            /// </summary>
            private void UpdateChargesCount()
            {
                DateTime time;
                DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(string.Format(m_TIME_KEY, Type.ToString())), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
                if ((DateTime.UtcNow - time).TotalMinutes > m_RECHARGE_DURATION)
                {
                    m_charges = m_CLIP_SIZE;
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(string.Format(m_COUNT_KEY, Type.ToString()), m_charges);
                }
                else
                {
                    m_charges = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(string.Format(m_COUNT_KEY, Type.ToString()), m_CLIP_SIZE);
                }

                m_charges += m_testingCharges;
            }

            /// <summary>
            /// No clamping here: the result turns negative once the window has passed, and is
            /// hugely negative when no stamp is stored, since the parse leaves MinValue.
            /// </summary>
            public TimeSpan TimeToRecharge()
            {
                DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(string.Format(m_TIME_KEY, Type.ToString())), CultureInfo.InvariantCulture, DateTimeStyles.None, out var result);
                return result + TimeSpan.FromMinutes(m_RECHARGE_DURATION) - DateTime.UtcNow;
            }

            /// <summary>
            /// The time key has no index placeholder, so the extra argument is ignored and the same
            /// key used elsewhere is removed; the next recount then sees an expired window and
            /// refills.
            /// </summary>
            public void RestoreCharges()
            {
                for (int i = 0; i < m_CLIP_SIZE; i++)
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(string.Format(m_TIME_KEY, Type.ToString(), i));
                }
                m_charges = m_CLIP_SIZE;
            }

            public void AddTestingCharge()
            {
                m_testingCharges = 1;
            }

            public void RemoveTestingCharge()
            {
                m_testingCharges = 0;
            }
            public void ChangeDuration(float duration)
            {
                m_RECHARGE_DURATION = duration;
            }
        }

        /// <summary>
        /// Common surface that lets the holder reach both trigger kinds through one dictionary.
        /// </summary>
        private interface IMotivationTrigger
        {
            MotivationTriggerType Type { get; }

            bool DebitCharge();

            int GetCharges();

            TimeSpan TimeToRecharge();

            void RestoreCharges();

            void AddTestingCharge();

            void RemoveTestingCharge();
            void ChangeDuration(float duration);
        }

        /// <summary>
        /// These callback fields hold the current request's callbacks; each new request overwrites
        /// all of them.
        /// </summary>
        private Action m_onReward;

        private Action m_onClose;

        private Action m_onStart;

        private Action m_onFail;

        private int _price;

        private MotivationTriggerType m_triggerToInvoke;

        /// <summary>
        /// Set at the end of Initialize; until then the availability queries return false, 0 or a
        /// zero TimeSpan.
        /// </summary>
        private bool m_isInitializeble;

        private AdPlacementType m_placementType;

        /// <summary>
        /// Filled only by Initialize; its Add calls throw on a duplicate key, so Initialize must
        /// run once per instance.
        /// </summary>
        private Dictionary<MotivationTriggerType, IMotivationTrigger> m_motivationTriggers = new Dictionary<MotivationTriggerType, IMotivationTrigger>();
        /// <summary>
        /// Set only by the price-only ShowRewardedAD overload.
        /// </summary>
        private string m_bulbNumber = "";
        /// <summary>
        /// The cooldowns are computed first and passed to the three-argument constructors; a
        /// returned 0 makes those triggers fall back to the global recharge constant.
        /// </summary>
        public void Initialize()
        {
            float constClipChargesCoolDown = RegisterPreLevelBoosterCoolDown();
            float b = RegisterLevelBoosterCoolDown();
            float c = RegisterCrystalPopupCooldown();
            m_motivationTriggers.Add(MotivationTriggerType.LevelStartDoubleScore, new ShellMotivationTrigger(MotivationTriggerType.LevelStartDoubleScore, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_DOUBLE_SCORE_CLIP_SIZE, constClipChargesCoolDown));
            m_motivationTriggers.Add(MotivationTriggerType.LevelStartAddTime, new ShellMotivationTrigger(MotivationTriggerType.LevelStartAddTime, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_ADDTIME_CLIP_SIZE, constClipChargesCoolDown));
            m_motivationTriggers.Add(MotivationTriggerType.LevelStartWildcart, new ShellMotivationTrigger(MotivationTriggerType.LevelStartWildcart, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_WILDCARD_CLIP_SIZE, constClipChargesCoolDown));
            m_motivationTriggers.Add(MotivationTriggerType.LevelStartMagnete, new ShellMotivationTrigger(MotivationTriggerType.LevelStartMagnete, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_MAGNETE_CLIP_SIZE, constClipChargesCoolDown));
            // Uses the two-argument constructor, so energy gets the global recharge duration with
            // a clip size from the feature config.
            m_motivationTriggers.Add(MotivationTriggerType.RewardEnergy, new ShellMotivationTrigger(MotivationTriggerType.RewardEnergy, Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.EnergyAdCharges));
            // 1440 minutes gives each slot a 24-hour cooldown.
            m_motivationTriggers.Add(MotivationTriggerType.RewardHint, new ShellMotivationTrigger(MotivationTriggerType.RewardHint, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_HINT_CLIP_SIZE, 1440f));
            m_motivationTriggers.Add(MotivationTriggerType.RewardFreeze, new ShellMotivationTrigger(MotivationTriggerType.RewardFreeze, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_TIME_FREEZE_CLIP_SIZE, 1440f));
            m_motivationTriggers.Add(MotivationTriggerType.RevardLinehint, new ShellMotivationTrigger(MotivationTriggerType.RevardLinehint, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_LINE_HINT_CLIP_SIZE, b));
            // Paying users get a clip of one slot, others the configured count; the duration falls
            // back to the global constant.
            m_motivationTriggers.Add(MotivationTriggerType.RewardTime, new ShellMotivationTrigger(MotivationTriggerType.RewardTime, Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUser ? 1 : Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.AdTimeCharges));
            m_motivationTriggers.Add(MotivationTriggerType.WOFSpin, new ShellMotivationTrigger(MotivationTriggerType.WOFSpin, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_CLIP_SIZE, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_RECHARGE_DURATION));
            m_motivationTriggers.Add(MotivationTriggerType.RewardCrystals, new ShellMotivationTrigger(MotivationTriggerType.RewardCrystals, Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_CRYSTALS_CLIP_SIZE, c));
            m_isInitializeble = true;
        }

        /// <summary>
        /// Returns the configured duration only when the feature is active and the completed level
        /// count reaches the start index; otherwise 0, which the shell trigger maps to the global
        /// constant.
        /// </summary>
        private float RegisterLevelBoosterCoolDown()
        {
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsLevelBoosterAdsMonetizationActive)
            {
                int levelCountComplete = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetChapterByLevelNumber(levelCountComplete);
                if (levelCountComplete >= Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.StartLevelIndexForLevelBoosterAd)
                {
                    return Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.LevelAdClipRechargeDuration;
                }
            }

            return 0f;
        }

        /// <summary>
        /// Same rule as the level booster cooldown, using the pre-level flag, start index and
        /// cooldown.
        /// </summary>
        private float RegisterPreLevelBoosterCoolDown()
        {
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsPreLevelBoosterAdsMonetizationActive && Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd)
            {
                return Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.PreLevelBoosterAdCooldown;
            }

            return 0f;
        }

        /// <summary>
        /// Picks the Royal Club cooldown when the offer is purchased or subscribed, otherwise the
        /// regular crystal popup cooldown.
        /// </summary>
        private float RegisterCrystalPopupCooldown()
        {
            if (!Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribed())
            {
                return Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.CrystalPopupCooldown;
            }

            return Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.CrystalPopupCooldownRoyalClub;
        }

        private void OnFail()
        {
            m_onFail?.Invoke();
        }

        /// <summary>
        /// After Initialize, a type not registered there makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public bool MotivationTriggerAvailable(MotivationTriggerType type)
        {
            if (!m_isInitializeble)
            {
                return false;
            }

            return m_motivationTriggers[type].GetCharges() >= 1;
        }

        public int MotivationTriggerCharges(MotivationTriggerType type)
        {
            if (!m_isInitializeble)
            {
                return 0;
            }

            return m_motivationTriggers[type].GetCharges();
        }

        public TimeSpan MotivationTriggerTimeToRecharge(MotivationTriggerType type)
        {
            if (!m_isInitializeble)
            {
                return default(TimeSpan);
            }

            return m_motivationTriggers[type].TimeToRecharge();
        }

        /// <summary>
        /// Unlike the query methods, these methods do not check m_isInitializeble, so before
        /// Initialize the empty dictionary makes the indexer throw.
        /// </summary>
        public void MotivationTriggerRestoreCharges(MotivationTriggerType type)
        {
            m_motivationTriggers[type].RestoreCharges();
        }

        public void MotivationTriggerAddTestingCharge(MotivationTriggerType type)
        {
            m_motivationTriggers[type].AddTestingCharge();
        }

        public void MotivationTriggerRemoveTestingCharge(MotivationTriggerType type)
        {
            m_motivationTriggers[type].RemoveTestingCharge();
        }

        private bool DebitMotivationTriggerCharge(MotivationTriggerType type)
        {
            return m_motivationTriggers[type].DebitCharge();
        }

        /// <summary>
        /// The charge debit is placed in m_onStart ahead of the caller's onStart (Delegate.Combine
        /// keeps that order). It runs only when TryToInvoke proceeds, so an unpaid attempt that
        /// opens the shop leaves the charge untouched.
        /// </summary>
        public void ShowRewardedAD(MotivationTriggerType type, int price, AdPlacementType placementType, Action onComplete, Action onClose, Action onStart, Action onFail)
        {
            m_placementType = placementType;
            m_onReward = onComplete;
            m_onClose = onClose;
            m_onFail = onFail;
            _price = price;
            m_onStart = delegate
            {
                DebitMotivationTriggerCharge(type);
            };
            if (onStart != null)
            {
                m_onStart = (Action)Delegate.Combine(m_onStart, onStart);
            }

            m_triggerToInvoke = type;
            if (MotivationTriggerAvailable(type))
            {
                TryToInvoke();
            }
            else
            {
                onFail?.Invoke();
            }
        }

        /// <summary>
        /// Same flow as the typed ShowRewardedAD, but TryToInvoke skips the crystal debit; _price
        /// keeps its earlier value and is not used on this path.
        /// </summary>
        public void LaunchFreeTrigger(MotivationTriggerType type, AdPlacementType placementType, Action onComplete, Action onClose, Action onStart, Action onFail)
        {
            m_placementType = placementType;
            m_onReward = onComplete;
            m_onClose = onClose;
            m_onFail = onFail;
            m_onStart = delegate
            {
                DebitMotivationTriggerCharge(type);
            };
            if (onStart != null)
            {
                m_onStart = (Action)Delegate.Combine(m_onStart, onStart);
            }

            m_triggerToInvoke = type;
            if (MotivationTriggerAvailable(type))
            {
                TryToInvoke(true);
            }
            else
            {
                onFail?.Invoke();
            }
        }

        /// <summary>
        /// No trigger is checked or debited. m_onStart is replaced by onStart alone, which drops
        /// any debit wrapper from an earlier call.
        /// </summary>
        public void ShowRewardedAD(int price, AdPlacementType placementType, Action onReward, Action onClose, Action onStart, Action onFail , string bulbNumber="")
        {
            m_placementType = placementType;
            m_onReward = onReward;
            m_onClose = onClose;
            m_onStart = onStart;
            m_onFail = onFail;
            m_bulbNumber = bulbNumber;
            _price = price;
            TryToInvoke();
        }

        /// <summary>
        /// On success it runs start, reward and close in order, then raises the inventory counter
        /// event. If DebitCrystal returns false, it opens the shop's crystal tab with m_onClose and
        /// none of the reward callbacks run.
        /// </summary>
        private void TryToInvoke(bool isFree = false)
        {
            if (isFree || Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.DebitCrystal(_price))
            {
                m_onStart?.Invoke();
                m_onReward?.Invoke();
                m_onClose?.Invoke();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab, false, m_onClose, true);
                UnityEngine.Debug.Log("[AdsController] MotivationADSHolder. TryToInvoke. show pending window");
            }
        }
        /// <summary>
        /// For a shell trigger, 0 restores the global default; a clip trigger uses the value as
        /// given.
        /// </summary>
        public void ChangeDuration(MotivationTriggerType type, float duration)
        {
            m_motivationTriggers[type].ChangeDuration(duration);
        }
    }
}
