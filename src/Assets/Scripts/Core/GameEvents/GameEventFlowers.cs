/*
 * Runs a win-streak event whose reward level rises and falls with level results. The constructor
 * subscribes to level complete and cancel notifications, and the instance stays subscribed until
 * Dispose. Each three-star win grows the streak and raises the reward level once the streak
 * reaches LevelsCountToUpgrade. Fewer stars drop one level, and a loss or cancel clears both
 * values. A two-star result keeps a backup so Recalculate can replay it as a three-star win, and
 * every change is saved through the hub.
 */
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Core.GameEvents
{
    public class GameEventFlowers : TimedGameEventBase
    {
        /// <summary>
        /// UniTask.Delay waits this many milliseconds before the freeze-time reward is granted, so
        /// it arrives after the wildcard reward rather than with it.
        /// </summary>
        private const int FREEZE_TIME_BOOSTER_DELAY = 1400;

        public override bool IsAllowed()
        {
            return false;
        }
        
        public override int Priority => 1;
        public override bool HasCustomWarning => m_progress.RewardsLevel > 0;

        
        /// <summary>
        /// The event can start only after at least MinLevel levels are complete and while no Bags
        /// event is active; a missing hub also blocks it.
        /// </summary>
        public override bool CanBeStarted()
        {
            GameEventsHub gameEventHub = ApplicationContainer.Instance.GameEventsHub;
            return ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_config.MinLevel
                && gameEventHub != null && gameEventHub.FindActiveTimedEvent(GameEventType.Bags) == null;
        }
        public GameEventFlowers(TimedGameEventInfo info, TimedGameEventConfig config)
        {
            m_info = info;
            m_config = config;

            InitEvents();
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnLevelCompleteEvent += OnLevelComplete;
            ApplicationContainer.Instance.EventHolder.OnLevelCanceledEvent += OnLevelCanceled;
        }

        private void UninitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnLevelCompleteEvent -= OnLevelComplete;
            ApplicationContainer.Instance.EventHolder.OnLevelCanceledEvent -= OnLevelCanceled;
        }

        /// <summary>
        /// Clearing the win flag means a later Dispose in the Game scene resets progress, unless a
        /// win is recorded after this window opens.
        /// </summary>
        public override void ShowEntryWindow(Action onWindowClosed)
        {
            m_isWinLevel = false;
            base.ShowEntryWindow(onWindowClosed);
            ApplicationContainer.Instance.EventHolder.OnShowFlowerPowerMainWindow(onWindowClosed);
        }

        /// <summary>
        /// Grants the rewards listed for the current reward level. Level 0 grants nothing, and a
        /// level with no config entry logs an error. Example: level 2 with wildcardCount 1 and
        /// timeFreeze 0 sends a single wildcard claim.
        /// </summary>
        public void TryClaimLevelRewards()
        {
            if (Progress.RewardsLevel <= 0)
                return;

            if (!m_config.rewardsCount.TryGetValue(Progress.RewardsLevel, out GameEventsRewardsModel rewardsModel))
            {
                Debug.LogError("Can't claim event rewards: invalid config");
                return;
            }

            if (rewardsModel.wildcardCount > 0)
            {
                ApplicationContainer.Instance.EventHolder.OnClaimEventReward(EventsRewardType.WildCard, rewardsModel.wildcardCount);
            }

            if (rewardsModel.timeFreeze > 0)
            {
                // This call is not awaited, so the method returns at once and the freeze-time
                // claim follows after the delay.
                DelayFreezeTimeBooster(rewardsModel).Forget();
            }
        }

        private async UniTask DelayFreezeTimeBooster(GameEventsRewardsModel rewardsModel)
        {
            await UniTask.Delay(FREEZE_TIME_BOOSTER_DELAY);
            ApplicationContainer.Instance.EventHolder.OnClaimEventReward(EventsRewardType.FreezeTime, rewardsModel.timeFreeze);
        }

        private void OnLevelComplete(LevelData data, bool isWin)
        {
            if (!IsActive())
                return;

            if (isWin)
                OnLevelWin(data);
            else
                OnLevelLose(data);
        }

        private void OnLevelWin(LevelData data)
        {
            m_isWinLevel = true;
            IncrimentData(data.StarCount, data.PrevStarCount);
        }

        /// <summary>
        /// Only a result that was two stars before and is three stars now gets replayed. The backup
        /// taken for the two-star result is restored, then the result is counted as a first
        /// three-star win. Example: at level 2 with streak 1, two stars backs up (2, 1) and drops
        /// to level 1. Three stars then restores (2, 1) and raises the streak to 2 if level 2 is
        /// below the maximum.
        /// </summary>
        public override void Recalculate(int starCount)
        {
            base.Recalculate(starCount);

            if (!m_isNeedRecalculate || starCount != 3)
            {
                return;
            }

            m_isNeedRecalculate = false;
            m_progress.RewardsLevel = m_beckUp.RewardLevel;
            m_progress.WinStreakCount = m_beckUp.WinStreakCount;

            IncrimentData(starCount);
        }

        /// <summary>
        /// The Last values hold the state before this result. Fewer than three stars drops one
        /// reward level, clamped at 0, and the streak is cleared only when the drop went below
        /// zero. Level 0 with streak 2 and one star ends at level 0, streak 0, while level 1 keeps
        /// its streak of 2.
        /// </summary>
        private void IncrimentData(int starCount, int prewStarCoun = 0)
        {
            m_progress.LastRewardsLevel = m_progress.RewardsLevel;
            m_progress.LastWinStreakCount = m_progress.WinStreakCount;

            if (starCount < 3)
            {
                if (starCount == 2)
                {
                    m_isNeedRecalculate = true;
                    SetBeckUp();
                }

                m_progress.RewardsLevel -= 1;

                if (m_progress.RewardsLevel < 0)
                {
                    m_progress.RewardsLevel = 0;

                    if (m_progress.WinStreakCount > 0)
                        m_progress.WinStreakCount = 0;
                }

                ApplicationContainer.Instance.GameEventsHub.SaveEvents();

                return;
            }
            else if (starCount == 3 && prewStarCoun == 3)
            {
                ApplicationContainer.Instance.GameEventsHub.SaveEvents();
                return;
            }

            m_progress.LastWinStreakCount = m_progress.WinStreakCount;

            // At the maximum reward level the streak stops growing. Example with
            // LevelsCountToUpgrade 2: at level 0, streak 1, a new three-star win makes the streak
            // 2, so the level becomes 1 and the streak restarts at 0.
            if (m_progress.RewardsLevel < GetMaxProgress())
            {
                m_progress.WinStreakCount += 1;
            }

            if (m_progress.WinStreakCount >= m_config.LevelsCountToUpgrade && m_progress.RewardsLevel < GetMaxProgress())
            {
                m_progress.RewardsLevel += 1;
                m_progress.WinStreakCount = 0;
            }

            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        private void OnLevelLose(LevelData data)
        {
            RestoreProgress();
            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        private void OnLevelCanceled()
        {
            if (!IsActive())
                return;

            RestoreProgress();
            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        private void RestoreProgress()
        {
            m_progress.WinStreakCount = 0;
            m_progress.RewardsLevel = 0;
        }

        public override void ResetProgress()
        {
            base.ResetProgress();
            RestoreProgress();
            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        /// <summary>
        /// Base disposal runs first. Progress is then reset and saved only in the Game scene and
        /// only if no win has set m_isWinLevel since ShowEntryWindow last cleared it; unsubscribing
        /// comes last.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Game && !m_isWinLevel)
            {
                ResetProgress();
            }

            UninitEvents();
        }

        /// <summary>
        /// The snapshot is taken on a two-star result, and both GetBekUp and Recalculate copy it
        /// back into progress.
        /// </summary>
        protected override void SetBeckUp()
        {
            base.SetBeckUp();
            m_beckUp = new ModelBeckUp();
            m_beckUp.RewardLevel = m_progress.RewardsLevel;
            m_beckUp.WinStreakCount = m_progress.WinStreakCount;
        }

        protected override void GetBekUp()
        {
            base.GetBekUp();
            m_progress.RewardsLevel = m_beckUp.RewardLevel;
            m_progress.WinStreakCount = m_beckUp.WinStreakCount;
        }
    }
}
