/*
 * Runs a crown button: it tracks a local charge count, plays Spine animations and fades a
 * greyscale overlay to show the crown's state. Initialize must run first to set the charges and
 * draw the starting state. Each accepted click lowers the count and refreshes the counter text,
 * then plays one of two animations. For the non-final charge, the animation chains into a looping
 * static clip; for the final charge, it chains into a redraw of the crown. Every animation step
 * forces Time.timeScale to 1 during its wait, and a shared counter decides when the saved scale is
 * put back.
 */
using System;
using System.Threading;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.SpineTools;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Spine.Unity;
using UI.Spine_Elements.AnimatedRoyalElement.ViewModel;
using UnityEngine;


namespace UI.Spine_Elements.AnimatedRoyalElement.Controller
{
    public class AnimatedRoyalElementController : IAnimatedRoyalElementController
    {
        private readonly IAnimatedRoyalElementViewModel m_viewModel;
        private readonly IUISpineAnimationService m_spineAnimationService;

        private readonly IRoyalClubController m_royalService;

        private readonly CancellationTokenSource m_cancellationTokenSource;

        /// <summary>
        /// Starts at the value given to Initialize and is lowered only in OnButtonClicked, which
        /// never takes it below zero.
        /// </summary>
        private int m_currentChargesCount;
        private bool m_isCounterVisible;

        /// <summary>
        /// Overlapping animation steps share these fields, so the time scale saved by the first
        /// step is the one restored when the last step finishes.
        /// </summary>
        private int m_timeScaleOverrideCount;
        private float m_savedTimeScale;

        public AnimatedRoyalElementController(
            IAnimatedRoyalElementViewModel viewModel,
            IUISpineAnimationService spineAnimationService,
            IRoyalClubController royalService,
            CancellationTokenSource cancellationTokenSource)
        {
            m_viewModel = viewModel;
            m_spineAnimationService = spineAnimationService;

            m_royalService = royalService;

            m_cancellationTokenSource = cancellationTokenSource;
        }

        /// <summary>
        /// The counter is visible only when the view model has one and the RoyalClubNewOfferEnabled
        /// flag is on; the first draw is instant.
        /// </summary>
        public void Initialize(int validChargesCount)
        {
            m_currentChargesCount = validChargesCount;
            
            bool isNewCrownDisabled = !ApplicationContainer.Instance.FeatureConfigManager.Config.RoyalClubNewOfferEnabled;
            
            m_isCounterVisible = m_viewModel.HasCounter && !isNewCrownDisabled;
            
            UpdateCurrentCrown();
            UpdateCrownCount(false);
        }

        /// <summary>
        /// Does nothing unless the offer is owned and at least one charge is left.
        /// </summary>
        public async UniTask OnButtonClicked()
        {
            if (!m_royalService.IsOfferPurchasedOrSubscribedOrHasCrowns())
            {
                return;
            }
            
            if (m_currentChargesCount <= 0)
            {
                return;
            }

            m_currentChargesCount--;
            // Passes true so the shown crown count is one less than CrownsCount, matching the
            // charge just taken.
            UpdateCrownCount(true);
            await PlayCrownDecreaseAnimation();
        }

        private async UniTask PlayCrownDecreaseAnimation()
        {
            if (m_currentChargesCount > 0)
            {
                await PlayNotLastAnimation();
            }
            else
            {
                await PlayLastAnimation();
            }
        }

        private async UniTask PlayNotLastAnimation()
        {
            // After the wait, the looping static clip starts without being awaited; its own wait
            // also holds the time scale override.
            await PlayAnimationWithDelay(m_viewModel.NotLastAnimation, m_viewModel.NotLastAnimationDuration, false, 
                () => PlayAnimationWithDelay(m_viewModel.StaticAnimation,  m_viewModel.StaticDuration, true).Forget());
        }
        
        private async UniTask PlayLastAnimation()
        {
            // UpdateCurrentCrown is called with its default, so with zero charges the greyscale
            // overlay appears at once rather than fading in.
            await PlayAnimationWithDelay(m_viewModel.LastAnimation, m_viewModel.LastAnimationDuration, false, 
                () => UpdateCurrentCrown());
        }

