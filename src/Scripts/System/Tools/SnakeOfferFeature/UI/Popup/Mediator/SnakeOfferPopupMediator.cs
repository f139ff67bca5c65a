/*
 * Drives the snake offer popup. It spawns a themed header and one plate for each reward from the
 * service's current reward index onward, places the plates, and reacts to claim clicks, tip hiding
 * and timer ticks. A claim collects the current reward through the service, plays the collect
 * animation and unsubscribes the plate. It then either closes the popup or refreshes the remaining
 * plates, slides them to their new slots and, after a short delay, opens the chain on the new
 * current plate. Closing fires the window-close and map-active events, and any rewards not yet
 * applied go to the reward display before the close callback runs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Scripts.System.Tools.SnakeOfferFeature.Abstractions;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Model;
using Scripts.System.Tools.SnakeOfferFeature.UI.Element;
using Scripts.System.Tools.SnakeOfferFeature.UI.Popup.RuntimeData;
using Scripts.System.Tools.SnakeOfferFeature.UI.Popup.ViewModel;
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Popup.Mediator
{
    public sealed class SnakeOfferPopupMediator : ISnakeOfferPopupMediator
    {
        private const int PLATES_COUNT_FOR_MIDDLE_GROUP = 3;
        
        private readonly SnakeOfferPopupPrefabsConfig m_prefabsConfig;
        private readonly EventHolder m_eventHolder;
        private readonly ISnakeOfferService m_snakeOfferService;
        private readonly ISnakeOfferPopupRuntimeData m_runtimeData;

        /// <summary>
        /// Holds one entry per remaining reward, in bundle order. Claims remove entries, so list
        /// positions shift while each entry keeps its bundle RewardIndex.
        /// </summary>
        private readonly List<SnakeOfferPopupModel> m_cachedPlates = new();
        
        private ISnakeOfferPopupViewModel m_viewModel;
        private ISnakePopupHeaderElement m_headerElement;
        
        private bool m_adWatchConfirmed;
        /// <summary>
        /// Set by an ad button click. While it is true, an expiring timer does not close the popup
        /// at once; it sets m_needToCloseWindow instead.
        /// </summary>
        private bool m_isAdShowPending;
        /// <summary>
        /// Deferred close request. It is checked after a claim finishes, so the popup closes
        /// instead of moving to the next plate.
        /// </summary>
        private bool m_needToCloseWindow;

        public SnakeOfferPopupMediator(SnakeOfferPopupPrefabsConfig prefabsConfig, EventHolder eventHolder, ISnakeOfferService snakeOfferService, ISnakeOfferPopupRuntimeData runtimeData)
        {
            m_prefabsConfig = prefabsConfig;
            m_eventHolder = eventHolder;
            m_snakeOfferService = snakeOfferService;
            m_runtimeData = runtimeData;
        }
        
        /// <summary>
        /// The cast yields null for any other model type, so the model passed here must implement
        /// ISnakeOfferPopupViewModel before Initialize runs, because every spawn and placement step
        /// reads it.
        /// </summary>
        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ISnakeOfferPopupViewModel;
        }

        /// <summary>
        /// The order matters. Plates are built from the list that PrepareActiveRewards fills, and
        /// placement needs the plate elements that PreparePlates stores on each model.
        /// </summary>
        public void Initialize()
        {
            PrepareHeaderElement();
            PrepareActiveRewards();
            PreparePlates();
            InitializePlatesPositions();
        }

        public void UpdatePopup()
        {
            m_adWatchConfirmed = false;
        }

        /// <summary>
        /// Plates are unsubscribed and disposed and the list is emptied. The header is disposed
        /// only if it was created.
        /// </summary>
        public void Dispose()
        {
            DisposeCurrentPlates();
            DisposeCurrentHeader();
        }

        /// <summary>
        /// This is also reached from the timer tick and from the end of a claim, not only from the
        /// button.
        /// </summary>
        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            
            ExitFromWindowAction();
            
            m_eventHolder.OnMapActive();
        }

        /// <summary>
        /// Rewards collected but not yet shown are shown here. The close callback then runs
        /// after the reward display rather than straight away.
        /// </summary>
        private void ExitFromWindowAction()
        {
            if (m_snakeOfferService.HasRewardsToApply)
            {
                m_snakeOfferService.ApplyRewardsOnExit();
                
                ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded,
                    m_runtimeData.OnClosePopupAction);
            }
            else
            {
                // With no pending rewards the callback runs at once. A null callback is skipped.
                m_runtimeData.OnClosePopupAction?.Invoke();
            }
        }

        private void PrepareHeaderElement()
        {
            SnakeOfferType currentOfferType = m_snakeOfferService.GetCurrentOfferType();
            SnakePopupHeaderElement correctPrefab = GetCorrectHeaderPrefab(currentOfferType);
            m_headerElement = CreateHeaderElement(correctPrefab);
            m_headerElement.Construct();
            m_headerElement.Initialize();
        }

        private void DisposeCurrentHeader() =>
            m_headerElement?.Dispose();

        private SnakePopupHeaderElement GetCorrectHeaderPrefab(SnakeOfferType currentType)
        {
            // Any offer type other than Desert falls back to the garden prefab.
            switch (currentType)
            {
                case SnakeOfferType.Desert:
                    return m_prefabsConfig.DesertHeaderElementPrefab;
                default:
                    return m_prefabsConfig.GardenHeaderElementPrefab;
            }
        }

        private ISnakePopupHeaderElement CreateHeaderElement(SnakePopupHeaderElement correctPrefab) =>
            UnityEngine.Object.Instantiate(correctPrefab, m_viewModel.HeaderSpawnPosition);

        private void PrepareActiveRewards()
        {
            SnakeOfferBundleModel cachedBundle = m_snakeOfferService.CurrentBundle;
            int currentRewardIndex = m_snakeOfferService.CurrentRewardIndex;
            
            m_cachedPlates.Clear();
            
            // Rewards before the current index are already claimed and get no plate. For example,
            // with five rewards and current index 2, models for bundle indices 2, 3 and 4 are
            // kept.
            for (int i = 0; i < cachedBundle.Rewards.Count; i++)
            {
                if (i >= currentRewardIndex)
                {
                    m_cachedPlates.Add(new SnakeOfferPopupModel(i, cachedBundle.Rewards[i]));
                }
            }
        }

        private void PreparePlates()
        {
            SnakeOfferType currentType = m_snakeOfferService.GetCurrentOfferType();
            SnakePopupPlateElement platePrefab = GetCorrectPlatePrefab(currentType);
            
            for (int i = 0; i < m_cachedPlates.Count; i++)
            {
                SnakeOfferRewardModel reward = m_cachedPlates[i].RewardModel;
                
                SnakeOfferElementContentPayload visualInfo = m_snakeOfferService.ParseRewardVisualData(reward);
                
                ISnakePopupPlateElement plateElement = CreatePlateElement(platePrefab);
                plateElement.Construct();
                plateElement.Initialize();

                int currentElementIndex = i;
                // Only the plate whose bundle index equals the current reward index is active, and
                // only the last list entry gets the arrow flag. For example, with plates for
                // indices 2 to 4 and current index 2, plate 0 is active and plate 2 is flagged.
                bool isActive = m_cachedPlates[i].RewardIndex == m_snakeOfferService.CurrentRewardIndex;
                bool hasToActivateArrow = i == m_cachedPlates.Count - 1;
                ArrowElementPayload arrowInfo =
                    new ArrowElementPayload(currentElementIndex, isActive, reward.ClaimType, hasToActivateArrow);

                plateElement.SetUpContent(visualInfo);
                plateElement.InitializeView(arrowInfo);
                plateElement.UpdateElementArrow();
                
                m_cachedPlates[i].SetPlate(plateElement);
                
                // These subscriptions are undone in DisposeUsedPlate after a claim and in
                // DisposeCurrentPlates on teardown.
                plateElement.RequestedClaimButtonClick += OnClaimButtonClick;
                plateElement.RequestedAdButtonClick += OnAdButtonClick;
            }
        }

        private void InitializePlatesPositions()
        {
            List<SnakeOfferMovePositionData> activeMovingList = GetCorrectMovingList();

            // Without position data, the plates keep the positions they were spawned at.
            if (activeMovingList == null || activeMovingList.Count <= 0)
            {
                return;
            }
            
            for (int i = 0; i < m_cachedPlates.Count; i++)
            {
                ISnakePopupPlateElement activePlate = m_cachedPlates[i].PlateElement;
                // Plates are matched to slots by PlateIndex. A plate with no matching slot is
                // parked at the off-screen left position.
                SnakeOfferMovePositionData moveData =
                    activeMovingList.Find(it => it.PositionIndex == activePlate.PlateIndex);

                if (moveData != null)
                {
                    activePlate.PlateRect.anchoredPosition = moveData.PositionRect.anchoredPosition;
                }
                else
                {
                    activePlate.PlateRect.anchoredPosition = m_viewModel.OutOfScreenLeftPosition.anchoredPosition;
                }
            }
        }
        
        /// <summary>
        /// Recomputes the active and arrow flags from the list positions as they stand after a
        /// removal. For example, after index 2 is claimed from 2 to 4, index 3 sits at list
        /// position 0 and becomes active.
        /// </summary>
        private void UpdateActivePlates()
        {
            for (int i = 0; i < m_cachedPlates.Count; i++)
            {
                int currentElementIndex = i;
                bool isActive = m_cachedPlates[i].RewardIndex == m_snakeOfferService.CurrentRewardIndex;
                bool hasToActivateArrow = i == m_cachedPlates.Count - 1;
                
                m_cachedPlates[i].PlateElement.UpdateView(
                    new ArrowElementPayload(currentElementIndex, isActive, m_cachedPlates[i].RewardModel.ClaimType, hasToActivateArrow));
            }
        }

        private void OpenChainAnimationForCurrent()
        {
            SnakeOfferPopupModel currentModel =
                m_cachedPlates.Find(it => it.RewardIndex == m_snakeOfferService.CurrentRewardIndex);

            // When no plate matches the new current index, for example because none remain,
            // nothing is animated.
            if (currentModel == null)
            {
                return;
            }
            
            currentModel.PlateElement.TriggerOpenChainAnimation();
        }

        /// <summary>
        /// Only detaches the click handlers of the claimed plate; the plate is not disposed here.
        /// </summary>
        private void DisposeUsedPlate(ISnakePopupPlateElement usedPlate)
        {
            usedPlate.RequestedClaimButtonClick -= OnClaimButtonClick;
            usedPlate.RequestedAdButtonClick -= OnAdButtonClick;
        }

        private void DisposeCurrentPlates()
        {
            foreach (SnakeOfferPopupModel model in m_cachedPlates)
            {
                model.PlateElement.RequestedClaimButtonClick -= OnClaimButtonClick;
                model.PlateElement.RequestedAdButtonClick -= OnAdButtonClick;
                model.PlateElement.Dispose();
            }
            
            m_cachedPlates.Clear();
        }

        /// <summary>
        /// Uses the same Desert-or-garden fallback as the header prefab.
        /// </summary>
        private SnakePopupPlateElement GetCorrectPlatePrefab(SnakeOfferType currentType)
        {
            switch (currentType)
            {
                case SnakeOfferType.Desert:
                    return m_prefabsConfig.DesertPlateElementPrefab;
                default:
                    return m_prefabsConfig.GardenPlateElementPrefab;
            }
        }

        private ISnakePopupPlateElement CreatePlateElement(SnakePopupPlateElement correctPrefab) =>
            UnityEngine.Object.Instantiate(correctPrefab, m_viewModel.PlateSpawnParent);

        private void OnClaimButtonClick(int plateIndex)
        {
            // The task is not awaited, so the button event returns at once while the animations
            // run.
            ApplyCurrentReward(plateIndex).Forget();
        }

        private void OnAdButtonClick(int plateIndex)
        {
            m_isAdShowPending = true;
        }

        private void OnAdStarted()
        {
            
        }

        private void OnRewardApplied()
        {
            m_adWatchConfirmed = true;
        }

        private void OnAdClosed(int plateIndex)
        {
            m_isAdShowPending = false;
            
            if (m_adWatchConfirmed)
            {
                ApplyCurrentReward(plateIndex).Forget();
            }
            else
            {
                if (m_needToCloseWindow)
                {
                    OnCloseButtonClick();
                    return;
                }
                
                // Будем возвращать возможность активация для кнопки
                
                SnakeOfferPopupModel currentModel =
                    m_cachedPlates.Find(it => it.RewardIndex == m_snakeOfferService.CurrentRewardIndex);

                if (currentModel == null)
                {
                    return;
                }
            
                currentModel.PlateElement.UpdateInteractableState(true);
            }
        }

        /// <summary>
        /// The service collects its current reward before the plate leaves the list. That way the
        /// new current index is already in place when the remaining plates are refreshed.
        /// </summary>
        private async UniTask ApplyCurrentReward(int rewardIndex)
        {
            m_snakeOfferService.CollectCurrentReward();
            
            SnakeOfferPopupModel usedPlate = m_cachedPlates[rewardIndex];
            m_cachedPlates.Remove(usedPlate);
            
            if (usedPlate == null)
            {
                return;
            }
            
            // The plate keeps its click subscriptions until its collect animation has completed.
            await usedPlate.PlateElement.TriggerRewardCollectAnimation();
            
            DisposeUsedPlate(usedPlate.PlateElement);

            // When every reward is collected, or the timer ran out during an ad, the popup closes
            // instead of moving the chain on.
            if (m_snakeOfferService.HasCollectedAllRewards || m_needToCloseWindow)
            {
                OnCloseButtonClick();
                return;
            }
            
            UpdateActivePlates();
            TriggerPlateChangeAnimation();

            // Waits 0.7 seconds in scaled game time, since ignoreTimeScale is false, so the plate
            // slide is under way before the chain opens on the new current plate.
            await UniTask.Delay(TimeSpan.FromSeconds(0.7f), false);

            OpenChainAnimationForCurrent();
        }

        private void TriggerPlateChangeAnimation()
        {
            List<SnakeOfferMovePositionData> activeMovingList = GetCorrectMovingList();

            if (activeMovingList == null || activeMovingList.Count <= 0)
            {
                return;
            }
            
            // Only plates with a matching slot are tweened. Duration and easing come from the view
            // model, and each tween is killed automatically when it completes.
            foreach (SnakeOfferPopupModel activePlate in m_cachedPlates)
            {
                SnakeOfferMovePositionData moveData =
                    activeMovingList.Find(it => it.PositionIndex == activePlate.PlateElement.PlateIndex);

                if (moveData != null)
                {
                    activePlate.PlateElement.PlateRect.DOAnchorPos(moveData.PositionRect.anchoredPosition,
                        m_viewModel.PlateMoveSpeed, false).SetEase(m_viewModel.PlateMoveEase).SetAutoKill();

                    activePlate.PlateElement.TriggerPlateMove();
                    activePlate.PlateElement.UpdateElementArrow();
                }
            }
        }
        
        /// <summary>
        /// Placement and the slide animation both read this single regular position list.
        /// </summary>
        private List<SnakeOfferMovePositionData> GetCorrectMovingList() =>
            m_viewModel.RegularPositionsData;

        public void OnHideAllTipsClick()
        {
            HideAllTips();
        }

        public void OnOfferTimerTick(TimeSpan span)
        {
            // The popup closes once less than one second remains. For example, at 0.6 seconds it
            // closes at once, unless an ad is pending, in which case only the deferred close flag
            // is set.
            if (span.TotalSeconds < 1)
            {
                if (m_isAdShowPending == false)
                {
                    OnCloseButtonClick();
                }
                else
                {
                    m_needToCloseWindow = true;
                }
            }
        }
        
        private void HideAllTips()
        {
            // Covers only the plates that have not been claimed yet, since claimed plates are
            // removed from the list.
            foreach (SnakeOfferPopupModel model in m_cachedPlates)
            {
                model.PlateElement.HideTip();
            }
        }
    }
}
