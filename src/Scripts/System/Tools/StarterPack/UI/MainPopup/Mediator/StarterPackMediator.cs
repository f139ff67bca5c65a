/*
 * Runs the starter pack popup: Initialize asks the offer service for a new pack, sets up the royal
 * element and ad icon, shows one end marker per reward and starts the Spine box on the pack's skin
 * with its idle loop. The ad button disables itself and awaits the royal element, while the close
 * button opens the discard popup with this mediator's ad and discard handlers. The reward sequence
 * fades content, plays the collect clip, flies reward copies, swaps the box for the claim panel,
 * collects the reward and shows tap-to-continue, which closes the window and runs the exit
 * callback.
 */
using Scripts.System.Tools.StarterPack.Abstractions;
using Cysharp.Threading.Tasks;
using System;
using Spine;
using Scripts.System.Tools.StarterPack.UI.MainPopup.ViewModel;
using UnityEngine;

namespace Scripts.System.Tools.StarterPack.UI.MainPopup.Mediator
{
    using RuntimeData;

    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.Tools;
    using Assets.Scripts.System.Tools.SpineTools;
    using Assets.Scripts.UI.Window;

    using DG.Tweening;

    using Spine.Unity;


    public sealed class StarterPackMediator : IStarterPackMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly IStarterPackRuntimeData m_runtimeData;
        private readonly MotivationADSHolder m_motivationADSHolder;
        private readonly IStarterPackOfferService m_starterPackService;

        private UISpineAnimationService m_spineService;
        private IStarterPackViewModel m_viewModel;

        /// <summary>
        /// Reset by OnAdStarted and set by OnRewardApplied; OnAdClosed grants the reward only when
        /// this is true.
        /// </summary>
        private bool m_adWatchConfirmed;

        public StarterPackMediator(EventHolder eventHolder, IStarterPackRuntimeData runtimeData,
                                   IStarterPackOfferService starterPackOfferService)
        {
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
            m_starterPackService = starterPackOfferService;
            m_motivationADSHolder = ApplicationContainer.Instance.MotivationADSHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IStarterPackViewModel;
        }

        public void Initialize()
        {
            // SetModel must come first, because this reads the reward animator from the view
            // model; the Spine service is rebuilt on every Initialize.
            m_spineService = new UISpineAnimationService(m_viewModel.RewardAnimator);
            
            // The pack must exist before the steps below, which read CurrentPack's rewards and the
            // reward skin name.
            m_starterPackService.GenerateNewPack();

            SetUpRoyal();
            InitializeRewardPositions();
            InitializeRewardSkin();
            InitializeIdleAnimation();
        }

        public void OnAdButtonClick()
        {
            OnWatchAdAction();
        }

        public void OnCloseButtonClick()
        {
            // The discard popup receives the ad handler and the discard handler, so taking the
            // offer there starts the same ad flow, and discarding closes this window and runs the
            // exit callback.
            m_eventHolder.OnShowDiscardStarterPackOfferPopup(OnWatchAdAction, OnDiscardPopupAction);
        }

        public void OnTapToContinueButtonClick()
        {
            ProceedWithWindowClose();
        }

        private void OnWatchAdAction()
        {
            // Forget runs the task without awaiting it, so the click handler returns at once.
            TriggerAd().Forget();
        }

