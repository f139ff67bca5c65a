/*
 * Plays the reward-collect animation on the cups leaderboard window and raises a reward effect
 * when the player taps to continue. SetUpView hides the reward layer and zeroes its canvases.
 * StartRewardCollectAnimation then moves the tapped reward element into the reward content and
 * starts separate DOTween tweens, each waiting its own view-model delay: punch, curved move, grow,
 * window shrink, fade, optional text fade, shine and the tap prompt. Each tween field is paused
 * and killed before it is replaced, so repeated starts do not stack tweens.
 * OnTapToContinueButtonClick relies on the reward stored by the start call.
 */
using System;
using Assets.Scripts.Core.GameEvents.CupsEvent;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect.ViewModel;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect.Controller
{
    public class RewardCollectController : IRewardCollectController
    {
        private readonly IRewardCollectViewModel m_viewModel;
        
        private Sequence m_enableWindowShineSequence;
        private Sequence m_enableTapToContinueSequence;
        private Tween m_windowCloseAnimationTween;
        private Tween m_rewardWindowFadeTween;
        private Tween m_textFadeAnimationTween;
        private Tween m_rewardPunchSizeTween;
        private Tween m_rewardMoveTween;
        private Tween m_sizeUpAnimatedTween;
        /// <summary>
        /// Set by StartRewardCollectAnimation; it must be set before OnTapToContinueButtonClick
        /// reads its type and count.
        /// </summary>
        private CupsEventRewardModel m_currentReward;
        /// <summary>
        /// Image on the animated element; its sprite is passed to the booster effect on tap.
        /// </summary>
        private Image m_rewardImage;
        
        public RewardCollectController(IRewardCollectViewModel viewModel) =>
            m_viewModel = viewModel;

        public void SetUpView() =>
            ResetWindowView();

        public void StartRewardCollectAnimation(RectTransform elementToAnimate, CupsEventRewardModel currentReward,
            bool needTextOnShinedReward)
        {
            m_currentReward = currentReward;
            m_rewardImage = elementToAnimate.GetComponent<Image>();
            SetUpRewardText(currentReward.RewardCount);
            m_viewModel.RewardContent.SetActive(true);
            m_viewModel.RewardParentObject.SetActive(true);
            
            // Reparenting happens before the tweens start, so the move reads the element's
            // anchored position in RewardContent space.
            SetUpAnimatedElement(elementToAnimate);
            
            PlayRewardPunchSize(elementToAnimate);
            // Every delay counts from this call, not from the previous tween. With the view-model
            // defaults, the move and grow start at 0.5 s, the window shrink at 0.8 s, the fade at
            // 1 s, the text fade and shine at 1.2 s, and the prompt at 1.4 s.
            AnimateRewardMove(elementToAnimate, m_viewModel.RewardMoveDelay);
            SizeUpAnimatedElement(elementToAnimate, m_viewModel.RewardChangeSizeDelay);
            PlayWindowCloseAnimation(m_viewModel.WindowCloseDelay);
            PlayRewardWindowFadeAnimation(m_viewModel.WindowFadeDelay);
            if (needTextOnShinedReward)
                PlayTextFadeAnimation(m_viewModel.RewardTextFadeDelay);
            
            
            EnableWindowShine(m_viewModel.RewardShineDelay);
            PlayRewardPunchSize(elementToAnimate, m_viewModel.RewardShineDelay);
            EnableTapToContinue(m_viewModel.TapToContinueDelay);
        }
        
        public void OnTapToContinueButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.CupsLeaderboardWindow,
                true, true);
            // The three currency types share the crystal effect and pass the reward count. The
            // four tool types share the boosters effect, passing a count of 0 and the element's
            // sprite. Any other type throws ArgumentOutOfRangeException after the window has
            // already been asked to close.
            switch (m_currentReward.RewardType)
            {
                case CupsEventRewardType.Crystals:
                case CupsEventRewardType.SoftCurrency:
                case CupsEventRewardType.HardCurrency:
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnTriggerMapRewardVFX(AnimatedMapRewardsFX.CrystalFX,Vector3.zero, m_currentReward.RewardCount);
                    break;
                case CupsEventRewardType.Drill:
                case CupsEventRewardType.Pickaxe:
                case CupsEventRewardType.Torch:
                case CupsEventRewardType.Hammer:
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnTriggerMapRewardVFX(AnimatedMapRewardsFX.BoostersFX,Vector3.zero, 0,m_rewardImage.sprite);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Zeroing both canvas alphas here gives the fade tweens a starting value of 0, and hiding
        /// the prompt keeps it invisible until its delayed callback runs.
        /// </summary>
        private void ResetWindowView()
        {
            m_viewModel.RewardParentObject.SetActive(false);
            m_viewModel.ShineObject.SetActive(false);
            m_viewModel.FadeCanvas.alpha = 0f;
            m_viewModel.RewardTextCanvas.alpha = 0f;
            m_viewModel.RewardContent.SetActive(false);
            m_viewModel.TapToContinueAnimator.gameObject.SetActive(false);
        }
        
        private void EnableWindowShine(float delayDuration)
        {
            // Scale is set to zero while the object is still hidden, so after the delay it grows
            // from nothing to 1.2 over 0.3 s.
            m_viewModel.ShineObject.transform.localScale = Vector3.zero;
            // Pause then Kill ends any earlier sequence; the ?. operator skips this on the first
            // run, when the field is null.
            m_enableWindowShineSequence?.Pause();
            m_enableWindowShineSequence?.Kill();
            m_enableWindowShineSequence = DOTween.Sequence();
            m_enableWindowShineSequence.AppendInterval(delayDuration);
            m_enableWindowShineSequence.AppendCallback(() =>
                m_viewModel.ShineObject.SetActive(true));
            m_enableWindowShineSequence.Append(m_viewModel.ShineObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f));
        }
        
        private void EnableTapToContinue(float delayDuration)
        {
            m_enableTapToContinueSequence?.Pause();
            m_enableTapToContinueSequence?.Kill();
            m_enableTapToContinueSequence = DOTween.Sequence();
            m_enableTapToContinueSequence.AppendInterval(delayDuration);
            // The prompt is activated and its pulse started only when the delay interval ends.
            m_enableTapToContinueSequence.AppendCallback(() =>
            {
                m_viewModel.TapToContinueAnimator.gameObject.SetActive(true);
                m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
            });
        }
        
        private void SetUpRewardText(int rewardCountValue) => m_viewModel.RewardCountText.text = rewardCountValue.ToString();

        private void PlayWindowCloseAnimation(float delay)
        {
            m_windowCloseAnimationTween?.Pause();
            m_windowCloseAnimationTween?.Kill();
            // WindowContent shrinks to WindowHiddenSize, and only on completion is each object in
            // WindowObjectsToControl deactivated.
            m_windowCloseAnimationTween = m_viewModel.WindowContent.transform
                .DOScale(m_viewModel.WindowHiddenSize, m_viewModel.WindowCloseDuration).SetDelay(delay)
                .SetEase(m_viewModel.WindowCloseEase).OnComplete(() =>
                {
                    foreach (var controlElement in m_viewModel.WindowObjectsToControl)
                        controlElement.SetActive(false);
                });
        }

        private void PlayRewardWindowFadeAnimation(float delay)
        {
            m_rewardWindowFadeTween?.Pause();
            m_rewardWindowFadeTween?.Kill();
            // Fades FadeCanvas from its current alpha, which is 0 after a reset, to
            // WindowFadeEndValue.
            m_rewardWindowFadeTween = m_viewModel.FadeCanvas.DOFade(m_viewModel.WindowFadeEndValue, m_viewModel.WindowFadeDuration)
                .SetDelay(delay).SetEase(m_viewModel.WindowFadeEase);
        }
        
        private void PlayTextFadeAnimation(float delay)
        {
            m_textFadeAnimationTween?.Pause();
            m_textFadeAnimationTween?.Kill();
            m_textFadeAnimationTween = m_viewModel.RewardTextCanvas.DOFade(m_viewModel.RewardTextFadeEndValue, m_viewModel.RewardTextFadeDuration)
                .SetDelay(delay).SetEase(m_viewModel.RewardTextFadeEase);
        }
        
        private void SetUpAnimatedElement(RectTransform rewardToAnimateRect)
        {
            // UIController converts the element's world position to canvas coordinates. z is
            // dropped, and x and y become the anchored position under RewardContent.
            Vector3 anchoredPosition = Singleton<ApplicationContainer>.Instance.UIController.WorldToCanvasPosition(rewardToAnimateRect.gameObject.transform.position);
            anchoredPosition.z = 0f;
            rewardToAnimateRect.SetParent(m_viewModel.RewardContent.transform);
            rewardToAnimateRect.anchoredPosition = new Vector2(anchoredPosition.x, anchoredPosition.y);
        }
        
        /// <summary>
        /// Builds the three entries DOTween expects for one CubicBezier segment: the end waypoint,
        /// then two control points, with the tween's current position as the start. Example: start
        /// (0, 400), end (0, −56). The 10% point (0, 354.4) is shifted to (250, 504.4), and the 70%
        /// point (0, 80.8) is shifted to (250, −69.2). The path bows right, rising first and then
        /// dipping below the end.
        /// </summary>
        private Vector3[] InitializeFlyPath(Vector3 start, Vector3 end)
        {
            Vector3 startPos = start;
            Vector3 endPos = end;
            
            Vector3[] path = new Vector3[3];
            
            Vector3 controlPos1 = Vector3.Lerp(startPos, endPos, 0.1f);
            Vector3 controlPos2 = Vector3.Lerp(startPos, endPos, 0.7f);
            
            controlPos1.x += 250;
            controlPos1.y += 150;
            controlPos1.z = 0;

            
            controlPos2.x += 250;
            controlPos2.z = 0;
            controlPos2.y -= 150;

            // Order matters: DOTween reads index 0 as the waypoint and indexes 1 and 2 as its
            // control points.
            path.SetValue(endPos, 0);
            path.SetValue(controlPos1, 1);
            path.SetValue(controlPos2, 2);
            
            return path;
        }
        
        private void PlayRewardPunchSize(RectTransform rewardToAnimateRect, float delay = 0f)
        {
            m_rewardPunchSizeTween?.Pause();
            m_rewardPunchSizeTween?.Kill();
            // Punch with vibrato 0 and elasticity 0.3; the delay parameter lets the same helper
            // also schedule a later punch.
            m_rewardPunchSizeTween = rewardToAnimateRect.DOPunchScale(m_viewModel.RewardPunchForce,
                m_viewModel.RewardPunchDuration, 0, 0.3f).SetDelay(delay).SetEase(m_viewModel.RewardPunchEase);
        }

        private void AnimateRewardMove(RectTransform rewardToAnimateRect, float delay)
        {
            Vector3 startPosition = new Vector3(rewardToAnimateRect.anchoredPosition.x,
                rewardToAnimateRect.anchoredPosition.y, 0);
            Vector3 endPos = Vector3.zero;
            // The target is x 0, y −56 in RewardContent's local space.
            endPos.y = -56;
            Vector3[] path = InitializeFlyPath(startPosition, endPos);
            rewardToAnimateRect.anchoredPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z);
            
            m_rewardMoveTween?.Pause();
            m_rewardMoveTween?.Kill();
            // PathMode.Ignore leaves rotation alone, and 5 is the path resolution. OnComplete
            // snaps the anchored position exactly to the end point.
            m_rewardMoveTween = rewardToAnimateRect.DOLocalPath(path, m_viewModel.RewardMoveDuration,
                    PathType.CubicBezier, PathMode.Ignore, 5)
                .SetDelay(delay).SetEase(m_viewModel.RewardMoveEase).OnComplete(() =>
                    rewardToAnimateRect.anchoredPosition = new Vector3(endPos.x, endPos.y, endPos.z));
        }

        private void SizeUpAnimatedElement(RectTransform rewardToAnimateRect, float delay)
        {
            m_sizeUpAnimatedTween?.Pause();
            m_sizeUpAnimatedTween?.Kill();
            // RewardEndSize is a Vector2, so it converts implicitly to a Vector3 with z 0, and the
            // z scale also tweens to 0.
            m_sizeUpAnimatedTween = rewardToAnimateRect.DOScale(m_viewModel.RewardEndSize,m_viewModel.RewardSizeDuration)
                .SetEase(m_viewModel.RewardSizeEase).SetDelay(delay);
        }
    }
}
