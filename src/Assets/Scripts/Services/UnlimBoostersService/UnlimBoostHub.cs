/*
 * Keeps unlimited boosters in the shared UnlimBoostServicwModel and persists them in GameState.
 * Pre-level boosts are time-based. An opened one is saved as an absolute end date plus the date of
 * saving; a not-opened one is saved as its remaining seconds. LoadTime restores whichever form
 * matches IsOpened. Level boosts are counted and change only in memory here. Initialize loads the
 * saved times and LateDispose writes them back, while UnlimBoostService counts the time down in
 * between.
 */
using System;
using System.Globalization;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Zenject;

namespace Assets.Scripts.Services.UnlimBoostersService
{
    public class UnlimBoostHub : ILateDisposable
    {
        #region Constants

        /// <summary>
        /// Key templates: {0} is replaced by each boost's NameUnlimBoost, giving one set of keys
        /// per boost.
        /// </summary>
        private const string SAVE_TIME_BOOST = "save_time_boost_{0}";
        private const string SAVE_CURENT_DATA = "save_current_data_{0}";
        private const string SAVE_NOTOPEN_DURATION = "save_notopen_duration_{0}";
        
        #endregion

        #region Fields

        private UnlimBoostServicwModel m_unlimBoostServiceModel;
        private DataBaseHolder m_dataBasHolder;

        #endregion
        
        #region Constructors

        public UnlimBoostHub(UnlimBoostServicwModel unlimBoostServicwModel, DataBaseHolder dataBaseHolder)
        {
            m_unlimBoostServiceModel = unlimBoostServicwModel;
            m_dataBasHolder = dataBaseHolder;
        }

        #endregion
        
        #region DiamondBoost

        /// <summary>
        /// Adds time given in minutes to the remaining seconds, then saves at once in the form that
        /// matches IsOpened; for example, 5 adds 300 to EndTime. List.Find returns null when no
        /// model is of type T, and the next line would then throw.
        /// </summary>
        public void SetTimeUnlimBoost<T>(float time) where T : IUnlimPreLevelBoostModel
        {
            var unlimBoostModel =
                m_unlimBoostServiceModel.UnlimBoostModelsPreLevel.Find(it => it is T);
            unlimBoostModel.EndTime += time * 60f;
            unlimBoostModel.IsEnable = true;
            if (unlimBoostModel.IsOpened)
            {
                SaveTime(unlimBoostModel);
            }
            else
            {
                SaveNotOpened(unlimBoostModel);
            }
        }

        /// <summary>
        /// Spends one charge if the level boost of type T is enabled, and returns whether it was.
        /// Reaching zero clamps Count and disables the boost. Example: Count 1 returns true and
        /// leaves Count 0 and disabled, so the next call returns false. IsUsed is not touched here.
        /// </summary>
        public bool UseUnlimBoost<T>() where T : IUnlimLevelBoostModel
        {
            bool isActive = false;
            var unlimBoostModel = m_unlimBoostServiceModel.UnlimBoostModelsLevel.Find(it => it is T);
            if (unlimBoostModel.IsEnable)
            {
                isActive = true;
                unlimBoostModel.Count--;
                if (unlimBoostModel.Count <= 0)
                {
                    unlimBoostModel.Count = 0;
                    unlimBoostModel.IsEnable = false;
                    
                }
            }
            

            return isActive;
        }

        /// <summary>
        /// Looks only in the pre-level list, even though the constraint allows any boost model.
        /// </summary>
        public bool IsEnaleBoost<T>() where T : IUnlimBoostModel
        {
            var unlimBoostModel =
                m_unlimBoostServiceModel.UnlimBoostModelsPreLevel.Find(it => it is T);
            return unlimBoostModel.IsEnable;
        }

        #endregion
        
        #region UnlimBust
        
