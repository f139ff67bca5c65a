/*
 * Runs a permanent cups competition over an endless chain of levels, with a server leaderboard and
 * per-weekday statistics. The constructor builds the endless levels service and subscribes to
 * cycled level completions. A win adds the level's star count as cups, advances the level index,
 * updates today's statistics and posts the score; a loss only updates statistics. Start clears
 * progress, picks the reward tier for the current weekday and starts the countdown. Once time runs
 * out, finishing moves through a score-count popup and then an end popup, and a finish that is not
 * forced archives a ranking entry built from today's statistics.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Core.EndlessLevels.Services;
using Assets.Scripts.Core.GameEvents.CupsEvent;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.SequenceHandlers.ChapterLoadedSequence;
using Assets.Scripts.System.SequenceHandlers.LevelCompleteSequence;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Core.GameEvents.CupsEvent;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.Core.GameEvents
{
    public class GameEventCups : PermanentGameEventBase
    {
        private FeatureConfigManager m_featureConfigManager;
        private IEndlessLevelsService m_endlessLevelsService;

        private readonly PopupShowController m_popupShowController;

        public override int Priority => 5;
        private NTPDate CurrentNTPDate => ApplicationContainer.Instance.NTPDate;

        public GameEventCups(PermanentGameEventInfo info, PermanentGameEventConfig config, FeatureConfigManager featureConfigManager, PopupShowController popupShowController)
        {
            m_info = info;
            m_config = config;
            m_featureConfigManager = featureConfigManager;
            m_popupShowController = popupShowController;

            m_endlessLevelsService = new EndlessLevelsService(m_featureConfigManager);
            UninitEvents();
            InitEvents();
        }

        public override void Load()
        {
            base.Load();
            
            // Feeds the saved level index and visible number back into the endless levels service,
            // so it resumes at the stored position.
            m_endlessLevelsService.LoadLastLevelIndex(m_progress.CurrentLevelIndexValue, m_progress.CurrentLevelVisibleNumber);
        }

        /// <summary>
        /// Order matters here. ResetProgress clears IsEntryPopupReady, so the ready flag must be
        /// set after it. The tier is then chosen from today's day, and the timer starts from
        /// SecondsLeft.
        /// </summary>
        public override void Start()
        {
            base.Start();

            ResetProgress();

            Info.IsEntryPopupReady = true;
            Progress.IsEntryWindowWatched = false;

            SetUpCorrectTierReward();
            m_endlessLevelsService.Initializ();
            TriggerTimerStart();
        }

        public override void JoinToEvent()
        {
            base.JoinToEvent();

            JoinToCup();
        }

        /// <summary>
        /// Registers the player with the server cup using the profile name, current region, local
        /// time and avatar index. The local state changes happen only inside the completion
        /// callback.
        /// </summary>
        public void JoinToCup()
        {
            ApplicationContainer.Instance.DataBaseHolder.PlayFabService.Cup_JoinCup
            (
                ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileName,
                RegionInfo.CurrentRegion.ToString(),
                DateTimeOffset.Now,
                ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex,
                () =>
                {
                    m_info.CurrentEventID = m_config.IdEvent;

                    // Setting up player previous position in leaderboard in order to show change of position after event end.
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState("cup_my_last_index", -1);

                    // IdEvent is nullable, so the previous-event key is written only when it has a
                    // value, stored as an int.
                    if (m_config.IdEvent is { } value)
                    {
                        int intValue = (int)value;
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.CUPS_PREVIOUS_EVENT_ID_KEY, intValue);
                    }
                    
                    Console.LOG("[CUPS] Join Name = " + ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileName);
                }
            );
        }

        public override void ShowEntryWindow(Action onWindowClosed)
        {
            base.ShowEntryWindow(onWindowClosed);
            
            // The entry popup is marked as used and saved as soon as the window is shown.
            ApplicationContainer.Instance.EventHolder.OnShowCupsEventMainWindow(onWindowClosed);
            Info.IsEntryPopupReady = false;
            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        public override bool IsAllowed()
        {
            return true;
        }

        /// <summary>
        /// Starting needs the in-game context, a loaded database and at least CupsStartAfterLevel
        /// completed levels. The null check protects the level count lookup that follows it.
        /// </summary>
        public override bool CanBeStarted()
        {
            if (!ApplicationContainer.InGame())
            {
                return false;
            }

            if (ApplicationContainer.Instance.DataBaseHolder == null)
            {
                return false;
            }

            if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < m_featureConfigManager.Config.CupsStartAfterLevel)
            {
                return false;
            }

            return true;
        }

        private void InitEvents()
        {
            // Listens to the cycled level completion event, not the plain level complete event.
            ApplicationContainer.Instance.EventHolder.OnLevelCompleteCycleEvent += OnLevelComplete;
        }

        private void UninitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnLevelCompleteCycleEvent -= OnLevelComplete;
        }

        private void OnLevelComplete(LevelData data, bool isWin)
        {
            if (!IsActive())
            {
                return;
            }

            if (isWin)
            {
                OnLevelWin(data);
            }
            else
            {
                OnLevelLose();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            UninitEvents();
        }

        /// <summary>
        /// Clears the shown marks of the three cups popups so that a new round can show them again.
        /// Place, index, cups and flags return to their start values. PreviousLevelIndex stays -1
        /// until the first win copies the current index into it.
        /// </summary>
        public override void ResetProgress()
        {
            base.ResetProgress();

            m_popupShowController.RemovePopupShown(PopupType.Cups);
            m_popupShowController.RemovePopupShown(PopupType.CupsEnd);
            m_popupShowController.RemovePopupShown(PopupType.CupsFinalizeCountDown);
            
            m_progress.CurrentLeaderboardPlace = 1;
            m_progress.PreviousLevelIndex = -1;
            m_progress.CurrentLevelIndexValue = 0;
            m_progress.TotalCupsCollectedValue = 0;
            m_progress.LastLevelWonDateTime = new DateTime();
            m_progress.IsEntryWindowWatched = false;
            m_info.IsEntryPopupReady = false;
            m_progress.IsExitWindowWatched = false;
            m_progress.IsEventScoreCountShown = false;
        }

        /// <summary>
        /// A forced finish skips archiving this round's statistics.
        /// </summary>
        public override void Finish(bool force = false)
        {
            base.Finish(force);

            TryFinishEvent();

            if (!force)
            {
                SaveCurrentEventProgressStatistic();
            }
        }

        /// <summary>
        /// Each call opens either the score-count popup or the end popup, never both. The end stage
        /// needs IsEventScoreCountShown to be true, and only StartScoreCount sets it to true.
        /// </summary>
        public void TryFinishEvent()
        {
            TryStartEventScoreCount();
            TryEndEvent();
        }

        /// <summary>
        /// Returns the event to Allowed, refreshes the map views, saves, forces a sync and asks for
        /// events to be scheduled again.
        /// </summary>
        public void TriggerEventEnd()
        {
            m_info.Status = GameEventStatus.Allowed;
            OnStatusChanged(m_info.Status);
            ApplicationContainer.Instance.EventHolder.OnMapActive();
            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
            ApplicationContainer.Instance.EventHolder.OnUpdateCupsEventMapView();
            ApplicationContainer.Instance.GameEventsHub.Sync(true);
            ApplicationContainer.Instance.EventHolder.OnTryScheduleEvents();
        }

        public override long GetCurrentTimestamp()
        {
            // DateTime ticks are 100-nanosecond units, so this timestamp compares only with other
            // tick values, not with seconds.
            return ApplicationContainer.Instance.NTPDate.UTCDate.Ticks;
        }

        public void TriggerTimerStart()
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(SecondsLeft());
            ApplicationContainer.Instance.EventHolder.OnStartCupsEventTimer(timeSpan);
        }

        private void TryStartEventScoreCount()
        {
            if (IsEventScoreCountValid())
            {
                TryCallScoreCountPopup();
            }
        }

        /// <summary>
        /// The active flag guard starts the DurationOfScoreCounting countdown only once. Setting
        /// both flags makes IsEventScoreCountValid false from then on.
        /// </summary>
        public void StartScoreCount()
        {
            if (!m_progress.IsEventScoreCountActive)
            {
                ApplicationContainer.Instance.EventHolder.OnStartCupsScoreCountTimer(TimeSpan.FromSeconds(m_config.DurationOfScoreCounting));
                
                m_progress.IsEventScoreCountShown = true;
                m_progress.IsEventScoreCountActive = true;
                
                ApplicationContainer.Instance.EventHolder.OnUpdateCupsEventMapView();
            }
        }

        /// <summary>
        /// True only after time has run out and before the score count was shown or started.
        /// </summary>
        public bool IsEventScoreCountValid()
        {
            return SecondsLeft() <= 0 && !m_progress.IsEventScoreCountShown && !m_progress.IsEventScoreCountActive;
        }

        private void TryEndEvent()
        {
            if (IsEventEndValid())
            {
                // Marking the exit window as watched first makes IsEventEndValid false, so the end
                // popup is requested only once.
                m_progress.IsExitWindowWatched = true;
                TryCallEventEndPopup();
            }
        }

        public bool IsEventEndValid()
        {
            return SecondsLeft() <= 0 && m_progress.IsEventScoreCountShown && !m_progress.IsEventScoreCountActive && !m_progress.IsExitWindowWatched;
        }

        /// <summary>
        /// A popup may open only on the map scene, with no popup sequence, no open pooled window,
        /// and neither the chapter-loaded nor the level-complete sequence running.
        /// </summary>
        private bool CanCallPopup()
        {
            bool isPopupSequenceActive = ApplicationContainer.Instance.PopupQueueController.IsPopupSequenceActive;
            bool existOpenWindow = ApplicationContainer.Instance.UIController.PoolWindowNew.Count > 0;
            bool isMainMenuActive = ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Map;

            bool isLevelFlowActive = ApplicationContainer.Instance.InGameSequenceHub.GetSequence<ChapterLoadedSequenceHandler>().IsSequenceActive() ||
                                     ApplicationContainer.Instance.InGameSequenceHub.GetSequence<LevelCompleteSequenceHandler>().IsSequenceActive();

            return !isPopupSequenceActive && !existOpenWindow && isMainMenuActive && !isLevelFlowActive;
        }

        private void TryCallInvitePopup()
        {
            if (CanCallPopup())
            {
                ApplicationContainer.Instance.EventHolder.OnShowCupsEventMainWindow();
                Info.IsEntryPopupReady = false;
                ApplicationContainer.Instance.GameEventsHub.SaveEvents();
                // Records the Cups popup as shown; ResetProgress clears that mark for the next
                // round.
                m_popupShowController.SetPopupShown(PopupType.Cups);
            }
        }

        private void TryCallScoreCountPopup()
        {
            CanCallPopup();
            m_popupShowController.ForcePopupToShow(PopupType.CupsFinalizeCountDown);
        }

        private void TryCallEventEndPopup()
        {
            CanCallPopup();
            m_popupShowController.ForcePopupToShow(PopupType.CupsEnd);
        }

        /// <summary>
        /// Reads only today's entry, keyed by the raw DayOfWeek value with Sunday as 0. It returns
        /// 0 when there is no entry or nothing was played, which avoids dividing by zero.
        /// </summary>
        public double GetAverageWinRateInPercentage()
        {
            double averageWinRateInPercentageResult = 0;

            int currentDayIndex = (int)CurrentNTPDate.Date.DayOfWeek;
            var eventData = Progress.EventProgressStatistic.Find(it => it.CurrentDayIndex == currentDayIndex);
            if (eventData == null || eventData.TotalLevelsPlayedToday == 0)
            {
                return averageWinRateInPercentageResult;
            }

            // Example: 3 wins out of 4 played gives 75. TotalLevelsPlayedToday grows on wins and
            // losses.
            averageWinRateInPercentageResult = (double)eventData.TodayWinCount / eventData.TotalLevelsPlayedToday * 100;
            return averageWinRateInPercentageResult;
        }

        public double GetAverageLoseRateInPercentage()
        {
            double averageLooseRateInPercentageResult = 0;

            int currentDayIndex = (int)CurrentNTPDate.Date.DayOfWeek;
            var eventData = Progress.EventProgressStatistic.Find(it => it.CurrentDayIndex == currentDayIndex);
            if (eventData == null || eventData.TotalLevelsPlayedToday == 0)
            {
                return averageLooseRateInPercentageResult;
            }

            // Uses the same lookup as the win rate. Example: 1 loss out of 4 played gives 25.
            averageLooseRateInPercentageResult = (double)eventData.TodayLooseCount / eventData.TotalLevelsPlayedToday * 100;
            return averageLooseRateInPercentageResult;
        }

        public double GetAverageCupsPerLevelCount()
        {
            double averageCupsPerLevelResult = 0;

            int currentDayIndex = (int)CurrentNTPDate.Date.DayOfWeek;
            var eventData = Progress.EventProgressStatistic.Find(it => it.CurrentDayIndex == currentDayIndex);
            // The empty check matters because LINQ Average throws on an empty sequence. Example:
            // cups of 3, 2 and 1 average to 2.
            if (eventData == null || eventData.CupsPerLevelList.Count == 0)
            {
                return averageCupsPerLevelResult;
            }

            averageCupsPerLevelResult = eventData.CupsPerLevelList.Average();
            return averageCupsPerLevelResult;
        }

        public int NextLevelVisualNumber()
        {
            return m_endlessLevelsService.GetNextLevelVisualNumber();
        }

        public void OpenNextLevel()
        {
            LevelModel nextLevel = m_endlessLevelsService.OpenNextLevel();
            // Stores the opened level's LevelNumber as the current index, so Load can restore it
            // later.
            m_progress.CurrentLevelIndexValue = nextLevel.LevelNumber;

            ApplicationContainer.Instance.EventHolder.ShowCycledLevelPreview(nextLevel);
        }

        private void SaveCurrentEventProgressStatistic()
        {
            // Round indexes start at 1 and grow by one with each archived entry. The averages come
            // from today's entry only, not from the whole round.
            int eventRoundIndex = Progress.PersonalEventRankingProgress.Count + 1;
            CupsEventRankingProgress currentEventProgressStatistic = new CupsEventRankingProgress
            {
                EventRoundIndex = eventRoundIndex,
                TotalCupsCollected = Progress.TotalCupsCollectedValue,
                LeaderboardPlaceOwned = Progress.CurrentLeaderboardPlace,
                AverageWinRateValue = GetAverageWinRateInPercentage(),
                AverageLooseRateValue = GetAverageLoseRateInPercentage(),
                AverageCupsPerLevelValue = GetAverageCupsPerLevelCount()
            };
            Progress.PersonalEventRankingProgress.Add(currentEventProgressStatistic);
        }

        private void OnLevelWin(LevelData data)
        {
            // The star count of a won level is the number of cups it earns.
            UpdateProgress(data.StarCount);
            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        private void OnLevelLose()
        {
            UpdateStatistic(isWin: false);
            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        private void UpdateProgress(int cupsCollectedValue)
        {
            // The previous index takes the value from before the increment. Example: index 4
            // becomes previous 4 and current 5.
            Progress.PreviousLevelIndex = Progress.CurrentLevelIndexValue;
            Progress.CurrentLevelIndexValue++;
            Progress.CurrentLevelVisibleNumber++;

            Progress.TotalCupsCollectedValue += cupsCollectedValue;
            Progress.LastLevelWonDateTime = CurrentNTPDate.Date;

            m_endlessLevelsService.WinLevel();

            UpdateStatistic(true, cupsCollectedValue);

            // Posts only this level's cups, not the running total, and ignores the completion
            // callback.
            ApplicationContainer.Instance.DataBaseHolder.PlayFabService.Cup_PostScore
            (
                cupsCollectedValue,
                RegionInfo.CurrentRegion.ToString(),
                () => { }
            );
        }

        /// <summary>
        /// Finds today's entry by weekday. A new entry is appended only after its counters are set.
        /// Both outcomes raise TotalLevelsPlayedToday, but only wins add to the cups list used for
        /// the averages.
        /// </summary>
        private void UpdateStatistic(bool isWin, int cupsCollectedValue = 0)
        {
            bool needToAdd = false;
            int currentDayIndex = (int)CurrentNTPDate.Date.DayOfWeek;
            CupsEventStatsProgress eventData = Progress.EventProgressStatistic.Find(it => it.CurrentDayIndex == currentDayIndex);
            if (eventData == null)
            {
                eventData = new CupsEventStatsProgress();
                needToAdd = true;
            }

            if (isWin)
            {
                eventData.CupsCollectedToday += cupsCollectedValue;
                eventData.CupsPerLevelList.Add(cupsCollectedValue);
                ++eventData.TodayWinCount;
                ++eventData.TotalLevelsPlayedToday;
            }
            else
            {
                ++eventData.TodayLooseCount;
                ++eventData.TotalLevelsPlayedToday;
            }

            if (needToAdd)
            {
                Progress.EventProgressStatistic.Add(eventData);
            }
        }

        public bool HasRewardAfterEventEnd()
        {
            // A place counts as rewarded when the current tier has a reward entry for it.
            List<CupsEventRewardModel> rewards = m_config.LeaderboardTierRewards.Keys
                .Where(it => it.TierType == Progress.CurrentRewardTierType)
                .Select(it => m_config.LeaderboardTierRewards[it]).FirstOrDefault();
            // Only the first tier whose type matches is checked. The result is false when no tier
            // matches.
            return rewards != null && rewards.Exists(it => it.LeaderboardPosition == m_progress.CurrentLeaderboardPlace);
        }

        /// <summary>
        /// Uses the same tier lookup as HasRewardAfterEventEnd, written as a loop. A position with
        /// no reward entry grants nothing.
        /// </summary>
        public void ApplyReward(int leaderboardPosition)
        {
            List<CupsEventRewardModel> rewardsModelList = null;
            foreach (CupsRewardTierModel tier in m_config.LeaderboardTierRewards.Keys)
            {
                if (tier.TierType == Progress.CurrentRewardTierType)
                {
                    rewardsModelList = m_config.LeaderboardTierRewards[tier];
                    break;
                }
            }

            if (rewardsModelList != null)
            {
                var rewardModel = rewardsModelList.Find(it => it.LeaderboardPosition == leaderboardPosition);
                if (rewardModel != null)
                {
                    ApplyCorrectReward(rewardModel);
                }
            }
        }

        private void ApplyCorrectReward(CupsEventRewardModel rewardModel)
        {
            // All three crystal sizes add RewardCount crystals. TripleHint maps to the consumable
            // LineHint boost, and the other types map to non-consumable boosts.
            switch (rewardModel.RewardType)
            {
                case CupsEventRewardType.CrystalBig:
                case CupsEventRewardType.CrystalMedium:
                case CupsEventRewardType.CrystalSmall:
                    ApplicationContainer.Instance.DataBaseHolder.Profiles.AddCrystal(rewardModel.RewardCount);
                    break;

                case CupsEventRewardType.TripleHint:
                    ApplicationContainer.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.LineHint, rewardModel.RewardCount);
                    break;

                case CupsEventRewardType.WildCard:
                    ApplicationContainer.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.TrippleWildcard, rewardModel.RewardCount);
                    break;

                case CupsEventRewardType.Magnet:
                    ApplicationContainer.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.Magnet, rewardModel.RewardCount);
                    break;

                case CupsEventRewardType.AddTime:
                    ApplicationContainer.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.AddTime, rewardModel.RewardCount);
                    break;
            }
            
            // Fires even when the reward type has no matching case.
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        /// <summary>
        /// Uses the Monday-based 1-to-7 day and takes the first tier whose start and end days
        /// contain it, with both ends inclusive. Example: Wednesday is 3, so a tier spanning 1 to 4
        /// is chosen. If no tier matches, the earlier tier type stays.
        /// </summary>
        private void SetUpCorrectTierReward()
        {
            int currentDayIndex = GetCurrentDayIndex();
            foreach (CupsRewardTierModel reward in Config.LeaderboardTierRewards.Keys)
            {
                if (currentDayIndex >= reward.TierStartDay && currentDayIndex <= reward.TierEndDay)
                {
                    m_progress.CurrentRewardTierType = reward.TierType;
                    return;
                }
            }
        }

        private int GetCurrentDayIndex()
        {
            // Other days keep their DayOfWeek value. For example, Saturday stays 6, which puts
            // Sunday's 7 after it.
            int currentDayIndex = (int)CurrentNTPDate.Date.DayOfWeek;
            if (currentDayIndex == 0) // Fix for sunday, because start of week is Monday.
            {
                currentDayIndex = 7;
            }

            return currentDayIndex;
        }
    }
}
