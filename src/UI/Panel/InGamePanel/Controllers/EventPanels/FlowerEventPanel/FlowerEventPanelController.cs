/*
 * Plays the flowers event reward sequence on a spawn request. It reads the active Flowers event
 * progress, creates animated rewards for that level, and spawns a flower element. Each reward's
 * TriggerRewardAnimation is handed to the flower as an activation action, so the flower decides
 * when the rewards start. The reward created last holds the callback that ends the sequence: after
 * a delay it calls onFlowerShown and hides the fade panel. Unlike the bags panel there is no
 * layout choice on Enter. The reward and action lists are reused fields, cleared on each spawn.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect;
using DG.Tweening;
using System.Tools.CoroutineHandler;
using UI.Panel.InGamePanel.Models.EventModels.BagEventModels;
using UI.Panel.InGamePanel.Models.EventModels.FlowerEventModel;
using UnityEngine;

namespace UI.Panel.InGamePanel.Controllers.EventPanels.FlowerEventPanel
{
    public class FlowerEventPanelController : InGamePanelState
    {
        #region Constants

        /// <summary>
        /// Seconds between the final reward's completion and onFlowerShown plus hiding the fade
        /// panel.
        /// </summary>
        private const float ANIMATION_END_DELAY = 1.5f;

        #endregion

        #region Private I.Fields

        private readonly FlowerEventViewModel m_flowerEventViewModel;
        /// <summary>
        /// Rewards of the latest spawn, emptied at the start of each spawn and destroyed on Exit.
        /// </summary>
        private readonly List<AnimatedFlowerReward> m_currentRewardsList = new List<AnimatedFlowerReward>();
        /// <summary>
        /// Start actions for the flower element, one per reward in creation order.
        /// </summary>
        private readonly List<Action> m_activationActions = new List<Action>();

        private CoroutineRunner m_coroutineRunner;
        /// <summary>
        /// Latest end-delay sequence, killed from inside its own callback.
        /// </summary>
        private Sequence m_sequnceAnim;

        #endregion

        #region Constructor

        public FlowerEventPanelController(FlowerEventViewModel flowerEventViewModel)
        {
            m_flowerEventViewModel = flowerEventViewModel;
            m_coroutineRunner = ApplicationContainer.Instance.CoroutineRunner;
        }

        #endregion

        #region Base Logic

        public override void Initialize()
        {
            base.Initialize();
            InitializeEvents();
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
        }

        #endregion

        #region Events

        private void InitializeEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnTriggerFlowerSpawnAnimationEvent += TriggerFlowerSpawn;
        }

        private void DisposeEvents()
        {
            if (ApplicationContainer.Instance == null)
                return;

            ApplicationContainer.Instance.EventHolder.OnTriggerFlowerSpawnAnimationEvent -= TriggerFlowerSpawn;
        }

        #endregion

        #region Panel Controller

        private void TriggerFlowerSpawn(Action onFlowerShown)
        {
            // Cleared before the progress check, so a spawn with no progress leaves nothing for
            // Exit to destroy. Rewards from the previous spawn stop being tracked.
            m_currentRewardsList.Clear();

            var progress = GetCurrentFlowerProgress();
            if (progress <= 0) return;

            if (!GetEventConfig().rewardsCount.TryGetValue(progress, out var model))
            {
                Debug.LogError("Can't get event rewards model: invalid config");
                return;
            }

            // The integer progress is used directly as the reward type, so the config keys and the
            // enum values must describe the same levels.
            var result = (AnimatedFlowerRewardType)progress;

            ApplicationContainer.Instance.EventHolder.OnSwitchInGameFadePanel(true);

            m_activationActions.Clear();

            switch (result)
            {
                case AnimatedFlowerRewardType.WildCardSingle:
                    // The wildcard creation animation is requested before any reward object
                    // exists.
                    ApplicationContainer.Instance.EventHolder.OnPlayWildCardEventCreationAnimation();
                    InitializeReward(EventsRewardType.WildCard, m_flowerEventViewModel.SingleCardPreset, () => { ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true); DelayAnimationEnd(onFlowerShown); });
                    break;
                case AnimatedFlowerRewardType.WildCardDouble:
                    ApplicationContainer.Instance.EventHolder.OnPlayWildCardEventCreationAnimation();
                    InitializeReward(EventsRewardType.WildCard, m_flowerEventViewModel.DoubleCardPreset[0]);
                    InitializeReward(EventsRewardType.WildCard, m_flowerEventViewModel.DoubleCardPreset[1], () => { ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true); DelayAnimationEnd(onFlowerShown); });
                    break;
                case AnimatedFlowerRewardType.WildCardAndHourGlass:
                    ApplicationContainer.Instance.EventHolder.OnPlayWildCardEventCreationAnimation();
                    InitializeReward(EventsRewardType.WildCard, m_flowerEventViewModel.CardAndHourGlassPreset[0]);
                    // The hourglass callback only adds time; the wildcard created after it is the
                    // reward that ends the sequence.
                    InitializeReward(EventsRewardType.HourGlass, m_flowerEventViewModel.CardAndHourGlassPreset[1], () => { ApplicationContainer.Instance.EventHolder.OnPlayTimeAddAnimation(model.additionalTime); });
                    InitializeReward(EventsRewardType.WildCard, m_flowerEventViewModel.CardAndHourGlassPreset[2], () => { ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimation(model.wildcardCount, true); DelayAnimationEnd(onFlowerShown); });
                    break;
                case AnimatedFlowerRewardType.None:
                    return;
            }

            // Passes method references, not calls: no reward animates until the flower invokes its
            // action.
            foreach (var reward in m_currentRewardsList)
                m_activationActions.Add(reward.TriggerRewardAnimation);

            InitializeFlower(result, m_activationActions);
        }

        private void DelayAnimationEnd(Action onFinish)
        {
            // Plays the ANIMATION_END_DELAY wait. Each call overwrites m_sequnceAnim, so the field
            // always refers to the latest delay.
            m_sequnceAnim = DOTween.Sequence().AppendInterval(ANIMATION_END_DELAY).AppendCallback(() =>
            {
                onFinish?.Invoke();

                ApplicationContainer.Instance.EventHolder.OnSwitchInGameFadePanel(false);

                m_sequnceAnim.Kill();
            })
            .SetAutoKill();
        }

        private void InitializeReward(EventsRewardType type, FlowerAnimationPreset modelPreset, Action onComplete = null)
        {
            // Instantiates the flower reward prefab at the holder's position, parented to the
            // holder, and tracks it so its start action can be collected.
            var rewardObject = ApplicationContainer.Instance.EventHolder.OnCreateInGamePanelNewObject(m_flowerEventViewModel.AnimatedFlowerRewardPrefab, m_flowerEventViewModel.RewardHolder.position, Quaternion.identity, m_flowerEventViewModel.RewardHolder);
            var reward = rewardObject.GetComponent<AnimatedFlowerReward>();

            reward.Initialize(type, modelPreset, onComplete);

            m_currentRewardsList.Add(reward);
        }

        private void InitializeFlower(AnimatedFlowerRewardType rewardType, List<Action> eventTriggerActions, Action onDestroy = null)
        {
            var flowerObject = ApplicationContainer.Instance.EventHolder.OnCreateInGamePanelNewObject(m_flowerEventViewModel.AnimatedFlowerPrefab, m_flowerEventViewModel.RewardHolder.position, Quaternion.identity, m_flowerEventViewModel.RewardHolder);
            var flower = flowerObject.GetComponent<AnimatedFlowerElement>();

            flower.Initialize(rewardType, eventTriggerActions, onDestroy);
        }

        private int GetCurrentFlowerProgress()
        {
            // RewardsLevel of the active Flowers event, used both to look up the config and as the
            // reward type.
            return ApplicationContainer.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.Flowers).Progress.RewardsLevel;
        }

        private TimedGameEventConfig GetEventConfig()
        {
            return ApplicationContainer.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.Flowers).Config;
        }

        private void DestroyAllRewards()
        {
            if (m_currentRewardsList == null || m_currentRewardsList.Count <= 0) return;

            foreach (var currentReward in m_currentRewardsList)
            {
                // Unity reports destroyed objects as null, so rewards already removed from the
                // scene are skipped.
                if (currentReward != null && currentReward.gameObject != null)
                    currentReward.DestroyReward();
            }
        }

        #endregion
    }
}
