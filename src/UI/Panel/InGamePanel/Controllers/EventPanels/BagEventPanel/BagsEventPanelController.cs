/*
 * Runs the bags event panel inside the game screen. On Enter it picks the upper or bottom layout
 * from the level's content, which sets the fill bar and preview preset. Handlers on the global
 * event holder then spawn animated rewards and a bag, tween the progress bar, play collect
 * animations and destroy rewards. The rewards from the latest spawn live in m_currentRewardsList,
 * which the spawn, collect and destroy handlers share. Initialize subscribes and Dispose
 * unsubscribes. Enter must run before a spawn, because the preset and fill bar chosen there are
 * read by the spawn and fade code.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Tools.CoroutineHandler;
using UI.Panel.InGamePanel.Models.EventModels.BagEventModels;
using UI.Spine_Elements.Events.Bags_Event.AnimatedReward;
using UnityEngine;

namespace UI.Panel.InGamePanel.Controllers.EventPanels.BagEventPanel
{
    public class BagsEventPanelController : InGamePanelState
    {
        #region Constants

        /// <summary>
        /// Seconds to wait after the last reward's appear animation before onBagShown runs and the
        /// fade panel is hidden.
        /// </summary>
        private const float ANIMATION_END_DELAY = 0.5f;
        /// <summary>
        /// Seconds between a collect request and the start of the collect animations. A new request
        /// inside this window cancels the earlier one.
        /// </summary>
        private const float COLLECT_ANIMATION_DELAY = 0.1f;

        #endregion

        #region Private I.Fields

        private BagsEventViewModel m_bagsViewModel;
        /// <summary>
        /// Rewards from the most recent spawn. It is null until the first spawn, replaced by a new
        /// list on each spawn, and shrunk by collect requests.
        /// </summary>
        private List<AnimatedBagReward> m_currentRewardsList;
        /// <summary>
        /// Preview positions and fade settings for the active layout: PreviewPresets[0] for the
        /// upper panel, [1] for the bottom.
        /// </summary>
        private BagsViewPreviewPresets m_currentPreset;
        private CoroutineRunner m_coroutineRunner;

        /// <summary>
        /// Pending collect sequence, kept so a later request can kill it before it fires.
        /// </summary>
        private Sequence m_triggerCollectAnimationSequence;

        #endregion

        #region Constructor

        public BagsEventPanelController(BagsEventViewModel bagsEventViewModel)
        {
            m_bagsViewModel = bagsEventViewModel;
            m_coroutineRunner = ApplicationContainer.Instance.CoroutineRunner;
        }

        #endregion

        #region Base Logic

        public override void Initialize()
        {
            base.Initialize();

            InitializeEvent();
        }

        public override void Enter(LevelModel levelModel)
        {
            base.Enter(levelModel);

            // Must follow InitializePanel, since the reset applies to whichever fill bar
            // InitializePanel just selected.
            InitializePanel(levelModel);
            ResetCurrentFillBar();
        }

        public override void Exit()
        {
            base.Exit();

            DestroyAllRewards();
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeEvents();
            DisposePanel();
        }

        #endregion

        #region Events

        private void InitializeEvent()
        {
            ApplicationContainer.Instance.EventHolder.OnTriggerBagSpawnAnimationEvent += TriggerBagSpawn;
            ApplicationContainer.Instance.EventHolder.OnTriggerBagCollectAnimationEvent += TriggerCollectAnimation;
            ApplicationContainer.Instance.EventHolder.OnDestroyAllBagRewardsEvent += DestroyAllRewards;
            ApplicationContainer.Instance.EventHolder.OnBagsProgressBarFillEvent += FillProgressBar;
        }

        private void DisposeEvents()
        {
            // The container can already be gone during teardown; without this check the
            // unsubscribes would dereference null.
            if (ApplicationContainer.Instance == null)
                return;
           
            ApplicationContainer.Instance.EventHolder.OnTriggerBagSpawnAnimationEvent -= TriggerBagSpawn;
            ApplicationContainer.Instance.EventHolder.OnTriggerBagCollectAnimationEvent -= TriggerCollectAnimation;
            ApplicationContainer.Instance.EventHolder.OnDestroyAllBagRewardsEvent -= DestroyAllRewards;
            ApplicationContainer.Instance.EventHolder.OnBagsProgressBarFillEvent -= FillProgressBar;
        }

        #endregion

        #region Panel Controller

        /// <summary>
        /// Hides both panels, then returns with them hidden when progress is 0 or less;
        /// CurrentFillBar and the preset then keep their earlier values. Otherwise it shows the
        /// upper panel for word, silhouette or the listed level types and the bottom panel for
        /// every other level, along with the matching bar and preset.
        /// </summary>
        private void InitializePanel(LevelModel levelModel)
        {
            DisposePanel();

            if (GetCurrentBagsProgress() <= 0) return;

            // Example: a level with Word 0, Siluet 0 and any Type other than the three named
            // strings falls through to the bottom panel.
            var hasWord = levelModel.Word > 0;
            var hasSilhouette = levelModel.Siluet > 0;
            var hasAssociations = levelModel.Type == "associativeSeries"
                                  || levelModel.Type == "associativeSeriesTriple";
            var hasStevPhrase = levelModel.Type == "associations";
            if (hasWord || hasSilhouette || hasAssociations || hasStevPhrase)
            {
                m_bagsViewModel.UpperViewPanel.SetActive(true);
                m_bagsViewModel.BottomViewPanel.SetActive(false);

                m_bagsViewModel.CurrentFillBar = m_bagsViewModel.UpperFillBar;

                m_currentPreset = m_bagsViewModel.PreviewPresets[0];

                return;
            }

            m_bagsViewModel.BottomViewPanel.SetActive(true);
            m_bagsViewModel.UpperViewPanel.SetActive(false);

            m_bagsViewModel.CurrentFillBar = m_bagsViewModel.BottomFillBar;

            m_currentPreset = m_bagsViewModel.PreviewPresets[1];
        }

        private void DisposePanel()
        {
            m_bagsViewModel.UpperViewPanel.SetActive(false);
            m_bagsViewModel.BottomViewPanel.SetActive(false);
        }

        private void FillProgressBar(float newProgressValue)
        {
            // Tweens the active bar's fillAmount to the given value over BarFillDuration, so
            // repeated events animate from wherever the bar currently is.
            m_bagsViewModel.CurrentFillBar.DOFillAmount(newProgressValue, m_bagsViewModel.BarFillDuration);
        }

        private void ResetCurrentFillBar()
        {
            // CurrentFillBar stays null until a level with positive progress has chosen a layout.
            if (m_bagsViewModel.CurrentFillBar == null)
                return;

            m_bagsViewModel.CurrentFillBar.fillAmount = 0f;
        }

        /// <summary>
        /// Looks up the reward config for the current progress level and shows the in-game fade
        /// panel. It then creates one reward object per item for that level and starts their appear
        /// animations, and finally spawns the bag. The reward whose callback calls
        /// StartBagsPanelFade is the one that fades the panel out once it completes.
        /// </summary>
        private void TriggerBagSpawn(Action onBagShown)
        {
            var progress = GetCurrentBagsProgress();
            if (progress <= 0) return;

            if (!GetEventConfig().rewardsCount.TryGetValue(progress, out var model))
            {
                Debug.LogError("Can't get event rewards model: invalid config");
                return;
            }

            // The integer progress is used directly as the reward type, so the config keys and the
            // enum values must describe the same levels.
            var result = (AnimatedBagRewardType)progress;

            ApplicationContainer.Instance.EventHolder.OnSwitchInGameFadePanel(true);

            // Starts a fresh list for this spawn; later collect and destroy calls act on it.
            m_currentRewardsList = new List<AnimatedBagReward>();

            switch (result)
            {
                case AnimatedBagRewardType.None:
                    onBagShown?.Invoke();
                    break;
                case AnimatedBagRewardType.WildCardSingle:
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.SingleWildCardPreset, m_currentPreset.SingleCardPreviewPos, () =>
                    {
                        // Only this reward carries the wildcard callback, so the add animation is
                        // requested once with the full model.wildcardCount, not once per card.
                        ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true);

                        StartBagsPanelFade();
                    });
                    break;
                case AnimatedBagRewardType.WildCardDouble:
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.DoubleWildCardPreset[0], m_currentPreset.DoubleFirstCardPreviewPos, () =>
                    {
                        ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true);

                        StartBagsPanelFade();
                    });
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.DoubleWildCardPreset[1], m_currentPreset.DoubleSecondCardPreviewPos);
                    break;
                case AnimatedBagRewardType.WildCardTriple:
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.TripleWildCardPreset[0], m_currentPreset.TripleFirstCardPreviewPos, () =>
                    {
                        ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true);

                        StartBagsPanelFade();
                    });
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.TripleWildCardPreset[1], m_currentPreset.TripleSecondCardPreviewPos);
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.TripleWildCardPreset[2], m_currentPreset.TripleThirdCardPreviewPos);

                    break;
                case AnimatedBagRewardType.WildCardAndHourGlass:
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.TripleCardAndHourGlassPreset[0], m_currentPreset.TripleFirstCardPreviewPos, () =>
                    {
                        // In this case the first card only reports the wildcards; the fade is left
                        // to the hourglass callback.
                        ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true);
                    });
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.TripleCardAndHourGlassPreset[1], m_currentPreset.TripleSecondCardPreviewPos);
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.TripleCardAndHourGlassPreset[2], m_currentPreset.TripleThirdCardPreviewPos);
                    InitializeReward(EventsRewardType.HourGlass, m_bagsViewModel.TripleCardAndHourGlassPreset[3], m_currentPreset.HourGlassPreviewPos, () =>
                    {
                        // The hourglass adds model.additionalTime and then starts the panel fade.
                        ApplicationContainer.Instance.EventHolder.OnPlayTimeAddAnimation(model.additionalTime);

                        StartBagsPanelFade();
                    });

                    break;

                case AnimatedBagRewardType.FullBag:
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.FullBagPreset[0], m_currentPreset.TripleFirstCardPreviewPos, () =>
                    {
                        ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true);
                    });
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.FullBagPreset[1], m_currentPreset.TripleSecondCardPreviewPos);
                    InitializeReward(EventsRewardType.WildCard, m_bagsViewModel.FullBagPreset[2], m_currentPreset.TripleThirdCardPreviewPos);
                    InitializeReward(EventsRewardType.HourGlass, m_bagsViewModel.FullBagPreset[3], m_currentPreset.HourGlassPreviewPos, () =>
                    {
                        ApplicationContainer.Instance.EventHolder.OnPlayTimeAddAnimation(model.additionalTime);
                    });
                    InitializeReward(EventsRewardType.LineHint, m_bagsViewModel.FullBagPreset[4], m_currentPreset.LineHintPreviewPos, () =>
                    {
                        // In a full bag the line hint is the last item: it forces the line-hint
                        // boost and starts the fade.
                        ApplicationContainer.Instance.EventHolder.OnForceLevelBoost(ConsumableLevelBoostType.LineHint);

                        StartBagsPanelFade();
                    });
                    break;
            }

            // Every reward but the last starts appearing without a callback. The last one's
            // completion drives DelayAnimationEnd. In a full bag, for example, indices 0–3 start
            // here and index 4, the line hint, carries the end callback.
            for (var i = 0; i < m_currentRewardsList.Count - 1; i++)
                m_currentRewardsList[i].StartAnimationCycle(AnimationCycleType.AppearAnimation);

            var lastSelectedReward = m_currentRewardsList.Count - 1;
            m_currentRewardsList[lastSelectedReward].StartAnimationCycle(AnimationCycleType.AppearAnimation, () =>
            {
                DelayAnimationEnd(onBagShown);
            });

            // The bag is created after the rewards under the same holder and is not tracked, so
            // DestroyAllRewards leaves it alone.
            InitializeBag(result);
        }

        /// <summary>
        /// Waits ANIMATION_END_DELAY, then runs onFinish and switches the fade panel off. This
        /// order matches the fade panel switched on at spawn.
        /// </summary>
        private void DelayAnimationEnd(Action onFinish)
        {
            var sequnceAnim = DOTween.Sequence();
            sequnceAnim.AppendInterval(ANIMATION_END_DELAY).AppendCallback(() =>
            {
                sequnceAnim.Kill();

                onFinish?.Invoke();

                ApplicationContainer.Instance.EventHolder.OnSwitchInGameFadePanel(false);
            });
        }

        /// <summary>
        /// After COLLECT_ANIMATION_DELAY, starts the collect animation on each tracked reward of
        /// the given type and hands the same callback to each of them. Those rewards are then
        /// dropped from the list, so a later DestroyAllRewards skips them.
        /// </summary>
        private void TriggerCollectAnimation(EventsRewardType rewardType, Action onRewardCollectedAction = null)
        {
            // If a collect request arrives within 0.1 s of the previous one, the previous type's
            // animations never start.
            m_triggerCollectAnimationSequence?.Pause();
            m_triggerCollectAnimationSequence?.Kill();

            m_triggerCollectAnimationSequence = DOTween.Sequence().AppendInterval(COLLECT_ANIMATION_DELAY).AppendCallback(() =>
            {
                foreach (var reward in m_currentRewardsList)
                {
                    if (reward.RewardType != rewardType)
                        continue;

                    reward.StartAnimationCycle(AnimationCycleType.CollectAnimation, onRewardCollectedAction);
                }

                // Removal runs after the loop, because changing the list inside foreach would
                // throw.
                m_currentRewardsList.RemoveAll(it => it.RewardType == rewardType);
            });

            m_triggerCollectAnimationSequence.Play();
        }

        /// <summary>
        /// Instantiates RewardPrefab at the holder's position, parented to the holder, through the
        /// event holder's factory. It then initializes the reward with its preview target and
        /// completion callback and tracks it for collect and destroy.
        /// </summary>
        private void InitializeReward(EventsRewardType type, AnimationModelPreset modelPreset, Transform previewPosition, Action onComplete = null)
        {
            var rewardObject = ApplicationContainer.Instance.EventHolder.OnCreateInGamePanelNewObject(m_bagsViewModel.RewardPrefab, m_bagsViewModel.RewardHolder.position, Quaternion.identity, m_bagsViewModel.RewardHolder);
            var reward = rewardObject.GetComponent<AnimatedBagReward>();

            reward.Initialize(type, modelPreset, previewPosition, onComplete);

            m_currentRewardsList.Add(reward);
        }

        private void InitializeBag(AnimatedBagRewardType rewardType, Action onDestroy = null)
        {
            var bagObject = ApplicationContainer.Instance.EventHolder.OnCreateInGamePanelNewObject(m_bagsViewModel.AnimatedBagElement, m_bagsViewModel.RewardHolder.position, Quaternion.identity, m_bagsViewModel.RewardHolder);
            var bag = bagObject.GetComponent<AnimatedBagElement>();

            bag.Initialize(rewardType, onDestroy);
        }

        private int GetCurrentBagsProgress()
        {
            // RewardsLevel of the active Bags event. It serves as both the config key and the
            // reward type.
            return ApplicationContainer.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.Bags).Progress.RewardsLevel;
        }

        private TimedGameEventConfig GetEventConfig()
        {
            return ApplicationContainer.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.Bags).Config;
        }

        private void DestroyAllRewards()
        {
            // Nothing to destroy before the first spawn or after every reward has been collected.
            // The list itself is not cleared here.
            if (m_currentRewardsList == null || m_currentRewardsList.Count <= 0) return;

            foreach (var currentReward in m_currentRewardsList)
            {
                if (currentReward == null)
                    continue;

                currentReward.DestroyReward();
            }
        }

        /// <summary>
        /// Fades the preset's canvas to zero alpha with the preset's duration and ease.
        /// SetUpdate(true) runs it on unscaled time, so it still finishes while the game's
        /// timeScale is 0.
        /// </summary>
        private void StartBagsPanelFade()
        {
            var bagsBackFade = m_currentPreset.BagsPanelCanvas.DOFade(endValue: 0.0f, m_currentPreset.FadeAnimationDuration);
            bagsBackFade.SetEase(m_currentPreset.FadeAnimationEase);
            bagsBackFade.SetUpdate(true);

            bagsBackFade.OnComplete(() =>
            {
                m_bagsViewModel.UpperViewPanel.SetActive(false);
                m_bagsViewModel.BottomViewPanel.SetActive(false);

                // Restores alpha after hiding the panels, so the next time a panel is shown it is
                // not invisible.
                m_currentPreset.BagsPanelCanvas.alpha = 1.0f;

                bagsBackFade.Kill();
            });
        }

        #endregion
    }
}
