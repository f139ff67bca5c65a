/*
 * Builds the pre-level booster animation queue for one level. Execute checks the level model's
 * four non-consumable boosters, creates one AnimatedAcquireBoosterModel for each active one, and
 * sends the list, sorted by priority, to the acquire window through the event holder. Each model's
 * completion callback ends in SequenceEndCall, which counts m_sequenceCounter down and raises
 * Release after a short delay once every queued model has completed. RegisterLevelData must run
 * before Execute. It supplies the level model and resets the counter and the list. With no active
 * booster, Execute raises Release at once.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.LevelBoostersAcquireWindow;
using DG.Tweening;

namespace Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelBoosters
{
    public class PreLevelBoostersSequence : ISequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private LevelDataModel m_levelDataModel;

        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;

        /// <summary>
        /// Number of queued models whose completion callback has not fired yet. Each
        /// Call...IfNeeded that queues a model adds one, and SequenceEndCall subtracts one.
        /// </summary>
        private int m_sequenceCounter;

        /// <summary>
        /// Models queued for the current level. Execute only adds to this list, so
        /// RegisterLevelData clears it between levels.
        /// </summary>
        private readonly List<AnimatedAcquireBoosterModel> m_animatedModels = new List<AnimatedAcquireBoosterModel>();

        public PreLevelBoostersSequence(EventHolder eventHolder, GlobalConst globalConst)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
        }
        
        public void Initialize()
        {

        }

        public void Execute()
        {
            CallAddExtraTimeIfNeeded();
            CallDoubleScoreIfNeeded();
            CallMagnetBoosterIfNeeded();
            CallWildCardPreviewIfNeeded();

            // With nothing queued, no completion callback will ever reach SequenceEndCall, so
            // Release has to be raised here.
            if (m_animatedModels.Count <= 0)
            {
                Release?.Invoke();
                return;
            }

            // The list is built in the order add time (3), double score (2), magnet (1), wildcard
            // (4). OrderBy reorders it to magnet, double score, add time, wildcard, so the calls
            // above do not decide display order.
            var sortedEnumerator = m_animatedModels.OrderBy(model => model.BoosterPriorityIndex);

            m_eventHolder.OnShowLevelBoosterAcquireWindow(sortedEnumerator.ToList(), true);
        }

        public void RegisterLevelData(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
            // Reset here so that Execute's increments start from zero for each level.
            m_sequenceCounter = 0;
            m_animatedModels.Clear();
        }

        private void CallDoubleScoreIfNeeded()
        {
            if(!m_levelDataModel.IsDoubleScore)
                return;

            var model = new AnimatedAcquireBoosterModel
            {
                BoosterPriorityIndex = 2,
                BoosterType = NonConsumableLevelBoostType.DoubleScore
            };

            model.OnCompleteAction += SequenceEndCall;

            m_animatedModels.Add(model);
            m_sequenceCounter++;
        }

        private void CallWildCardPreviewIfNeeded()
        {
            if(!m_levelDataModel.IsActiveWildcard)
                return;

            var model = new AnimatedAcquireBoosterModel
            {
                BoosterPriorityIndex = 4,
                BoosterType = NonConsumableLevelBoostType.TrippleWildcard
            };

            model.OnCompleteAction += SequenceEndCall;
            
            // Starts the wildcard's default animation right away without a callback. Only the
            // model's own completion drives the countdown.
            m_eventHolder.PlayWildcardDefaultAnimation(null);
            
            m_animatedModels.Add(model);
            m_sequenceCounter++;
        }

        private void CallMagnetBoosterIfNeeded()
        {
            if(!m_levelDataModel.IsMagnet)
                return;

            var model = new AnimatedAcquireBoosterModel
            {
                BoosterPriorityIndex = 1,
                BoosterType = NonConsumableLevelBoostType.Magnet
            };

            // On completion, reads the pair count, starts the magnet, animates the count text, and
            // only then counts down.
            model.OnCompleteAction += () =>
            {
                var amount = GetCurrentMagnetMatchCount();
                m_eventHolder.OnStartMgnete();
                m_eventHolder.OnAnimateAddMagnetMatchText(amount);
                SequenceEndCall();
            };
            
            model.ShouldPlayParticleOnEnd = true;
            
            m_animatedModels.Add(model);
            m_sequenceCounter ++;
        }

        /// <summary>
        /// Uses the feature-config value while the booster-settings experiment is active. Otherwise
        /// it falls back to the application container's GlobalConst, not the injected
        /// m_globalConst.
        /// </summary>
        private int GetCurrentMagnetMatchCount()
        {
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
            {
                return Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.MagnetPairCountValue;
            }
            
            return Singleton<ApplicationContainer>.Instance.GlobalConst.MAGNET_BOOSTER_PAIR_COUNT;
        }

        private void CallAddExtraTimeIfNeeded()
        {
            if(!m_levelDataModel.IsAddExtraTime)
                return;

            var model = new AnimatedAcquireBoosterModel
            {
                BoosterPriorityIndex = 3,
                BoosterType = NonConsumableLevelBoostType.AddTime
            };
            
            model.OnCompleteAction += () =>
            {
                var value = GetCurrentPocketWatchTimeAddValue();
                m_eventHolder.OnAnimateAddTimeText(value);
                // Both totals grow by the same amount. For example, with TimeInLevel 60,
                // CurrentTime 60 and a value of 15, both become 75.
                m_levelDataModel.TimeInLevel += value;
                m_levelDataModel.CurrentTime += value;
                SequenceEndCall();
            };
            
            m_animatedModels.Add(model);
            m_sequenceCounter ++;
        }

        private float GetCurrentPocketWatchTimeAddValue()
        {
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
            {
                return Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.PocketWatchAddTimeValue;
            }

            return m_globalConst.ADD_TIME;
        }
        
        private void SequenceEndCall()
        {
            // With three queued boosters the counter starts at 3. The third completion brings it
            // to 0, which schedules Release 1.1 seconds later.
            m_sequenceCounter --;

            if (m_sequenceCounter <= 0)
            {
                var sequence = DOTween.Sequence();
                sequence.SetRecyclable(true);
                sequence.AppendInterval(1.1f);
                sequence.AppendCallback(() =>
                {
                    Release?.Invoke();
                });
            }
        }
    }
}
