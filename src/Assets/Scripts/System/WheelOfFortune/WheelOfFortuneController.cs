/*
 * Runs a wheel of fortune. It decides whether a free, ad or coin spin is allowed now, records when
 * each kind was used, and rolls a weighted random sector whose handler grants a reward. Spin
 * timestamps are kept as invariant-culture UTC strings in the game-state store, and GetStates
 * reloads them before each availability check, so values written elsewhere are picked up. A
 * feature-config flag, read once in the constructor, switches the rules. When it is on, ad spins
 * have their own cooldown in seconds, coin spins are always open, and the free spin is blocked
 * once the IS_FREE_SPEAN key exists. Sector weights are fixed at construction.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.WheelOfFortune
{
    public class WheelOfFortuneController
    {
        /// <summary>
        /// Reloads the stored timestamps first. It then returns the ad-spin time when the flag is
        /// on and the free-spin time otherwise. A missing or unparsable value gives
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastFreeTry { get
            {
                GetStates();
                {
                    if (m_isAabTest)
                        return m_lastADTry;
                    return m_lastFreeTry;
                }
            } }
        public bool IsABTestingActive => m_isAabTest;

        /// <summary>
        /// Cooldown in seconds between ad spins, and also between coin spins when the flag is off.
        /// </summary>
        public float ABTestAdCooldownInSeconds => m_culdaunWoF;

        DateTime m_lastFreeTry;
        DateTime m_lastADTry;
        DateTime m_lastCoinTry;

        /// <summary>
        /// Pairs each sector's reward action with its weight. The list index is the number
        /// SpinWheel returns, so reordering the entries changes which index each reward reports.
        /// </summary>
        private List<KeyValuePair<Action,float>> m_sectorActions;
        /// <summary>
        /// Copied from the feature config once in the constructor, so later config changes are not
        /// seen by this instance.
        /// </summary>
        private bool m_isAabTest;
        private float m_culdaunWoF;

        /// <summary>
        /// ChecConfig must run before GetStates, because GetStates branches on m_isAabTest. The
        /// jackpot weight is computed only here, so a jackpot won during this instance's life does
        /// not change the weight until a new controller is built.
        /// </summary>
        public WheelOfFortuneController()
        {
            ChecConfig();
            GetStates();
            m_sectorActions = new List<KeyValuePair<Action, float>>();
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorJackpot, GetJackpotChance()));
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorAddBoostMagnet, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_MAGNET_CHANCE));
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorAddBoostTrippleWildcard, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_WILDCARD_CHANCE));
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorAddEnergy, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_ENERGY_CHANCE));
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorAddBoostFreezeTime, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_FREEZE_CHANCE));
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorAddBoostHint, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_HINT_CHANCE));
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorAddBoostLineHint, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_LINEHINT_CHANCE));
            m_sectorActions.Add(new KeyValuePair<Action, float>(InvokeSectorAddBoostAddTime, Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_ADDTIME_CHANCE));
        }

        /// <summary>
        /// TryParse leaves MinValue when a key is missing, so a spin type never used before counts
        /// as off cooldown. With the flag on, this also writes IS_FREE_SPEAN when TUTORIAL_KEY_WOF
        /// equals 1, which makes FreeTryAvailable return false from then on.
        /// </summary>
        private void GetStates()
        {
            if(m_isAabTest)
            {
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WOF, 0) == 1)
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.IS_FREE_SPEAN, 1);
                }
            }

            DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_FREE_TRY_KEY),
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out m_lastFreeTry);

            DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_AD_TRY_KEY),
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out m_lastADTry);

            DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_COIN_TRY_KEY),
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out m_lastCoinTry);
        }

        /// <summary>
        /// True only when TUTORIAL_KEY_WOF equals 1 and the current profile holds at least one free
        /// spin.
        /// </summary>
        public bool HasFreeSpinsAvailable()
        {
            return Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WOF, 0) == 1
                && Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.FreeSpine > 0;
        }

        public int GetCurrentFreeSpinCount()
        {
            return Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.FreeSpine;
        }

        /// <summary>
        /// Never takes the count below zero: at 0 or less it returns without writing.
        /// </summary>
        public void DebitFreeSpin()
        {
            int freeSpins = Singleton<ApplicationContainer>.Instance
                .DataBaseHolder.Profiles.CurrentProfile.FreeSpine;
            if (freeSpins <= 0)
                return;

            freeSpins--;
            Singleton<ApplicationContainer>.Instance
                .DataBaseHolder.Profiles.CurrentProfile.FreeSpine = freeSpins;
        }

        /// <summary>
        /// With the flag on, any stored IS_FREE_SPEAN value blocks the free spin regardless of
        /// elapsed time.
        /// </summary>
        public bool FreeTryAvailable()
        {
            GetStates();
            if(m_isAabTest && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.IS_FREE_SPEAN))
            {
                return false;
            }
          
            // Subscribers get the subscription cooldown in minutes. For example, with a 60-minute
            // cooldown and a last free try 45 minutes ago, 45 >= 60 fails and the method returns
            // false.
            float cooldown = Singleton<ApplicationContainer>.Instance.SubscriptionOfferController.IsOfferSubscribed() ?
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_FREE_SPIN_COOLDOWN_MINUTES_SUBSCRIPTION :
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_FREE_SPIN_COOLDOWN_MINUTES;
            return (DateTime.UtcNow - m_lastFreeTry).TotalMinutes >= cooldown;
        }

        /// <summary>
        /// Ad spins exist only with the flag on. For example, with m_culdaunWoF at 300 and a last
        /// ad spin 301 seconds ago, it returns true.
        /// </summary>
        public bool ADTryAvailable()
        {
            GetStates();
            if(m_isAabTest)
            {
                return (DateTime.UtcNow - m_lastADTry).TotalSeconds >= m_culdaunWoF;
            }
            return false;
        }

        /// <summary>
        /// With the flag on, coin spins have no cooldown; with it off, they use the ad cooldown in
        /// seconds.
        /// </summary>
        public bool CoinTryAvailable()
        {
            GetStates();
            if(m_isAabTest)
            {
                return true;
            }

            return (DateTime.UtcNow - m_lastCoinTry).TotalSeconds >= m_culdaunWoF;
        }

        /// <summary>
        /// Profile free spins are spent first, and that path leaves LAST_FREE_TRY_KEY and
        /// IS_FREE_SPEAN untouched. Otherwise it marks the free spin as used when the flag is on,
        /// stamps the free-try time with UTC now, and spins. Availability is not checked here.
        /// Returns the sector index from SpinWheel.
        /// </summary>
        public int DebitFreeTry()
        {
            if (HasFreeSpinsAvailable())
            {
                // Пользователь имеет прокрут
                DebitFreeSpin();
                return SpinWheel();
            }
            if (m_isAabTest)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                    Singleton<ApplicationContainer>.Instance.GlobalConst.IS_FREE_SPEAN, 1);
            }

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
           Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_FREE_TRY_KEY,
           DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
            return SpinWheel();
        }

        /// <summary>
        /// Spins without writing any timestamp; DebitADTry records the ad spin as a separate call.
        /// </summary>
        public int AdTrySpinWheel()
        {
            return SpinWheel();
        }

        /// <summary>
        /// Stamps the ad-spin time in UTC, which starts the cooldown that ADTryAvailable measures.
        /// </summary>
        public void DebitADTry()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_AD_TRY_KEY,
                DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Records the coin-spin time before spinning; no currency is taken here.
        /// </summary>
        public int DebitCoinTry()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
            Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_COIN_TRY_KEY,
            DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
            return SpinWheel();
        }

        /// <summary>
        /// Counts the spin on the profile before the draw, even when no sector is chosen. It draws
        /// a float between 0 and the weight sum and walks the cumulative ranges. For example,
        /// weights 1, 4 and 5 sum to 10, and a draw of 3.2 falls in [1, 5), so sector 1 runs and 1
        /// is returned.
        /// </summary>
        private int SpinWheel()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.WOFSpins++;

            float chanceSum = 0;

            for (int i = 0; i < m_sectorActions.Count; i++)
            {
                chanceSum += m_sectorActions[i].Value;
            }

            float rnd = UnityEngine.Random.Range(0.0f, chanceSum);

            chanceSum = 0;

            for (int i = 0; i < m_sectorActions.Count; i++)
            {
                // Ranges are half-open, so a zero-weight sector is never chosen and a draw on a
                // boundary goes to the later sector.
                if (chanceSum <= rnd && rnd < chanceSum + m_sectorActions[i].Value)
                {
                    m_sectorActions[i].Key.Invoke();
                    return i;
                }

                chanceSum += m_sectorActions[i].Value;
            }

            // Returned when no range holds the draw, for example when every weight is zero, so the
            // sum and the draw are both 0.
            return -1;
        }

        /// <summary>
        /// Each sector handler adds a configured amount to stored inventory, then raises the
        /// inventory-changed event so listeners refresh their counters.
        /// </summary>
        private void InvokeSectorAddBoostHint()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.Hint,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint) +
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_HINT_REWARD);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void InvokeSectorAddBoostFreezeTime()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.FreezeTime,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime) +
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_FREEZE_REWARD);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void InvokeSectorAddBoostLineHint()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.LineHint,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.LineHint) +
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_LINEHINT_REWARD);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void InvokeSectorAddBoostAddTime()
        {
            // Non-consumable boosters use the overload of SetBoostCount whose third argument is
            // passed as 0.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.AddTime,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime) +
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_ADDTIME_REWARD, 0);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void InvokeSectorAddBoostTrippleWildcard()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.TrippleWildcard,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.TrippleWildcard) +
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_WILDCARD_REWARD, 0);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void InvokeSectorAddBoostMagnet()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.Magnet,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.Magnet) +
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_MAGNET_REWARD, 0);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void InvokeSectorAddEnergy()
        {
            // Grants exactly one Energy12 bottle, with no configured amount.
            Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy12, 1);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
        }

        /// <summary>
        /// Saves the NTP date of the win as WOF_LAST_JACKPOT_DATE, which GetJackpotChance later
        /// reads to choose the after-jackpot weight.
        /// </summary>
        private void InvokeSectorJackpot()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.AddCrystal(
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_JACKPOT_CRYSTAL_REWARD);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_LAST_JACKPOT_DATE,
                Singleton<ApplicationContainer>.Instance.NTPDate.Date.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Uses the normal jackpot weight only when the days since first enter and the days since
        /// the last jackpot both reach their thresholds; otherwise it uses the after-last-jackpot
        /// weight. A missing date parses to MinValue, so it counts as long ago. For example, with
        /// thresholds 3 and 7, a first enter 10 days ago and a last jackpot 2 days ago, 2 &lt; 7,
        /// so the after-jackpot weight is used.
        /// </summary>
        private float GetJackpotChance()
        {
            DateTime firstEnter = DateTime.MinValue;
            DateTime lastJackpotDate = DateTime.MinValue;
            DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                .GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_ENTER_DATETIME), CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out firstEnter);

            DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                .GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_LAST_JACKPOT_DATE), CultureInfo.InvariantCulture,
                DateTimeStyles.None, out lastJackpotDate);

            if (!((Singleton<ApplicationContainer>.Instance.NTPDate.Date - firstEnter).TotalDays
                < Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_NO_JACKPOT_AFTER_FIRST_START
                || (Singleton<ApplicationContainer>.Instance.NTPDate.Date - lastJackpotDate).TotalDays
                < Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_NO_JACKPOT_AFTER_LAST_JACKPOT))
            {
                return Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_JACKPOT_CHANCE;
            }

            return Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_JACKPOT_CHANCE_AFTER_LAST_JACKPOT;
        }

        /// <summary>
        /// Reads the flag and the ad cooldown from the feature config; only the constructor calls
        /// this.
        /// </summary>
        private void ChecConfig()
        {
            m_isAabTest = Singleton<ApplicationContainer>.Instance
                .FeatureConfigManager.Config.IsEnableWhealOfFortune;
            m_culdaunWoF =  Singleton<ApplicationContainer>.Instance
                .FeatureConfigManager.Config.CuldaunADSWoF;
        }
    }
}
