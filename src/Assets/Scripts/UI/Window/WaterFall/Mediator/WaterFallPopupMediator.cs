/*
 * Drives a popup that lays out a chain of rewards, lets the player collect them one at a time, and
 * closes on a countdown. InitializePopupAction builds one element per reward with arrows between
 * them and starts the timer. UpdatePopupAction repaints states from the controller's current index
 * and collected flags, and ApplyCurrentReward calls it again after each collection. Flags kept
 * across these calls record a reward owed from the map, a confirmed tap, and a close postponed
 * while an ad request is pending.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Waterfall;
using Assets.Scripts.System.Tools.Waterfall.Models;
using Assets.Scripts.UI.Elements.WaterFall;
using Assets.Scripts.UI.Window.WaterFall.RuntimeData;
using Assets.Scripts.UI.Window.WaterFall.ViewModel;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.UI.Window.WaterFall.Mediator
{
    public sealed class WaterFallPopupMediator : IWaterFallPopupMediator
    {
        private const string END_TIME_TEXT = "--:--";
        
        /// <summary>
        /// Seconds the raycast blocker stays active after each collection starts.
        /// </summary>
        private const float RAYCAST_BLOCKER_DELAY = 0.4f;
        
        private readonly IWaterFallPopupRuntimeData m_runtimeData;

        private readonly IWaterfallController m_waterfallController;

        private readonly EventHolder m_eventHolder;
        private IWaterFallPopupViewModel m_viewModel;
        
        private List<WaterFallPopupElement> m_cachedElements;

        private List<WaterFallPopupArrow> m_cachedArrows;

        /// <summary>
        /// Set when a tap is accepted and cleared at the start of every UpdatePopupAction.
        /// </summary>
        private bool m_adWatchConfirmed;

        /// <summary>
        /// Copied from runtime data at initialization and consumed by the first UpdatePopupAction,
        /// which then collects the current reward once.
        /// </summary>
        private bool m_hasMapRewardToApply;

        /// <summary>
        /// Set by TriggerAdWatch and cleared by OnAdClosed; while it is set, an expiring timer
        /// postpones the close through m_needToCloseWindow.
        /// </summary>
        private bool m_isAdShowPending;

        private bool m_needToCloseWindow;

        public WaterFallPopupMediator(IWaterFallPopupRuntimeData runtimeData, IWaterfallController waterfallController, EventHolder eventHolder)
        {
            m_runtimeData = runtimeData;

            m_waterfallController = waterfallController;
            m_eventHolder = eventHolder;
            
            m_cachedElements = new List<WaterFallPopupElement>(6);
            m_cachedArrows = new List<WaterFallPopupArrow>(6);
        }
        
        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IWaterFallPopupViewModel;
        }

        public void InitializePopupAction()
        {
            m_viewModel.RaycastBlocker.SetActive(false);

            SetUpCurrentRewards();
            // The first timer tick runs here, so a countdown already under one second closes the
            // popup during initialization.
            SetUpTimer();

            SwitchTapToActivityStatus(m_waterfallController.HasCollectedAllRewards);
            
            // Read last, so the owed map reward is applied by the first UpdatePopupAction and not
            // here.
            m_hasMapRewardToApply = m_runtimeData.HasApplierRewardFromMap;
        }

        public void UpdatePopupAction()
        {
            m_adWatchConfirmed = false;
            
            UpdateRewardsView();
            UpdateArrows();
            
            if (m_hasMapRewardToApply)
            {
                // Cleared before ApplyCurrentReward because that method calls UpdatePopupAction
                // again, which would otherwise collect a second reward.
                m_hasMapRewardToApply = false;
                
                ApplyCurrentReward();
            }

            if (m_needToCloseWindow)
            {
                // Honours a close that the timer postponed while an ad request was pending.
                OnCloseButtonClick();
            }
        }

        public void OnCloseButtonClick()
        {
            SwitchTapToActivityStatus(false);
            
            // The controller receives the runtime close action along with the request to collect
            // all remaining rewards.
            m_waterfallController.TriggerAllRewardsCollection(m_runtimeData.OnCloseAction);

            m_eventHolder.OnMapActive();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
        }

        private void SetUpCurrentRewards()
        {
            List<Sprite> rewardSprites = ParseRewardSprites();

            // For a bundle of 3 rewards this spawns element 0, arrow, element 1, arrow, element 2
            // and then returns, so N rewards give N elements and N - 1 arrows interleaved under
            // one parent in spawn order; an empty bundle spawns nothing.
            for (int index = 0; index < m_waterfallController.CurrentRewardBundle.Count; index++)
            {
                // rewardSprites was built from the same bundle in the same order, so index i
                // matches reward i.
                Sprite rewardSprite = rewardSprites[index];
                bool isUnlimReward = m_waterfallController.CheckRewardIsUnlim(m_waterfallController.CurrentRewardBundle[index].RewardType);

                string rewardText = m_waterfallController.ParseRewardText(m_waterfallController.CurrentRewardBundle[index]);
                
                CreatePopupElement(index, rewardSprite, rewardText, isUnlimReward);
                
                if (index >= m_waterfallController.CurrentRewardBundle.Count - 1 ) return;

                if (index < m_waterfallController.CurrentRewardBundle.Count )
                {
                    CreatePopupArrow();
                }
            }
        }
        
        private void CreatePopupElement(int index, Sprite rewardSprite, string rewardText, bool isUnlimReward)
        {
            WaterFallPopupElement popupElement = UnityEngine.Object.Instantiate(m_viewModel.ElementPrefab,
                m_viewModel.ContentSpawnParent);

            // The text goes under the element's own TextParent, and the element's ad button click
            // is routed to TriggerAdWatch.
            CreateElementText(rewardText, isUnlimReward, popupElement.TextParent);
            
            popupElement.OnAdButtonClick += TriggerAdWatch;
            
            popupElement.Initialize(index);
            popupElement.SetRewardSprite(rewardSprite);
            
            // Element i in this list corresponds to reward i, which ApplyCurrentReward relies on
            // when it indexes by CurrentRewardIndex.
            m_cachedElements.Add(popupElement);
        }

        private void CreateElementText(string rewardText, bool isUnlimReward, RectTransform resultTextParent)
        {
            WaterFallPopupText baseText;
            if (!isUnlimReward)
            {
                baseText = UnityEngine.Object.Instantiate(m_viewModel.RegularTextPrefab, resultTextParent);
            }
            else
            {
                baseText = UnityEngine.Object.Instantiate(m_viewModel.UnlimitedTextPrefab, resultTextParent);
            }

            baseText.SetText(rewardText);
        }
        
        private void CreatePopupArrow()
        {
            WaterFallPopupArrow popupArrow = UnityEngine.Object.Instantiate(m_viewModel.ArrowPrefab,
                m_viewModel.ContentSpawnParent);
            
            m_cachedArrows.Add(popupArrow);
        }

        private List<Sprite> ParseRewardSprites()
        {
            List<Sprite> rewardSprites = new List<Sprite>();
            foreach (WaterfallRewardModel reward in m_waterfallController.CurrentRewardBundle)
            {
                Sprite sprite = m_waterfallController.GetSpriteFromReward(reward.RewardType);
                rewardSprites.Add(sprite);
            }

            return rewardSprites;
        }

        private void UpdateRewardsView()
        {
            // The free-offer key in game state decides both whether the close button shows and
            // which button variant the current element gets.
            bool isAdShowed =
                ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst
                    .WATERFALL_FREE_OFFER_SHOWN_KEY);

            UpdateCloseButtonState(isAdShowed);
            
            for (int i = 0; i < m_cachedElements.Count; i++)
            {
                WaterFallPopupElement cachedElement = m_cachedElements[i];

                // Each element takes one of three states: the current reward gets the active view
                // and current button; the others get the other-button look, then the used view if
                // already collected, else the inactive view.
                bool isCurrentRewardElement = (m_waterfallController.CurrentRewardIndex == cachedElement.RewardIndex);
                bool isPastRewardElement = m_waterfallController.IsRewardCollected(cachedElement.RewardIndex);
                
                if (isCurrentRewardElement)
                {
                    cachedElement.SetActiveView();
                    cachedElement.SetCurrentButton(isAdShowed);
                }
                else
                {
                    cachedElement.SetOthersButton();

                    if (isPastRewardElement)
                    {
                        cachedElement.SetUsedView();
                    }
                    else
                    {
                        cachedElement.SetInActiveView();
                    }
                }
            }
        }

        private void UpdateCloseButtonState(bool isActive)
        {
            m_viewModel.CloseButton.gameObject.SetActive(isActive);
        }
        
        private void UpdateArrows()
        {
            for (int i = 0; i < m_cachedArrows.Count; i++)
            {
                WaterFallPopupArrow cachedArrow = m_cachedArrows[i];

                // Arrow i sits between elements i and i + 1, and arrows before the current index
                // are shown inactive; with CurrentRewardIndex 2 and four arrows, arrows 0 and 1
                // are inactive and 2 and 3 active.
                if (i < m_waterfallController.CurrentRewardIndex)
                {
                    cachedArrow.SetInActiveArrowView();
                }
                else
                {
                    cachedArrow.SetActiveArrowView();
                }
            }
        }

        private void TriggerAdWatch()
        {
            bool isAdShowed =
                ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst
                    .WATERFALL_FREE_OFFER_SHOWN_KEY);

            // When the key is already set the tap asks for an ad; none is shown, so the flow goes
            // on as an ad closed without a reward (OnAdClosed), which grants nothing.
            if (isAdShowed)
            {
                m_isAdShowPending = true;
                OnAdClosed();
                return;
            }
            
            // Key absent: the tap collects the current reward directly, and the flag is reset
            // again by the UpdatePopupAction that ApplyCurrentReward runs.
            m_adWatchConfirmed = true;
            
            ApplyCurrentReward();
        }

        private void OnAdStarted()
        {
        }
        
        private void OnRewardApplied()
        {
            m_adWatchConfirmed = true;
        }
        
        private void OnAdClosed()
        {
            if (m_adWatchConfirmed)
            {
                ApplyCurrentReward();
            }
            
            m_isAdShowPending = false;
        }

        private void ApplyCurrentReward()
        {
            // Not awaited: the blocker turns on now and off 0.4 s later while the rest of this
            // method runs at once.
            ActivateInputBlockerWithDelay().Forget();
            
            // True when collecting the last reward, for example index 3 of a bundle of 4, which
            // schedules the tap-to-continue prompt.
            bool isNextRewardLimZero =
                m_waterfallController.CurrentRewardIndex >= m_waterfallController.CurrentRewardBundle.Count - 1;
            
            // The element is picked with the index as it stands before CollectCurrentReward is
            // called.
            m_cachedElements[m_waterfallController.CurrentRewardIndex].PlayImageCollectAnimation();
            m_cachedElements[m_waterfallController.CurrentRewardIndex].SetUsedView();
            
            if (isNextRewardLimZero)
            {
                SwitchTapToActivityStatus(true, true);
            }
            
            m_waterfallController.CollectCurrentReward();

            // Repaints elements and arrows after collection; this may in turn close the popup if a
            // close was postponed.
            UpdatePopupAction();
        }

        private async UniTask ActivateInputBlockerWithDelay()
        {
            // Checked both before and after the wait, so the blocker is touched only when the view
            // model and blocker are set at that moment.
            if ((m_viewModel != null) && (m_viewModel.RaycastBlocker != null))
            {
                m_viewModel.RaycastBlocker.SetActive(true);
            }

            await UniTask.Delay(TimeSpan.FromSeconds(RAYCAST_BLOCKER_DELAY));
            
            if ((m_viewModel != null) && (m_viewModel.RaycastBlocker != null))
            {
                m_viewModel.RaycastBlocker.SetActive(false);
            }
        }

        public void WaterfallPopupOfferTimerTick(TimeSpan span)
        {
            // Anything under one second counts as expired, for example 0.6 s; with no ad request
            // pending the popup closes now, otherwise the close waits for UpdatePopupAction.
            if (span.TotalSeconds < 1.0)
            {
                if (!m_isAdShowPending)
                {
                    OnCloseButtonClick();
                    return;
                }
                
                m_needToCloseWindow = true;
            }
            else
            {
                // Whole seconds only: 59.9 s is passed as 59.
                m_viewModel.TimerText.text = Fmt.FmtInterval((int)span.TotalSeconds);
            }
        }
        
        private void SetUpTimer()
        {
            TimeSpan timeLeft = m_waterfallController.CalculateTimeLeftForRespawn();
            
            WaterfallPopupOfferTimerTick(timeLeft); //To fix delay between exact cooldown and tick triggering
        }
        
        private void SwitchTapToActivityStatus(bool isEnabled, bool shoudlDelay = false)
        {
            if(isEnabled)
            {
                if (shoudlDelay)
                {
                    AnimateWithDelay().Forget();
                    return;
                }
                
                m_viewModel.TapToContinueAnimatorController.gameObject.SetActive(true);
                m_viewModel.TapToContinueAnimatorController.PlayScalePulseAnimation();
            }
            else
            {
                m_viewModel.TapToContinueAnimatorController.gameObject.SetActive(false);
            }
        }

        private async UniTask AnimateWithDelay()
        {
            await UniTask.Delay(TimeSpan.FromSeconds(0.7f));

            // After the 0.7 s wait the prompt is shown only if the window is still set and active
            // in the hierarchy, so a popup closed in the meantime does not show it.
            if (m_viewModel.ThisWindow != null)
            {
                if (m_viewModel.ThisWindow.gameObject.activeInHierarchy)
                {
                    m_viewModel.TapToContinueAnimatorController.gameObject.SetActive(true);
                    m_viewModel.TapToContinueAnimatorController.PlayScalePulseAnimation();
                }
            }
        }
    }
}
