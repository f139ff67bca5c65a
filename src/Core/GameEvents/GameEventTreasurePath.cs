/*
 * Runs a timed event in which first-time level wins add a reported pair count to a streak.
 * Reaching a reward level's threshold advances the level and marks its rewards claimable. The
 * constructor subscribes to level completions and Dispose unsubscribes. OnWinStreak stores the
 * pair count, which the next first-time win in OnLevelWin consumes. TryClaimLevelRewards then sums
 * the rewards of each claimable level, grants them, and finishes the event once the top level's
 * award is received. Streak and reward state live in m_progress, which is saved through the events
 * hub.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Core.GameEvents
{
    public class GameEventTreasurePath : TimedGameEventBase
    {
        /// <summary>
        /// Reports the event as not allowed in every state.
        /// </summary>
        public override bool IsAllowed()
        {
            return false;
        }
        public override int Priority => 2;
        /// <summary>
        /// True once at least one reward level has been reached.
        /// </summary>
        public override bool HasCustomWarning => m_progress.RewardsLevel > 0;
        public int CountPairs => m_countPairs;
        /// <summary>
        /// Set on each level-up in OnLevelWin. Only the public setter clears it, and Finish skips
        /// ResetProgress while it is set.
        /// </summary>
        private bool m_isNeedShowRerward;
        /// <summary>
        /// Pair count from the latest streak report. OnLevelWin adds it to WinStreakCount, then
        /// zeroes it.
        /// </summary>
        private int m_countPairs;

        public override void Start()
        {
            base.Start();

            // The status list is rebuilt on every start, one entry per config key in dictionary
            // order. Indexing it by RewardsLevel elsewhere relies on each list position matching
            // its reward level.
            m_progress.EventRewardStatuses = new List<TimedEventRewardStatusData>();
            foreach (var rewardCount in m_config.rewardsCount)
            {
                m_progress.EventRewardStatuses.Add(new TimedEventRewardStatusData(rewardCount.Key));
            }
        }

        public bool IsNeedShowRerward {
            get => m_isNeedShowRerward;
            set => m_isNeedShowRerward = value;
        }

        public override bool CanBeStarted()
        {
            var isLastLevelOpened = Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene == SceneLoaded.Map;
            var gameEventsHub = Singleton<ApplicationContainer>.Instance.GameEventsHub;
            var allLevelsCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
            var isStartAfter = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.IsStartAfterLevel;
            // All conditions must hold: enough completed levels, a hub present, the map scene
            // loaded, no wait pending, and the session flag set.
            var result = allLevelsCount >= m_config.MinLevel && gameEventsHub != null && isLastLevelOpened && !IsWait() && isStartAfter;

            if (result)
            {
                // Side effect: a passing check also marks the preview as viewed.
                m_info.IsLevelPreviewViewed = true;
            }

            return result;
        }

        public GameEventTreasurePath(TimedGameEventInfo info, TimedGameEventConfig config)
        {
            m_info = info;
            m_config = config;

            // Subscribing here means completions are heard from construction on. OnLevelComplete
            // filters them with IsActive.
            InitEvents();
        }

        private void InitEvents()
        {

            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelCompleteEvent += OnLevelComplete;
        }

        private void UninitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelCompleteEvent -= OnLevelComplete;
        }

        public override void ShowEntryWindow(Action onWindowClosed)
        {
            // Clears the win flag before the invite window opens. The closing callback is handed
            // on to the window event.
            m_isWinLevel = false;
            base.ShowEntryWindow(onWindowClosed);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTreasurePathInviteWindow(onWindowClosed);
        }

        public void TryClaimLevelRewards()
        {
            // Level 0 means no threshold has been reached yet, so nothing can be claimable.
            if (Progress.RewardsLevel <= 0)
            {
                return;
            }

            // Guards the config lookup for the current level. CheckReward reads this config by
            // index and would throw on a missing key.
            if (!m_config.rewardsCount.TryGetValue(Progress.RewardsLevel, out _))
            {
                Debug.LogError($"Can't claim event rewards: invalid config");
                return;
            }

            CheckReward();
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
        }

        public void OnWinStreak(LevelData data, int count)
        {
            if (!IsActive())
            {
                return;
            }

            // A level that already had stars is a replay. Its streak is discarded, and the
            // animation's last-won points are cleared with it.
            if (data.PrevStarCount != 0)
            {
                m_countPairs = 0;
                m_progress.AnimationLastWonPoints = 0;
                return;
            }

            m_countPairs = count;
        }

        private void OnLevelWin(LevelData data)
        {
            // Only first-time wins count, matching the replay check in OnWinStreak.
            if (data.PrevStarCount > 0)
            {
                return;
            }

            m_isWinLevel = true;
            m_progress.AnimationHasPlayedOnMap = false;

            // Snapshots the pre-win level, streak and threshold for the map animation before any
            // of them change.
            m_progress.LastRewardsLevel = m_progress.RewardsLevel;
            m_progress.LastWinStreakCount = m_progress.WinStreakCount;
            m_progress.LevelsCountUpgrade = m_config.rewardsCount[m_progress.RewardsLevel].levelsCountUpgrade;

            m_progress.AnimationPreviousPoints = m_progress.LastWinStreakCount;
            m_progress.AnimationPreviousMaxPoints = m_config.rewardsCount[m_progress.RewardsLevel].levelsCountUpgrade;

            if (m_progress.RewardsLevel <= GetMaxProgress())
            {
                // Example: threshold 5, streak 3, pairs 4 gives a streak of 7.
                m_progress.WinStreakCount += m_countPairs;
                m_progress.AnimationLastWonPoints = m_countPairs;
                m_countPairs = 0;
            }

            // The score is taken before any wrap-around below, so in the example above it stays 7
            // even if the streak becomes 2.
            m_progress.EventScore = m_progress.WinStreakCount;

            if (m_progress.WinStreakCount >= m_config.rewardsCount[m_progress.RewardsLevel].levelsCountUpgrade
                && m_progress.RewardsLevel <= GetMaxProgress())
            {
                if (m_progress.IsSecondTime)
                {
                    m_progress.IsSecondTimeWin = true;
                }
                // Rewards are only marked here. They are granted later, when CheckReward runs
                // through TryClaimLevelRewards.
                m_progress.EventRewardStatuses[m_progress.RewardsLevel].isClaimReward = true;
                m_isNeedShowRerward = true;
                m_progress.RewardsLevel += 1;

                // Passing the top level clamps back to it and fills the streak to that level's
                // threshold, so the bar shows full.
                if (m_progress.RewardsLevel > GetMaxProgress())
                {
                    m_progress.RewardsLevel = GetMaxProgress();
                    m_progress.WinStreakCount = m_config.rewardsCount[m_progress.RewardsLevel].levelsCountUpgrade;
                }

                m_progress.AnimationHasUpgraded = true;

                if (m_progress.RewardsLevel != GetMaxProgress())
                {
                    // Leftover points carry over using the threshold of the level just passed.
                    // With threshold 5 and streak 7, the new streak is 7 % 5 = 2.
                    m_progress.WinStreakCount = m_progress.WinStreakCount % m_config.rewardsCount[m_progress.RewardsLevel - 1].levelsCountUpgrade;
                }
                else if (m_progress.RewardsLevel == GetMaxProgress() && m_progress.WinStreakCount > m_config.rewardsCount[m_progress.RewardsLevel].levelsCountUpgrade)
                {
                    // Reaching the top level gets no modulo. The streak is only capped at the top
                    // threshold: with a threshold of 8, a streak of 9 becomes 8.
                    m_progress.WinStreakCount = m_config.rewardsCount[m_progress.RewardsLevel].levelsCountUpgrade;
                }
            }

            // Saves after every first-time win, whether or not a level-up happened.
            Singleton<ApplicationContainer>.Instance.GameEventsHub.SaveEvents();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Unsubscribing stops the shared event holder from calling into this disposed event.
            UninitEvents();
        }

        public int GetUnCollectedRewardsCount()
        {
            int result = 0;

            // Example: at RewardsLevel 3, with levels 0 to 2 marked claimable and not yet
            // received, the result is 3.
            for (int i = m_progress.RewardsLevel; i >= 0; i--)
            {
                if (m_progress.EventRewardStatuses[i].isClaimReward
                    && m_progress.EventRewardStatuses[i].isClaimReward
                        && m_progress.EventRewardStatuses[i].isAwardReceived == false)
                {
                    result++;
                }
            }

            return result;
        }

        public void SetMapPanelActivated()
        {
            m_progress.HasInitializedPanelOnMap = true;
        }

        private void CheckReward()
        {
            if (m_progress == null)
            {
                return;
            }

            // Sums values per reward type across levels. Level 0 with Crystal 50, and level 1 with
            // Crystal 100 and Hint 2, give {Crystal:150, Hint:2}, so each type is granted once.
            var awards = new Dictionary<ItemRewardType, float>();

            for (int i = m_progress.RewardsLevel; i >= 0; i--)
            {
                if (m_progress.EventRewardStatuses[i].isClaimReward)
                {
                    foreach (var reward in m_config.rewardsCount[i].rewardTreasurePath)
                    {
                        if (awards.ContainsKey(reward.Type))
                            awards[reward.Type] += reward.Value;
                        else
                            awards.Add(reward.Type, reward.Value);
                    }
                    // Flipping both flags makes each level's rewards grant only once. Later calls
                    // skip the level.
                    m_progress.EventRewardStatuses[i].isClaimReward = false;
                    m_progress.EventRewardStatuses[i].isAwardReceived = true;
                }
            }

            if (awards.Count == 0)
            {
                return;
            }

            foreach (var award in awards)
            {
                GetReward(award.Key, award.Value);
            }

            // Receiving the top level's award ends the event. Finish(false) respects the
            // pending-reward flag.
            if (m_progress.EventRewardStatuses[GetMaxProgress()].isAwardReceived)
            {
                m_info.Status = GameEventStatus.Finished;
                OnStatusChanged(m_info.Status);
                Finish(false);
            }

            // Notifies energy and inventory listeners of the new counts, then persists the cleared
            // claim flags.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChanged();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            Singleton<ApplicationContainer>.Instance.GameEventsHub.SaveEvents();
        }

        private void GetReward(ItemRewardType type, float value)
        {
            // Boost rewards read the current count, add the value and write the sum back. The
            // float value is truncated by the int cast, so 2.9 adds 2. Unlimited energy receives
            // the float minutes as they are.
            switch (type)
            {
                case ItemRewardType.Crystal:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.AddCrystal((int)value);
                    break;
                case ItemRewardType.Hint:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.Hint,
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint) + (int)value);
                    break;
                case ItemRewardType.Magnet:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.Magnet,
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.Magnet) + (int)value);
                    break;
                case ItemRewardType.AddTime:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.AddTime,
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime) + (int)value);
                    break;
                case ItemRewardType.DoubleScore:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.DoubleScore,
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.DoubleScore) + (int)value);
                    break;
                case ItemRewardType.LineHint:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.LineHint,
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.LineHint) + (int)value);
                    break;
                case ItemRewardType.UnlimitedEnergy:
                    Singleton<ApplicationContainer>.Instance.EnergyController.EnergyUnlimActivateInMinutes(value);
                    break;
                case ItemRewardType.TimeFreeze:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.FreezeTime,
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime) + (int)value);
                    break;
                case ItemRewardType.WildCard:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.TrippleWildcard,
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.TrippleWildcard) + (int)value);
                    break;
                case ItemRewardType.UnlimWildCard:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<Assets.Scripts.System.DataBase.Models.UnlimBoosters.IUnlimWildCard>((int)value);
                    break;
                case ItemRewardType.UnlimDoubleScore:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<Assets.Scripts.System.DataBase.Models.UnlimBoosters.IUnlimDoubleScore>((int)value);
                    break;
                // These types, and any unlisted type, grant nothing on this path.
                case ItemRewardType.MaxCombo:
                case ItemRewardType.SmallEnergy:
                case ItemRewardType.EnergyPack_1:
                case ItemRewardType.EnergyPack_2:
                case ItemRewardType.EnergyPack_3:
                case ItemRewardType.EnergyPack_4:
                case ItemRewardType.StrongBox:
                case ItemRewardType.UnlimMagnet:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimDoubleEventScore:
                default:
                    break;
            }
        }

        private void TryStartTimer()
        {
            if (Info.Status != GameEventStatus.Active)
            {
                return;
            }

            var timeNeeded = TimeSpan.FromSeconds(SecondsLeft());
        }

        public override void Finish(bool force = false)
        {
            // ResetProgress is skipped while m_isNeedShowRerward is set.
            base.Finish(force);

            if (!m_isNeedShowRerward)
            {
                ResetProgress();
            }
        }
    }

    [Serializable]
    public class TimedEventRewardStatusData
    {
        public bool isClaimReward;
        public bool isAwardReceived;
        /// <summary>
        /// Holds the config key this status was built for in Start.
        /// </summary>
        public int RewardID = -1;

        public TimedEventRewardStatusData(int rewardID)
        {
            RewardID = rewardID;
        }
    }
}