        /// <summary>
        /// Picks one of three states: offer not owned, charges left, or no charges.
        /// </summary>
        private void UpdateCurrentCrown(bool afterAnimation = false)
        {
            if (!m_royalService.IsOfferPurchasedOrSubscribedOrHasCrowns())
            {
                SetInActiveCrown();
                return;
            }

            if (m_currentChargesCount > 0)
            {
                SetActiveAndHasCharges();
                return;
            }
            
            SetActiveAndHasNoCharges(!afterAnimation);
        }

        private void SetActiveAndHasCharges()
        {
            // Alpha 0 hides the greyscale overlay.
            PlayBlackAndWhiteCrownAnimation(0, true);
            m_viewModel.Animator.gameObject.SetActive(true);
            m_spineAnimationService.SetAnimation(m_viewModel.StaticAnimation, true);
        }

        
        private void SetActiveAndHasNoCharges(bool isInstant)
        {
            m_viewModel.Animator.gameObject.SetActive(false);
            // Alpha 1 shows the greyscale overlay over the hidden animator.
            PlayBlackAndWhiteCrownAnimation(1, isInstant);
        }

        private void SetInActiveCrown()
        {
            m_viewModel.Animator.gameObject.SetActive(false);
            PlayBlackAndWhiteCrownAnimation(0, true);
        }

        private async UniTask PlayAnimationWithDelay(AnimationReferenceAsset clip, float duration, bool isCycled, Action onCompleteAction = null)
        {
            float previousTimeScale = Time.timeScale;
            // Post-increment means only the first of any overlapping calls saves the scale; if a
            // second call starts while the first waits, it sees the forced 1 but does not
            // overwrite the saved value.
            if (m_timeScaleOverrideCount++ == 0)
            {
                m_savedTimeScale = previousTimeScale;
            }
            Time.timeScale = 1;
            m_spineAnimationService.SetAnimation(clip, isCycled);
            // The delay ignores time scale, so a timeScale of 0 cannot stall it. If the token is
            // cancelled, the completion action is skipped.
            try
            {
                // The wait length comes from AnimationDelayDuration, not from the duration
                // argument.
                await UniTask.Delay(TimeSpan.FromSeconds(m_viewModel.AnimationDelayDuration), true, cancellationToken: m_cancellationTokenSource.Token);
            }
            finally
            {
                // The finally block runs on cancellation too, so the counter stays balanced and
                // the saved scale is restored when it returns to zero.
                if (--m_timeScaleOverrideCount == 0)
                {
                    Time.timeScale = m_savedTimeScale;
                }
            }
            onCompleteAction?.Invoke();
        }

        private void PlayBlackAndWhiteCrownAnimation(float endValue, bool isInstant = false)
        {
            if (isInstant)
            {
                m_viewModel.CrownBW.alpha = endValue;
                return;
            }
            
            // SetUpdate(true) makes the 0.65-second fade ignore Time.timeScale.
            m_viewModel.CrownBW.DOFade(endValue, 0.65f).SetUpdate(true).SetAutoKill();
        }
        
        /// <summary>
        /// The counter is hidden when it is disabled, when the offer is subscribed, or when crowns
        /// or charges are not above zero; with 1 crown and a decrease, the count becomes 0 and the
        /// counter hides.
        /// </summary>
        private void UpdateCrownCount(bool shouldDecreaseByOne)
        {
            if (!m_isCounterVisible)
            {
                m_viewModel.RoyalCounterObject.SetActive(false);
                return;
            }

            if (m_royalService.IsOfferSubscribed())
            {
                m_viewModel.RoyalCounterObject.SetActive(false);
                return;
            }

            int crownsCount = m_royalService.RoyalCrownsController.CrownsCount;

            if (shouldDecreaseByOne)
            {
                crownsCount--;
            }
                
            if (crownsCount <= 0 || m_currentChargesCount <= 0)
            {
                m_viewModel.RoyalCounterObject.SetActive(false);
                return;
            }

            m_viewModel.RoyalCounterObject.SetActive(true);
            m_viewModel.RoyalCounterText.text = crownsCount.ToString();
        }
    }
}
