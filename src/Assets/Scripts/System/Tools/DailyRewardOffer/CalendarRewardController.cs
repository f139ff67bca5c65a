/*
 * Keeps a player's progress through a calendar of reward bundles read from an XML feature config,
 * adding one day of progress for each distinct local day on which progress is updated. The
 * collected flags, last visit date, day counter and a cached UTC offset in minutes all live in
 * GameState keys, and LoadData, SaveData and ResetData move them between those keys and the
 * fields. Initialize must run first so the bundle list exists. After that, UpdateUserProgress
 * reloads saved state and advances the counter, and SetRewardCollected restarts the whole cycle
 * once every bundle is collected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using JetBrains.Annotations;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    public class CalendarRewardController : ICalendarRewardController
    {
        #region Fields

        private const string CONFIG_NAME = "daily_calendar_rewards";

        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly EventHolder m_eventHolder;
        private readonly FileManager m_fileManager;
        private readonly GlobalConst m_globalConst;

        /// <summary>
        /// Filled by InitializeConfiguration, and every other method iterates it, so calls made
        /// before Initialize meet a null list.
        /// </summary>
        private List<CalendarBundleModel> m_rewardBundles;
        /// <summary>
        /// Neither MinValue nor the default that a failed TryParse leaves matches a real date, so
        /// the first check after a fresh install counts as a new day.
        /// </summary>
        private DateTime m_lastVisitDate = DateTime.MinValue;

        private int m_dayProgress;
        /// <summary>
        /// UTC offset in minutes, cached in GameState and added to the NTP date by GetActualDate.
        /// It changes only when the key is missing or the cycle restarts.
        /// </summary>
        private int m_dateOffsetMins;

        #endregion

        #region Properties
        public int DayProgress => m_dayProgress;
        /// <summary>
        /// Fixed at 30, whatever number of bundles the config holds.
        /// </summary>
        public int MaxDayProgress => 30;

        public List<CalendarBundleModel> RewardBundles => m_rewardBundles;
        public int DateOffsetMins => m_dateOffsetMins;

        #endregion

        #region Constructors

        public CalendarRewardController(FeatureConfigManager featureConfigManager, DataBaseHolder dataBaseHolder, EventHolder eventHolder, FileManager fileManager)
        {
            m_featureConfigManager = featureConfigManager;
            m_dataBaseHolder = dataBaseHolder;
            m_eventHolder = eventHolder;
            m_fileManager = fileManager;

            // GlobalConst comes from the application singleton rather than the constructor, so the
            // container must exist before this controller is built.
            m_globalConst = Singleton<ApplicationContainer>.Instance.GlobalConst;
        }

        #endregion

        #region Methods

        public void Initialize()
        {
            InitializeConfiguration();
            LoadData();
        }

        /// <summary>
        /// Rereads only the day counter, leaving the flags, last visit date and offset as they are;
        /// a missing key gives 0.
        /// </summary>
        public void InitializeLastEnteredDayFromSave()
        {
            m_dayProgress = m_dataBaseHolder.GameState.GetStateIntValue(
                m_globalConst.DAILY_CALENDAR_REWARD_DAY_PROGRESS_KEY,
                0);
        }

        private void InitializeConfiguration()
        {
            string filePath = m_featureConfigManager.GetFileXmlPath(CONFIG_NAME);
            m_rewardBundles = m_fileManager.ReadXMLDailyCalendarReward(filePath);
        }

        /// <summary>
        /// A bundle's flag is overwritten only when its per-day key exists, so days never saved
        /// keep whatever IsCollected the config reader gave them. Keys are the collected prefix,
        /// "_" and the bundle's Day.
        /// </summary>
        private void LoadData()
        {
            foreach (CalendarBundleModel bundle in m_rewardBundles)
            {
                string key = $"{m_globalConst.DAILY_CALENDAR_REWARD_COLLECTED_KEY}_{bundle.Day}";
                if (m_dataBaseHolder.GameState.HasKey(key))
                {
                    int saveValue = m_dataBaseHolder.GameState.GetStateIntValue(key, 0);
                    bundle.IsCollected = saveValue == 1;
                }
            }

            // Parsed with InvariantCulture to match SaveData's format. On failure TryParse still
            // writes MinValue into the field, which makes the next day check succeed.
            DateTime.TryParse(
                m_dataBaseHolder.GameState
                    .GetStateStringValue(m_globalConst.DAILY_CALENDAR_REWARD_LAST_VISIT_DATETIME_KEY),
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out m_lastVisitDate);

            m_dayProgress = m_dataBaseHolder.GameState.GetStateIntValue(
                m_globalConst.DAILY_CALENDAR_REWARD_DAY_PROGRESS_KEY,
                0);

            // The offset is computed and stored only when no saved value exists, so a later change
            // of the device time zone keeps the old offset.
            if (m_dataBaseHolder.GameState.HasKey(m_globalConst.DAILY_CALENDAR_DATE_OFFSET_KEY))
            {
                m_dateOffsetMins = m_dataBaseHolder.GameState.GetStateIntValue(
                    m_globalConst.DAILY_CALENDAR_DATE_OFFSET_KEY, 0);
            }
            else
            {
                UpdateTimeZone();
            }
        }

        /// <summary>
        /// Writes a 1 or 0 flag for every bundle, including uncollected ones, then the last visit
        /// date and the counter.
        /// </summary>
        private void SaveData()
        {
            foreach (CalendarBundleModel bundle in m_rewardBundles)
            {
                string key = $"{m_globalConst.DAILY_CALENDAR_REWARD_COLLECTED_KEY}_{bundle.Day}";
                int saveValue = bundle.IsCollected ? 1 : 0;

                m_dataBaseHolder.GameState.SetState(key, saveValue);
            }

            m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_CALENDAR_REWARD_LAST_VISIT_DATETIME_KEY,
                m_lastVisitDate.ToString(CultureInfo.InvariantCulture));

            m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_CALENDAR_REWARD_DAY_PROGRESS_KEY, m_dayProgress);
        }

        /// <summary>
        /// Clears the flags in memory, deletes their keys and zeroes the counter in memory only.
        /// m_lastVisitDate is kept, so after a restart the counter reaches 1 on the next distinct
        /// day, not on the same day.
        /// </summary>
        private void ResetData()
        {
            foreach (CalendarBundleModel bundle in m_rewardBundles)
            {
                bundle.IsCollected = false;

                string key = $"{m_globalConst.DAILY_CALENDAR_REWARD_COLLECTED_KEY}_{bundle.Day}";

                m_dataBaseHolder.GameState.RemoveState(key);
            }

            m_dayProgress = 0;
        }

        private void InitializeTimeZone()
        {
            if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.DAILY_CALENDAR_DATE_OFFSET_KEY))
            {
                UpdateTimeZone();
            }
        }

        /// <summary>
        /// Example: a device at UTC+05:30 gives 330, and the cast drops any fractional minutes. The
        /// value is saved at once so later sessions reuse it.
        /// </summary>
        private void UpdateTimeZone()
        {
            TimeSpan cachedUtcOffset =
                TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);

            m_dateOffsetMins = (int)cachedUtcOffset.TotalMinutes;
            m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_CALENDAR_DATE_OFFSET_KEY, m_dateOffsetMins);
        }

        /// <summary>
        /// Takes midnight of the NTP date and adds the cached offset plus 7 hours, so only offsets
        /// below -420 minutes move it to the previous day. An offset of -600 gives 21:00 of the day
        /// before, while +180 gives 10:00 of the same day.
        /// </summary>
        public DateTime GetActualDate()
            => Singleton<ApplicationContainer>.Instance.NTPDate.Date + TimeSpan.FromMinutes(m_dateOffsetMins) +
               TimeSpan.FromHours(7);

        /// <summary>
        /// Saves the flag for that day at once, then restarts the cycle if this was the last
        /// uncollected bundle.
        /// </summary>
        public void SetRewardCollected(CalendarBundleModel bundle)
        {
            string key = $"{m_globalConst.DAILY_CALENDAR_REWARD_COLLECTED_KEY}_{bundle.Day}";
            bundle.IsCollected = true;

            int saveValue = 1;

            m_dataBaseHolder.GameState.SetState(key, saveValue);
            RestartOfferIfNeeded();
        }

        /// <summary>
        /// Returns the first entry of Rewards; First throws InvalidOperationException when the list
        /// is empty.
        /// </summary>
        public CalendarRewardModel GetCurrentReward(CalendarBundleModel bundle)
        {
            if (bundle.Rewards.Count == 1)
            {
                return bundle.Rewards.First();
            }
            
            CalendarRewardModel firstReward = bundle.Rewards.First();

            return firstReward;
        }

        /// <summary>
        /// Adds at most one step per call, and only when the actual date's day differs from the
        /// last visit, so skipping several days still adds one. The counter is saved twice, here
        /// and again in SaveData.
        /// </summary>
        private void UpdateDayProgress()
        {
            DateTime actualDate = GetActualDate();

            if (actualDate.Year != m_lastVisitDate.Year ||
                actualDate.Month != m_lastVisitDate.Month ||
                actualDate.Day != m_lastVisitDate.Day)
            {
                m_dayProgress++;
                m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_CALENDAR_REWARD_DAY_PROGRESS_KEY,
                    m_dayProgress);
                
                m_lastVisitDate = actualDate;
                // A new day restarts the calendar's cycle: its popup, shown for this day, may show again on the next.
                Singleton<ApplicationContainer>.Instance.PopupShowController.RemovePopupShown(PopupType.DailyRewardsOffer);

                SaveData();
            }
        }

        [CanBeNull]
        public CalendarBundleModel GetBundleForTodayProgress()
        {
            foreach (CalendarBundleModel bundle in m_rewardBundles)
            {
                if (bundle.Day == m_dayProgress && !bundle.IsCollected)
                {
                    return bundle;
                }
            }

            return null;
        }

        /// <summary>
        /// Order matters: LoadData refreshes the fields from saved state before UpdateDayProgress
        /// compares and saves them.
        /// </summary>
        public void UpdateUserProgress()
        {
            LoadData();
            InitializeTimeZone();
            UpdateDayProgress();
        }

        /// <summary>
        /// TrueForAll is true for an empty list, so with no bundles every collection triggers a
        /// restart. A restart clears the cycle, recomputes the UTC offset from the device, then
        /// writes zeroed flags, the last visit date and counter 0.
        /// </summary>
        private void RestartOfferIfNeeded()
        {
            bool needReset = m_rewardBundles.TrueForAll(bundle => bundle.IsCollected);

            if (!needReset)
            {
                return;
            }

            ResetData();
            UpdateTimeZone();
            SaveData();
        }

        /// <summary>
        /// Same day comparison as UpdateDayProgress but changes no state, so callers can ask
        /// repeatedly.
        /// </summary>
        public bool IsNewDay()
        {
            DateTime actualDateTime = GetActualDate();

            bool isNewDay = actualDateTime.Year != m_lastVisitDate.Year ||
                            actualDateTime.Month != m_lastVisitDate.Month ||
                            actualDateTime.Day != m_lastVisitDate.Day;

            return isNewDay;
        }

        #endregion
    }
}
