/*
 * Tracks the player's energy, a float held in memory and written to the persisted game state after
 * each change, and regenerates it at one point per 120 seconds. Elapsed time is measured between a
 * stored update time and the NTP date, up to a maximum that depends on the Royal Club
 * subscription. Initialize seeds the count. Spending, purchases, ad rewards and wheel rewards call
 * UpdateCounter to apply pending regeneration, change the count, call ChekTimeRestor to start or
 * clear the regeneration timer, and then save. A separate stored end time grants unlimited energy
 * while it lies in the future.
 */
using Assets.Scripts.System.Application;
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class EnergyController
    {
        private float m_energyCount;
        /// <summary>
        /// Seconds accumulated toward the next point as of the last UpdateCounter that ran
        /// regeneration; LeftSecond reads it.
        /// </summary>
        private double m_leftSecond = 0;    
        /// <summary>
        /// Leftover seconds after whole points are granted, carried into the next measurement so
        /// partial progress survives the timer restart.
        /// </summary>
        private double m_secondsReminder;
        /// <summary>
        /// Guards the stored update time so that repeated changes while regenerating do not keep
        /// restarting the timer.
        /// </summary>
        private bool m_isSetTime = false;

        /// <summary>
        /// Recomputed on every read, so a change in subscription takes effect without
        /// re-initialising.
        /// </summary>
        private float m_maxEnergy => Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferSubscribed() ? Singleton<ApplicationContainer>.Instance.GlobalConst.ENERGY_MAX_ROYAL : Singleton<ApplicationContainer>.Instance.GlobalConst.ENERGY_MAX_REGULAR;
        public float EnergyCount => m_energyCount;
        public float LevelPrice => LEVEL_PRICE;
        /// <summary>
        /// Seconds until the next point: with 45 accumulated, this gives 120 - 45 = 75.
        /// </summary>
        public double LeftSecond => TIME_FOR_ONE_POINT_ENERGY - m_leftSecond;
        public float MaxEnergy => m_maxEnergy;
        /// <summary>
        /// Reads the in-memory count without calling UpdateCounter first.
        /// </summary>
        public bool CanLoadLevel => EnergyCount >= LEVEL_PRICE || IsEnergyUnlimit();
        public float RechargeRate => RECHARGE_RATE;

        //STATIC
        //проценты восстановление
        private const float RECHARGE_RATE = .0083f;
        private const float TIME_FOR_ONE_POINT_ENERGY = 120f;
        //цена уровня
        private const float LEVEL_PRICE = 12f;

        //KEYS
        private const string FIRST_ENTER_KEY = "firstEnter";
        private const string ENERGY_COUNT_KEY = "energyCount";
        private const string UPDATE_TIME_KEY = "energyUpdateTime";
        private const string UNLIM_ENERGY_KEY = "unlimEnergyTime";

        public void Initialize()
        {
            // The default of 1 makes a missing key count as a first launch.
            int key = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(FIRST_ENTER_KEY, 1);
            int tutorFst = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL, 0);

            // On a first launch, or before the first tutorial level is done, energy is filled to
            // the maximum and the first-enter flag is cleared.
            if (key == 1 || tutorFst == 0)
            {
               
                m_energyCount = m_maxEnergy;
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.Count.Set(m_energyCount);
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(FIRST_ENTER_KEY, 0);
            }
            else
            {
                m_energyCount = (float)Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.Count;
                UpdateCounter();
            }
        }


        public float UpdateCounter()
        {
            float tmp = (float)Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.Count;

            // An in-memory zero next to a non-zero stored value adopts the stored value.
            if (m_energyCount == 0 && tmp != 0)
            {
                m_energyCount = tmp;
                SaveValue();
            }

            // Regeneration runs only while the stored count is below the maximum; at or above it,
            // the stored value is taken as is, overflow included.
            if (tmp < m_maxEnergy)
            {
                DateTime lastTime = GetTime();
                // Elapsed time runs from the stored update time to the NTP date, plus the carried
                // remainder.
                m_leftSecond = (Singleton<ApplicationContainer>.Instance.NTPDate.Date - lastTime).TotalSeconds;
                m_leftSecond += m_secondsReminder;
                if (m_leftSecond >= TIME_FOR_ONE_POINT_ENERGY)
                {
                    // Whole points and remainder: 250 elapsed seconds give 2 points and 10 seconds
                    // carried over.
                    int temp = (int)(m_leftSecond / TIME_FOR_ONE_POINT_ENERGY);
                    m_secondsReminder = m_leftSecond % TIME_FOR_ONE_POINT_ENERGY;

                    // Regeneration never lifts the count above the maximum.
                    m_energyCount = UnityEngine.Mathf.Clamp(tmp + temp, 0, m_maxEnergy);
                    // Clearing the flag lets ChekTimeRestor stamp the current time as the new
                    // timer start, while the carried remainder keeps the partial progress.
                    m_isSetTime = false;
                    ChekTimeRestor();
                    SaveValue();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnNewEnergyAddedTrigger();
                }

            }
            else
            {
                m_energyCount = tmp;
                SaveValue();
            }
            return m_energyCount;
        }

        public bool DebitForLevel()
        {
            // Under unlimited energy the level is allowed and nothing is deducted.
            if (IsEnergyUnlimit())
            {
                return true;
            }
            UpdateCounter();
            if (m_energyCount >= LEVEL_PRICE)
            {
                m_energyCount -= LEVEL_PRICE;
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.EnergySpend += Mathf.RoundToInt(LEVEL_PRICE);
                ChekTimeRestor();
                SaveValue();
                return true;
            }
            return false;
        }

        public bool PurchaseEnergy(float count)
        {
            UpdateCounter();
            // No clamp is applied here, so purchased energy can exceed the maximum.
            m_energyCount += count;
            ChekTimeRestor();
            SaveValue();
            return true;
        }

        public bool RestoreEnergyByADS(bool isDouble=false)
        {

            UpdateCounter();
            // A doubled reward gives 24 points; otherwise it gives LEVEL_PRICE, which is 12.
            m_energyCount += isDouble ? 24f : LEVEL_PRICE;
            ChekTimeRestor();
            SaveValue();
            return true;
        }
        public void RestoreEnergy()
        {
            // Max raises the count to at least the maximum and never lowers an existing overflow.
            m_energyCount = Mathf.Max(m_energyCount, m_maxEnergy);
            ChekTimeRestor();
            SaveValue();
        }
        public void SetEnergyCount(int value)
        {
            // Sets the count directly, without applying pending regeneration first.
            m_energyCount = value;
            ChekTimeRestor();
            SaveValue();
        }
        private void SaveValue()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.Count.Set(m_energyCount);
        }

        public bool GetEnergyByWOF()
        {
            UpdateCounter();
            m_energyCount += Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_ENERGY_REWARD;
            ChekTimeRestor();
            SaveValue();
            return true;
        }

        public void EnergyUnlim24hourActivate()
        {
            EnergyUnlimActivate(24f);
        }
        public void EnergyUnlim6hourActivate()
        {
            EnergyUnlimActivate(6f);
        }
        public void EnergyUnlim3hoursActivate()
        {
            EnergyUnlimActivate(3f);
        }
        
        public void EnergyUnlim12hourActivate()
        {
            EnergyUnlimActivate(12f);
        }

        public void EnergyUnlimitedValueActivate(float value)
        {
            EnergyUnlimActivate(value);
        }

        public void EnergyUnlimActivateInMinutes(float minutes)
        {
            // An expired end time restarts the period from now; an active one is extended from its
            // current end. For example, with 3 hours left, adding 360 minutes sets the end 9 hours
            // from now.
            DateTime endTime = GetUnlimEnergyEndTime();
            if (endTime < Singleton<ApplicationContainer>.Instance.NTPDate.Date)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UnlimEnergyTime.Set(Singleton<ApplicationContainer>.Instance.NTPDate.Date + TimeSpan.FromMinutes(minutes));     
            }
            else if (endTime >= Singleton<ApplicationContainer>.Instance.NTPDate.Date)
            {
                DateTime newEndTime = endTime.AddMinutes(minutes);
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UnlimEnergyTime.Set(newEndTime);
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UnlimEnergyTime.Set(endTime + +TimeSpan.FromMinutes(minutes));
            }
            ChekTimeRestor();
        }

        private void EnergyUnlimActivate(float hour)
        {
            // Uses the same rule as the minutes variant, but in hours.
            DateTime endTime = GetUnlimEnergyEndTime();
            if (endTime < Singleton<ApplicationContainer>.Instance.NTPDate.Date)
            {

                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UnlimEnergyTime.Set(Singleton<ApplicationContainer>.Instance.NTPDate.Date + TimeSpan.FromHours(hour));
               
            }
            else if (endTime >= Singleton<ApplicationContainer>.Instance.NTPDate.Date)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UnlimEnergyTime.Set(endTime + TimeSpan.FromHours(hour));
            }

            else
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UnlimEnergyTime.Set(endTime + +TimeSpan.FromHours(hour));
            }
            ChekTimeRestor();
        }

        public DateTime GetUnlimEnergyEndTime()
        {
            return (DateTime)Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UnlimEnergyTime;
        }

        public bool IsEnergyUnlimit()
        {
            // Unlimited energy holds only while the stored end time is strictly later than the NTP
            // date.
            return GetUnlimEnergyEndTime() > Singleton<ApplicationContainer>.Instance.NTPDate.Date;
        }

        public bool IsEnergyFool()
        {
            if (m_energyCount >= m_maxEnergy || IsEnergyUnlimit())
            {
                return true;
            }
            return false;
        }

        private DateTime GetTime()
        {
            DateTime lastTime = (DateTime)Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UpdateTime;

            // A default time means no timer is running, so the timer starts now and the elapsed
            // time is zero.
            if (lastTime == default)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UpdateTime.Set(Singleton<ApplicationContainer>.Instance.NTPDate.Date);
                lastTime = Singleton<ApplicationContainer>.Instance.NTPDate.Date;
            }

            return lastTime;
        }

        private void ChekTimeRestor()
        {
            // When energy is full or unlimited, the stored time is reset to default, so GetTime
            // starts a fresh timer once energy drops.
            if (IsEnergyFool())
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UpdateTime.Set(default);
                m_isSetTime = false;
            }
            else
            {
                if (!m_isSetTime)
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Energy.UpdateTime.Set(Singleton<ApplicationContainer>.Instance.NTPDate.Date);
                    m_isSetTime = true;
                }
            }
        }
    }
}