        private void ProceedWithWindowClose()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            m_runtimeData.OnExitAction?.Invoke();
        }

        private void OnDiscardPopupAction()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);

            m_runtimeData.OnExitAction?.Invoke();
        }
        
        private async UniTask TriggerAd()
        {
            // Disabled before the await so repeated taps cannot start the flow again; nothing in
            // this method turns it back on.
            m_viewModel.AdButton.interactable = false;

            /*
             * Implementation with only triggering animated royal
             */

            await m_viewModel.AnimatedRoyalElement.OnButtonClicked();
        }

        private void OnAdStarted()
        {
            m_adWatchConfirmed = false;
        }

        private void OnRewardApplied()
        {
            m_adWatchConfirmed = true;
        }

        private void OnAdClosed()
        {
            // Closing the ad with no reward callback since the last start grants nothing.
            if (m_adWatchConfirmed)
            {
                ApplyReward();
            }
        }

        private void ApplyReward()
        {
            StartRewardAnimation().Forget();
        }

        private void InitializeRewardPositions()
        {
            // Enables marker i for each reward i; a pack with more rewards than markers throws
            // ArgumentOutOfRangeException.
            int rewardsCount = m_starterPackService.CurrentPack.Rewards.Count;

            for (int i = 0; i < rewardsCount; i++)
            {
                m_viewModel.RewardEndPosList[i].gameObject.SetActive(true);
            }
        }

        private async UniTask StartRewardAnimation()
        {
            // The fade is started but not awaited, so the collect clip plays while the content
            // fades.
            m_viewModel.ElementsToCloseBeforeReward.DOFade(0f, m_viewModel.ContentFadeDuration);

            // Rewards launch this long after the collect clip starts, e.g. a 1.5 s clip minus a
            // 1.2 s delay gives 0.3 s.
            var timeToStartFly = m_viewModel.CollectAnimationClip.Animation.Duration - m_viewModel.SpineCollectAnimationDelay;

            TriggerCollectAnimation();
            
            await UniTask.Delay(TimeSpan.FromSeconds(timeToStartFly));
            
            TriggerRewardFly();
            
            // Waits for the flights to finish before the box is swapped for the claim panel.
            await UniTask.Delay(TimeSpan.FromSeconds(m_viewModel.RewardsFlyPathDuration));
            
            FadeOutBox();
            
            FadeInRewardsClaim();

            // The reward is collected only after the claim panel's fade has run for its full
            // duration.
            await UniTask.Delay(TimeSpan.FromSeconds(m_viewModel.ContentFadeDuration));

            m_starterPackService.CollectCurrentReward();

            m_viewModel.TapToAnimator.gameObject.SetActive(true);
            m_viewModel.TapToAnimator.PlayScalePulseAnimation();
        }

        private void TriggerRewardFly()
        {
            var rewards = m_starterPackService.CurrentPack.Rewards;

            for (var i = 0; i < rewards.Count; i++)
            {
                var rewardModel = rewards[i];

                var rewardSprite = m_starterPackService.ParseRewardImage(rewardModel.Type);
                var rewardText = m_starterPackService.ParseRewardText(rewardModel.Type, rewardModel.Count);
                
                // One copy per reward, parented under RewardParent.
                var rewardInstance = UnityEngine.Object.Instantiate(m_viewModel.RewardPrefab, m_viewModel.RewardParent);
                rewardInstance.InitializeParsedReward(rewardSprite, rewardText);

                var rewardInstanceTrans = rewardInstance.GetComponent<RectTransform>();

                var start = Vector3.zero;
                var end = m_viewModel.RewardEndPosList[i].position;

                // DOTween's CubicBezier paths take groups of three points, the target followed by
                // its two control points, so each copy curves to marker i with the origin and a
                // point six units up as handles.
                var path = new[]
                {
                    end,
                    start,
                    new Vector3(0, 6, 0)
                };

                rewardInstanceTrans.anchoredPosition = start;
                rewardInstanceTrans.DOPath(path, m_viewModel.RewardsFlyPathDuration, PathType.CubicBezier, PathMode.Full3D); 
            }
        }

        private void FadeOutBox()
        {
            m_viewModel.RewardAnimator.DOFade(0f, m_viewModel.ContentFadeDuration)
                       .SetAutoKill(true);
        }

        private void FadeInRewardsClaim()
        {
            m_viewModel.ClaimCanvas.DOFade(1f, m_viewModel.ContentFadeDuration)
                       .SetAutoKill(true);
        }

        private void InitializeRewardSkin()
        {
            var skinName = m_starterPackService.GetCurrentRewardSkinName();
            
            m_spineService.SetAnimationSkin(skinName);
        }

        private void InitializeIdleAnimation()
        {
            m_spineService.SetAnimation(m_viewModel.IdleAnimationClip);
        }

        private void TriggerCollectAnimation()
        {
            m_spineService.SetAnimation(m_viewModel.CollectAnimationClip, false);
        }

        private void SetUpRoyal()
        {
            // Construct must precede Initialize on the royal element, and both run on every popup
            // Initialize.
            m_viewModel.AnimatedRoyalElement.Construct();

            bool isRoyalClubActive = ApplicationContainer.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            // The ad icon is hidden for players who pass the royal club check.
            m_viewModel.AdIcon.SetActive(!isRoyalClubActive);

            m_viewModel.AnimatedRoyalElement.Initialize(ApplicationContainer.Instance.GlobalConst
                                                                            .ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }
    }
}