        public int GetCountUnlimBoostLevel<T>() where T : IUnlimLevelBoostModel
        {
            var unlimBoostModel =
                m_unlimBoostServiceModel.UnlimBoostModelsLevel.Find(it => it is T);
            return unlimBoostModel.Count;
        }

        /// <summary>
        /// Adds value to the current count and lets SetUnlimBust update the flags. With Count 2 and
        /// value -3, the sum -1 is clamped to 0, and the boost is disabled and marked used.
        /// </summary>
        public void AddUnlimBoost<T>(int value) where T : IUnlimLevelBoostModel
        {
            var unlimBoostCount =
                m_unlimBoostServiceModel.UnlimBoostModelsLevel.Find(it => it is T).Count;
            unlimBoostCount += value;
            SetUnlimBust<T>(unlimBoostCount);
        }
        
        /// <summary>
        /// A positive count enables the boost and clears IsUsed. Zero or less clamps the count to
        /// 0, disables the boost and sets IsUsed.
        /// </summary>
        public void SetUnlimBust<T>(int cont) where T : IUnlimLevelBoostModel
        {
            var unlimBoostModel =
                m_unlimBoostServiceModel.UnlimBoostModelsLevel.Find(it => it is T);
            unlimBoostModel.Count = cont;
            if (unlimBoostModel.Count > 0)
            {
                unlimBoostModel.IsEnable = true;
                unlimBoostModel.IsUsed = false;
            }
            else
            {
                unlimBoostModel.Count = 0;
                unlimBoostModel.IsEnable = false;
                unlimBoostModel.IsUsed = true;
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// The class does not declare IInitializable, so this runs only when something calls it
        /// directly.
        /// </summary>
        public void Initialize()
        {
            LoadTime();
        }

        #endregion

        #region Dispose

        public void LateDispose()
        {
            // Saving reads the NTP date from ApplicationContainer, so nothing is written without
            // it.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }

            SaveUnlimTimes();
        }

        #endregion

        #region SaveLoad

        private void LoadTime()
        {
            foreach (UnlimBoostModelPreLevel item in m_unlimBoostServiceModel.UnlimBoostModelsPreLevel)
            {
                if (item.IsOpened)
                {
                    InitTimeBoostUnlim(item);
                }
                else
                {
                    InitNotOpen(item);
                }
            }
        }

        /// <summary>
        /// Restores an opened boost from its saved end date and saving date. The current time comes
        /// from the NTP date, but is moved up to the saving date if that is later, so a clock
        /// reading an earlier time cannot lengthen the boost. Example: saved at 12:00 with end
        /// 12:30, a current time of 11:50 leaves 1800 s and 12:10 leaves 1200 s.
        /// </summary>
        private void InitTimeBoostUnlim(UnlimBoostModelPreLevel unlimBoost)
        {
            if (m_dataBasHolder.GameState.HasKey(string.Format(SAVE_TIME_BOOST, unlimBoost.NameUnlimBoost)))
            {
                var savedEndTime =
                    m_dataBasHolder.GameState.GetStateStringValue(string.Format(SAVE_TIME_BOOST, unlimBoost.NameUnlimBoost));
                DateTime date = ApplicationContainer.Instance.NTPDate.Date;
                DateTime oldDateTime;
                // A failed TryParse leaves DateTime.MinValue. A bad saving date is then never
                // later than now and has no effect, while a bad end date is always earlier than
                // now, so both keys are dropped.
                DateTime.TryParse(
                    m_dataBasHolder.GameState.GetStateStringValue(string.Format(SAVE_CURENT_DATA,
                        unlimBoost.NameUnlimBoost)), CultureInfo.InvariantCulture, DateTimeStyles.None, out oldDateTime);
                DateTime endTime;
                DateTime.TryParse(savedEndTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out endTime);
                if (oldDateTime > date)
                {
                    date = date + (oldDateTime - date);
                }

                // An expired boost has both keys removed and is not enabled here.
                if (date > endTime)
                {
                    m_dataBasHolder.GameState.RemoveState(string.Format(SAVE_TIME_BOOST, unlimBoost.NameUnlimBoost));
                    m_dataBasHolder.GameState.RemoveState(string.Format(SAVE_CURENT_DATA, unlimBoost.NameUnlimBoost));
                    return;
                }

                unlimBoost.EndTime = (endTime - date).TotalSeconds;
                unlimBoost.IsEnable = true;
            }
        }

        /// <summary>
        /// Restores a not-opened boost's remaining seconds and removes the key, so the saved value
        /// is consumed once. LateDispose writes it back if the boost is still enabled.
        /// </summary>
        private void InitNotOpen(UnlimBoostModelPreLevel unlimBoost)
        {
            if (m_dataBasHolder.GameState.HasKey(string.Format(SAVE_NOTOPEN_DURATION, unlimBoost.NameUnlimBoost)))
            {
                unlimBoost.IsEnable = true;
                var duration = m_dataBasHolder.GameState.GetStateFloatValue(string.Format(SAVE_NOTOPEN_DURATION, unlimBoost.NameUnlimBoost), 0f);
                unlimBoost.EndTime = duration;
                m_dataBasHolder.GameState.RemoveState(string.Format(SAVE_NOTOPEN_DURATION, unlimBoost.NameUnlimBoost));
            }
        }

        /// <summary>
        /// Writes each pre-level boost in the form that matches IsOpened. For a disabled boost,
        /// only its end-date key is removed.
        /// </summary>
        private void SaveUnlimTimes()
        {
            if (ApplicationContainer.Instance == null || m_dataBasHolder == null)
            {
                UnityEngine.Debug.Log("Database holder is null");
                return;
            }
            foreach (UnlimBoostModelPreLevel unlimBoost in m_unlimBoostServiceModel.UnlimBoostModelsPreLevel)
            {
                if (unlimBoost.IsEnable && unlimBoost.IsOpened)
                {
                    SaveTime(unlimBoost);
                }
                else if (unlimBoost.IsEnable && !unlimBoost.IsOpened)
                {
                    SaveNotOpened(unlimBoost);
                }
                else
                {
                    if (m_dataBasHolder == null || m_dataBasHolder.GameState == null)
                    {
                        return;
                    }
                    
                    if (m_dataBasHolder.GameState.HasKey(string.Format(SAVE_TIME_BOOST, unlimBoost.NameUnlimBoost)))
                    {
                        m_dataBasHolder.GameState.RemoveState(string.Format(SAVE_TIME_BOOST, unlimBoost.NameUnlimBoost));
                    }
                }
            }
        }

        private void SaveTime(UnlimBoostModelPreLevel unlimBoost)
        {
            // Stores now plus the remaining seconds as an invariant-culture string, and also
            // stores now itself. For example, EndTime 300 saved at 12:00:00 gives an end of
            // 12:05:00.
            DateTime boostTime = ApplicationContainer.Instance.NTPDate.Date.AddSeconds(unlimBoost.EndTime);
            m_dataBasHolder.GameState.SetState(string.Format(SAVE_TIME_BOOST, unlimBoost.NameUnlimBoost),
                boostTime.ToString(CultureInfo.InvariantCulture));
            m_dataBasHolder.GameState.SetState(string.Format(SAVE_CURENT_DATA, unlimBoost.NameUnlimBoost),
                ApplicationContainer.Instance.NTPDate.Date.ToString(CultureInfo.InvariantCulture));
        }

        private void SaveNotOpened(UnlimBoostModelPreLevel unlimBoost)
        {
            // Stored as a float, matching the float read back in InitNotOpen.
            m_dataBasHolder.GameState.SetState(string.Format(SAVE_NOTOPEN_DURATION, unlimBoost.NameUnlimBoost), (float)unlimBoost.EndTime);
        }
    

        #endregion
    }
}
