/*
 * Tracks a consecutive-day streak for the tarot offer and picks the bundle and deck for the
 * current day, keeping its state in the game state store. Initialize reads the bundles from the
 * daily_tarot_rewards XML and loads the saved progress. UpdateUserProgress reloads that state,
 * stores the device UTC offset if none is stored yet, and compares the adjusted network date with
 * the last visit. A visit on the next calendar day advances the day number while it is below the
 * bundle count; any other new day restarts at day 1. GetCurrentBundle finds the bundle for that
 * day, and GetActualDeckForBundle rotates among its decks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using JetBrains.Annotations;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    public class TarotProgressController : ITarotProgressController
    {
        public int DayProgress => m_dayProgress;
        public List<TarotBundleModel> Bundles => m_bundles;

        private const string CONFIG_NAME = "daily_tarot_rewards";

        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly EventHolder m_eventHolder;
        private readonly FileManager m_fileManager;
        private readonly GlobalConst m_globalConst;

        private List<TarotBundleModel> m_bundles;

        /// <summary>
        /// Holds DateTime.MinValue until a saved date parses; a failed TryParse also leaves it at
        /// MinValue.
        /// </summary>
        private DateTime m_lastVisitDate = DateTime.MinValue;
        private int m_dayProgress = 1;

        /// <summary>
        /// Minutes added to the network date. It is stored the first time it is needed and re-read
        /// from the device whenever the offer restarts.
        /// </summary>
        private int m_dateOffsetMins;

        public TarotProgressController(FeatureConfigManager featureConfigManager, DataBaseHolder dataBaseHolder, EventHolder eventHolder,
                                       FileManager fileManager)
        {
            m_featureConfigManager = featureConfigManager;
            m_dataBaseHolder = dataBaseHolder;
            m_eventHolder = eventHolder;
            m_fileManager = fileManager;

            m_globalConst = Singleton<ApplicationContainer>.Instance.GlobalConst;
        }

        public void Initialize()
        {
            InitializeConfiguration();
            LoadData();
        }

        private void InitializeConfiguration()
        {
            var path = m_featureConfigManager.GetFileXmlPath(CONFIG_NAME, false);
            m_bundles = m_fileManager.ReadXMLDailyTarotRewards(path);
        }

        private void LoadData()
        {
            // A missing or unparsable date leaves MinValue, whose year differs from any current
            // date. The next check therefore finds no consecutive day and restarts the offer.
            // Progress defaults to 1 and the offset to 0.
            _ = DateTime.TryParse(m_dataBaseHolder.GameState.GetStateStringValue(m_globalConst.DAILY_TAROT_REWARD_LAST_VISIT_DATETIME_KEY),
                CultureInfo.InvariantCulture, DateTimeStyles.None, out m_lastVisitDate);
            m_dayProgress = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.DAILY_TAROT_REWARD_DAY_PROGRESS_KEY, 1);
            m_dateOffsetMins = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.DAILY_TAROT_DATE_OFFSET_KEY, 0);
        }

        private void SaveData()
        {
            // Written with the invariant culture so that LoadData's invariant parse reads it back.
            m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_TAROT_REWARD_LAST_VISIT_DATETIME_KEY,
                m_lastVisitDate.ToString(CultureInfo.InvariantCulture));
            m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_TAROT_REWARD_DAY_PROGRESS_KEY, m_dayProgress);
        }

        private void ResetData()
        {
            m_dayProgress = 1;
        }

        /// <summary>
        /// Sets the offset only when none is stored, so a device time zone change does not move the
        /// day boundary until the offer restarts.
        /// </summary>
        private void InitializeTimeZone()
        {
            if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.DAILY_TAROT_DATE_OFFSET_KEY))
            {
                UpdateTimeZone();
            }
        }

        private void UpdateTimeZone()
        {
            var offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
            m_dateOffsetMins = (int)offset.TotalMinutes;
            m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_TAROT_DATE_OFFSET_KEY, m_dateOffsetMins);
        }

        private DateTime GetActualDate()
        {
            // Shifts NTPDate.Date by the saved offset plus seven hours. Example: with an offset of
            // 180 minutes the shift is 10 hours, so 20:00 becomes 06:00 the next day, and that
            // later date is what counts.
            return Singleton<ApplicationContainer>.Instance.NTPDate.Date + TimeSpan.FromMinutes(m_dateOffsetMins) + TimeSpan.FromHours(7);
        }

        private void UpdateDayProgress()
        {
            var date = GetActualDate();

            var isNewDay = false;
            var isNewYear = date.Year != m_lastVisitDate.Year;
            var isNewMonth = date.Month != m_lastVisitDate.Month;
            var isNewOtherDay = date.Day != m_lastVisitDate.Day;
            // A visit on the same day as the last one returns here without saving, so repeat
            // visits on one day change nothing.
            if (isNewYear || isNewMonth || isNewOtherDay)
            {
                if (isNewYear || isNewMonth)
                {
                    // Across a month or year change, only the last day of a month followed by day
                    // 1 counts as consecutive. Example: Jan 31 to Feb 1 passes, but Jan 30 to Feb
                    // 1 does not.
                    isNewDay = m_lastVisitDate.Day == DateTime.DaysInMonth(m_lastVisitDate.Year, m_lastVisitDate.Month) && date.Day == 1;
                }
                else
                {
                    // Within one month, days exactly one apart count; Math.Abs also accepts a date
                    // one day before the last visit.
                    isNewDay = Math.Abs(date.Day - m_lastVisitDate.Day) == 1;
                }
            }
            else
            {
                return;
            }

            // The visit date moves forward even when the streak restarts; SaveData in either
            // branch stores it.
            m_lastVisitDate = date;

            // On or past the last bundle, the next day restarts instead of advancing. Example:
            // with 7 bundles, a visit after day 7 goes back to day 1.
            if (m_dayProgress >= m_bundles.Count)
            {
                isNewDay = false;
            }

            // A consecutive day advances the progress and saves it; a gap restarts at day 1.
            if (isNewDay)
            {
                m_dayProgress++;
                m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_TAROT_REWARD_DAY_PROGRESS_KEY, m_dayProgress);
                SaveData();
            }
            else
            {
                RestartOffer();
            }
        }

        [CanBeNull]
        public TarotBundleModel GetCurrentBundle()
        {
            // Returns the first bundle whose Day equals the progress, or null when the XML has no
            // bundle for that day.
            foreach (var item in m_bundles)
            {
                if (item.Day == m_dayProgress)
                {
                    return item;
                }
            }
            
            return null;
        }

        public TarotDeckModel GetActualDeckForBundle(TarotBundleModel bundle)
        {
            // Each bundle day has its own key holding the index of the last deck served.
            var keyValue = $"{m_globalConst.DAILY_TAROT_LAST_DECK_FOR_BUNDLE_KEY}_{bundle.Day}";
            var index = 0;
            // With one deck or no saved index, deck 0 is used. Otherwise the next index is used,
            // wrapping around. Example: with 3 decks and 2 saved, deck 0 is used.
            if (bundle.Decks.Count > 1 && m_dataBaseHolder.GameState.HasKey(keyValue))
            {
                index = m_dataBaseHolder.GameState.GetStateIntValue(keyValue, 0) + 1;
                if (index >= bundle.Decks.Count)
                {
                    index = 0;
                }
            }

            // An empty Decks list throws here.
            var deck = bundle.Decks[index];

            // Saved on every call, so each call on a bundle with several decks moves the rotation
            // on by one.
            m_dataBaseHolder.GameState.SetState(keyValue, index);

            return deck;
        }

        public void UpdateUserProgress()
        {
            // Reloads the saved state and sets the offset if it was never stored, so GetActualDate
            // uses it in the day check.
            LoadData();
            InitializeTimeZone();
            UpdateDayProgress();
        }

        public DailyPopupTier GetParsedCurrentTier()
        {
            // Days 1 to 3 give green, 4 to 6 give red, 7 gives purple, and any other value gives
            // green.
            switch (m_dayProgress)
            {
                case 1:
                case 2:
                case 3: return DailyPopupTier.GreenTier;
                case 4:
                case 5:
                case 6: return DailyPopupTier.RedTier;
                case 7: return DailyPopupTier.PurpleTier;
                default: return DailyPopupTier.GreenTier;
            }
        }

        /// <summary>
        /// Goes back to day 1, re-reads the offset from the current device time zone, and saves the
        /// progress with the visit date.
        /// </summary>
        private void RestartOffer()
        {
            ResetData();
            UpdateTimeZone();
            SaveData();
        }
    }
}
