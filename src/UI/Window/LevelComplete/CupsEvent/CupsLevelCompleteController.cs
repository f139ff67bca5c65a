/*
 * Shows one, two or three cups after a level by picking a Spine graphic and clips from the stored
 * cup count. Switching to Show plays the show clip once, and a sequence waits for that clip's
 * length before switching to the looping idle clip. Each switch also fades out the back images for
 * the cups, one after another. Callers set the count with InitializeCupsCount before switching
 * status, and Dispose stops the sequence and fades and makes every back image opaque again.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace UI.Window.LevelComplete.CupsEvent
{
    public class CupsLevelCompleteController
    {
        private CupsLevelCompleteModel m_cupsModel;
        private UISpineAnimationService m_spineAnimationService;

        /// <summary>
        /// Expected to be 1 to 3; it selects the graphic, the clips and how many back images fade.
        /// </summary>
        private int m_cupsCount;
        /// <summary>
        /// Kept so a new show or Dispose can kill a pending switch to idle.
        /// </summary>
        private Sequence m_animationShowSequence;
        /// <summary>
        /// Every fade tween started is tracked here so Dispose can stop them.
        /// </summary>
        private readonly List<Tween> m_cupsTweens = new();

        public CupsLevelCompleteController(CupsLevelCompleteModel cupsLevelCompleteModel)
        {
            m_cupsModel = cupsLevelCompleteModel;
            // Created without a graphic; the chosen graphic is passed on each SetAnimation call.
            m_spineAnimationService = new UISpineAnimationService();

            // All three graphics start hidden so that only the one chosen by count is shown later.
            m_cupsModel.SingleCupAnimator.gameObject.SetActive(false);
            m_cupsModel.DoubleCupAnimator.gameObject.SetActive(false);
            m_cupsModel.TripleCupAnimator.gameObject.SetActive(false);
        }

        public void InitializeCupsCount(int cupsCount)
        {
            // Hides the graphic for the old count before it changes. On the first call the count
            // is 0, the lookup gives null, and so the check is needed.
            SkeletonGraphic previousAnimator = GetCorrectAnimator();
            if (previousAnimator != null)
            {
                previousAnimator.gameObject.SetActive(false);
            }

            m_cupsCount = cupsCount;
        }

        public void Dispose()
        {
            // Killing the sequence stops a pending switch to idle from firing after dispose.
            m_animationShowSequence?.Kill();
            m_animationShowSequence = null;
            ClearCurrentTweens();

            // Resets every back image in the list, not just the first m_cupsCount, so the next run
            // starts opaque.
            for (int i = 0; i < m_cupsModel.CupBackFadeImages.Count; i++)
            {
                CanvasGroup cup = m_cupsModel.CupBackFadeImages[i];
                cup.alpha = 1f;
            }
        }

        public void SwitchAnimationStatus(CupsAnimationStatus animationStatus)
        {
            AnimationReferenceAsset animationClip = GetCorrectAnimation(animationStatus);
            // A count outside 1 to 3 gives a null graphic, and the SetActive call below then
            // throws; InitializeCupsCount must set a valid count first.
            SkeletonGraphic animator = GetCorrectAnimator();

            animator.gameObject.SetActive(true);

            switch (animationStatus)
            {
                case CupsAnimationStatus.Idle:
                    SwitchToIdleAnimation(animator, animationClip);
                    break;
                case CupsAnimationStatus.Show:
                    SwitchToShowAnimation(animator, animationClip);
                    break;
            }

            // Also runs on the automatic switch to idle after Show; because DOFade starts from the
            // current alpha, images already at 0 stay at 0.
            TriggerCupsBackFadeAnimation();
        }

        private void SwitchToShowAnimation(SkeletonGraphic animator,
            AnimationReferenceAsset animationReferenceAsset)
        {
            // Plays on track 1 without looping.
            m_spineAnimationService.SetAnimation(animator, 1, animationReferenceAsset, false);

            // Stops an earlier show's sequence so repeated shows do not queue more than one switch
            // to idle.
            m_animationShowSequence?.Pause();
            m_animationShowSequence?.Kill();

            // SetUpdate(true) makes the timing ignore Time.timeScale, so the switch still happens
            // while the game is paused.
            m_animationShowSequence = DOTween.Sequence().SetUpdate(true);
            // The wait equals the clip length; for example, a 2.5 s show clip starts idle at 2.5
            // s.
            m_animationShowSequence.AppendInterval(animationReferenceAsset.Animation.Duration);
            m_animationShowSequence.AppendCallback(() =>
            {
                // Switching to idle looks the graphic and clip up again from the current count.
                SwitchAnimationStatus(CupsAnimationStatus.Idle);
            });
            m_animationShowSequence.Play();
        }

        private void SwitchToIdleAnimation(SkeletonGraphic animator,
            AnimationReferenceAsset animationReferenceAsset)
        {
            // Loops until another animation replaces it on track 1.
            m_spineAnimationService.SetAnimation(animator, 1, animationReferenceAsset, true);
        }

        private AnimationReferenceAsset GetCorrectAnimation(CupsAnimationStatus animationStatus)
        {
            AnimationReferenceAsset animationReference;
            switch (animationStatus)
            {
                case CupsAnimationStatus.Idle:
                    // Counts outside 1 to 3 fall back to the three-cup clip, while the graphic
                    // lookup returns null instead.
                    animationReference = m_cupsCount switch
                    {
                        1 => m_cupsModel.OneStarIdleAnimation,
                        2 => m_cupsModel.TwoStarIdleAnimation,
                        3 => m_cupsModel.ThreeStarIdleAnimation,
                        _ => m_cupsModel.ThreeStarIdleAnimation
                    };
                    break;
                case CupsAnimationStatus.Show:
                // Any other status value is treated like Show.
                default:
                    animationReference = m_cupsCount switch
                    {
                        1 => m_cupsModel.OneStarShowAnimation,
                        2 => m_cupsModel.TwoStarShowAnimation,
                        3 => m_cupsModel.ThreeStarShowAnimation,
                        _ => m_cupsModel.ThreeStarShowAnimation
                    };
                    break;
            }

            return animationReference;
        }

        private SkeletonGraphic GetCorrectAnimator()
        {
            SkeletonGraphic graphicAnimator = m_cupsCount switch
            {
                1 => m_cupsModel.SingleCupAnimator,
                2 => m_cupsModel.DoubleCupAnimator,
                3 => m_cupsModel.TripleCupAnimator,
                _ => null
            };

            return graphicAnimator;
        }

        private void TriggerCupsBackFadeAnimation()
        {
            // Fades the first m_cupsCount back images, so the list needs at least that many
            // entries.
            for (int i = 0; i < m_cupsCount; i++)
            {
                CanvasGroup cup = m_cupsModel.CupBackFadeImages[i];
                FadeCanvasBackAnimation(cup, i);
            }
        }

        private void FadeCanvasBackAnimation(CanvasGroup itemToFade, int delayMultiplier)
        {
            // The delay grows with the index. With the defaults of 0.7 s spacing and 0.4 s fades,
            // images 0, 1 and 2 start at 0, 0.7 and 1.4 s.
            Tween fadeAnimation = itemToFade.DOFade(0f, m_cupsModel.FadeAnimationDuration)
                .SetDelay(m_cupsModel.DelayBetweenFadeAnimations * delayMultiplier)
                .SetEase(m_cupsModel.FadeAnimationEase).SetUpdate(true);
            fadeAnimation.Play();

            m_cupsTweens.Add(fadeAnimation);
        }

        private void ClearCurrentTweens()
        {
            foreach (Tween tween in m_cupsTweens)
            {
                // ?. skips null entries; each tween is paused before it is killed.
                tween?.Pause();
                tween?.Kill();
            }

            // Emptied so a later Dispose does not act on tweens that are already dead.
            m_cupsTweens.Clear();
        }
    }
}
