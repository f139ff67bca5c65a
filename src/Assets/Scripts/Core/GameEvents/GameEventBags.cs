/*
 * Runs a timed bag event that pays in-level rewards as the player moves through a level and tracks
 * a reward tier across level results. The constructor subscribes to the turn, level-complete and
 * level-cancel events of the shared event holder, and Dispose removes those subscriptions. On each
 * turn the turn count becomes a progress fraction, and when that fraction first crosses 0.3, 0.5
 * or 0.66 the reward configured for the current RewardsLevel fires. Three-star wins build a streak
 * that raises RewardsLevel, lower results drop it one step, and losses and cancels clear it. A
 * two-star win snapshots progress so that a later three-star Recalculate can replay the win from
 * the snapshot.
 */
using System;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.GameEvents
{
    public class GameEventBags : TimedGameEventBase
    {
        public override bool IsAllowed()
        {
            return false;
        }

        public override int Priority => 1;
        /// <summary>
        /// A custom warning is shown only while a tier above zero is held, which is the state a
        /// loss or cancel clears.
        /// </summary>
        public override bool HasCustomWarning => m_progress.RewardsLevel > 0;

        /// <summary>
        /// The event needs the completed level count to reach MinLevel and an existing hub, and it
        /// cannot start while a Flowers timed event is active.
        /// </summary>
        public override bool CanBeStarted()
        {
            GameEventsHub gameEventsHub = ApplicationContainer.Instance.GameEventsHub;
            return ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_config.MinLevel && gameEventsHub != null && gameEventsHub.FindActiveTimedEvent(GameEventType.Flowers) == null;
        }

        public GameEventBags(TimedGameEventInfo info, TimedGameEventConfig config)
        {
            m_info = info;
            m_config = config;
            Debug.Log("Treasure path = " + config.MinLevel);
            InitEvents();
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnLevelCompleteEvent += OnLevelComplete;
            ApplicationContainer.Instance.EventHolder.OnLevelCanceledEvent += OnLevelCanceled;
            ApplicationContainer.Instance.EventHolder.OnPlayerMakeTurnEvent += OnPlayerMakeTurn;
        }

        private void UninitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnLevelCompleteEvent -= OnLevelComplete;
            ApplicationContainer.Instance.EventHolder.OnLevelCanceledEvent -= OnLevelCanceled;
            ApplicationContainer.Instance.EventHolder.OnPlayerMakeTurnEvent -= OnPlayerMakeTurn;
        }

        public override void ShowEntryWindow(Action onWindowClosed)
        {
            // Clears the win flag, so a Dispose in the game scene before the next win resets
            // progress.
            m_isWinLevel = false;
            base.ShowEntryWindow(onWindowClosed);
            ApplicationContainer.Instance.EventHolder.OnShowGoodieBagsMainWindow(onWindowClosed);
        }

        /// <summary>
        /// Nothing happens while the event is inactive, when no model is given or when the tier is
        /// 0 or below.
        /// </summary>
        private void OnPlayerMakeTurn(LevelDataModel levelDataModel)
        {
            if (!IsActive())
            {
                return;
            }

            if (levelDataModel == null)
            {
                return;
            }

            if (Progress.RewardsLevel <= 0)
            {
                return;
            }

            // Progress is turns divided by pairs, and bot levels halve the divisor. Example: 10
            // pairs gives a divisor of 10 on a normal level and 5 on a bot level.
            float maxProgress = levelDataModel.PairCount;
            if (levelDataModel.IsBot)
            {
                maxProgress = levelDataModel.PairCount / 2f;
            }

            // The previous fraction uses the same formula one turn earlier, so each threshold is
            // crossed on exactly one turn. Example: with a divisor of 10 and TurnCount 3, the
            // fraction moves from 0.2 to 0.3 and crosses the 0.3 mark.
            float lastProgress = levelDataModel.TurnCount > 0 ? (levelDataModel.TurnCount - 1) / maxProgress : 0;
            float currentProgress = levelDataModel.TurnCount / maxProgress;

            TryClaimLevelRewards(currentProgress, lastProgress);
            ApplicationContainer.Instance.EventHolder.OnLevelEventProgressBarFill(currentProgress);
        }

        /// <summary>
        /// Thresholds are tested from the highest down in an else-if chain, so at most one branch
        /// runs per turn. Example: with a divisor of 2, turn 1 moves from 0 to 0.5 and runs only
        /// the 0.5 branch.
        /// </summary>
        private void TryClaimLevelRewards(float currentProgress, float prevProgress)
        {
            if (Progress.RewardsLevel <= 0)
            {
                return;
            }

            m_isWinLevel = false;

            // Rewards are looked up by the current RewardsLevel. A missing entry logs an error and
            // pays nothing.
            if (!m_config.rewardsCount.TryGetValue(Progress.RewardsLevel, out GameEventsRewardsModel rewardsModel))
            {
                Debug.LogError("Can't claim event rewards: invalid config");
                return;
            }

            if (currentProgress >= 0.66f && prevProgress < 0.66f)
            {
                if (rewardsModel.tripleHintsCount > 0)
                {
                    ApplicationContainer.Instance.EventHolder.OnForceDrawBoostBW();
                    ApplicationContainer.Instance.EventHolder.OnClaimEventReward(EventsRewardType.LineHint, rewardsModel.tripleHintsCount);
                }
            }
            else if (currentProgress >= 0.5f && prevProgress < 0.5f)
            {
                if (rewardsModel.additionalTime > 0)
                {
                    ApplicationContainer.Instance.EventHolder.OnTriggerBagCollectAnimation(EventsRewardType.HourGlass);
                }

                if (rewardsModel.timeFreeze > 0)
                {
                    // The freeze reward is claimed in the animation callback, after the collect
                    // animation. The hourglass only triggers its animation here.
                    ApplicationContainer.Instance.EventHolder.OnTriggerBagCollectAnimation(EventsRewardType.FreezeTime,
                        () => { ApplicationContainer.Instance.EventHolder.OnClaimEventReward(EventsRewardType.FreezeTime, rewardsModel.timeFreeze); });
                }
            }
            else if (currentProgress >= 0.3f && prevProgress < 0.3f)
            {
                if (rewardsModel.wildcardCount > 0)
                {
                    ApplicationContainer.Instance.EventHolder.OnPlayWildCardEventCreationAnimation();
                    ApplicationContainer.Instance.EventHolder.OnTriggerBagCollectAnimation(EventsRewardType.WildCard);
                    ApplicationContainer.Instance.EventHolder.OnClaimEventReward(EventsRewardType.WildCard, rewardsModel.wildcardCount);
                }
            }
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
                OnLevelLose(data);
            }
        }

        private void OnLevelWin(LevelData data)
        {
            m_isWinLevel = true;
            // Scores the new star count against the star count the level had before.
            IncrimentData(data.StarCount, data.PrevStarCount);
        }

        /// <summary>
        /// Acts only after a two-star win set the flag, and only when the new count is 3. It
        /// restores the tier and streak saved before the two-star penalty and replays the result as
        /// a first three-star win. Example: tier 2 with streak 1 saves (2,1) and drops to tier 1 on
        /// two stars; Recalculate(3) restores (2,1) and then adds one to the streak.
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
        /// The Last fields keep the values from before this result. Below three stars the tier
        /// drops by one; if it would go negative it stays at 0 and the streak is cleared. Exactly
        /// two stars also snapshots the state before the penalty.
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

                m_progress.RewardsLevel--;
                if (m_progress.RewardsLevel < 0)
                {
                    m_progress.RewardsLevel = 0;
                    if (m_progress.WinStreakCount > 0)
                    {
                        m_progress.WinStreakCount = 0;
                    }
                }

                ApplicationContainer.Instance.GameEventsHub.SaveEvents();
                return;
            }

            // A repeat three-star result on a level that already had three stars changes nothing.
            if (starCount == 3 && prewStarCoun == 3)
            {
                ApplicationContainer.Instance.GameEventsHub.SaveEvents();
                return;
            }

            m_progress.LastWinStreakCount = m_progress.WinStreakCount;

            // The streak grows only below the maximum tier. Example: with LevelsCountToUpgrade 3,
            // tier 1 and streak 2, a three-star win makes the streak 3, then the tier becomes 2
            // with streak 0.
            if (m_progress.RewardsLevel < GetMaxProgress())
            {
                m_progress.WinStreakCount++;
            }

            if (m_progress.WinStreakCount >= m_config.LevelsCountToUpgrade && m_progress.RewardsLevel < GetMaxProgress())
            {
                m_progress.RewardsLevel++;
                m_progress.WinStreakCount = 0;
            }

            ApplicationContainer.Instance.GameEventsHub.SaveEvents();
        }

        private void OnLevelLose(LevelData data)
        {
            RestoreProgress();
        }

        private void OnLevelCanceled()
        {
            if (!IsActive())
            {
                return;
            }

            RestoreProgress();
        }

        /// <summary>
        /// Lose, cancel and reset all use this. It drops straight to tier 0 rather than one step,
        /// and it does not save by itself.
        /// </summary>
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
        /// Leaving the game scene without a recorded win resets and saves progress before the
        /// handlers are removed.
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
        /// GetBekUp copies this snapshot back; Recalculate copies the same two fields by hand.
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
