/*
 * Drives a reward icon (wild card, hourglass or line hint) through DOTween flight animations. The
 * appear cycle flies it from a spawn point to a preview point and on to a progress bar, and a
 * per-type collect cycle ends by destroying it. Initialize must run first: it stores the preset,
 * callback and type, sets the sprite, and places the icon at the spawn transform's local position
 * and scale with the image hidden. Each phase is a master sequence whose callbacks start small
 * tween sequences kept in fields, so DestroyReward can kill them before removing the object.
 * Positions, easings, delays and durations all come from the AnimationModelPreset.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.DoTweenHelper.Models;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Spine_Elements.Events.Bags_Event.AnimatedReward
{
    public class AnimatedBagReward : MonoBehaviour
    {
        /// <summary>
        /// Returns the type passed to Initialize; m_rewardType holds the same value and is the one
        /// the view and collect switches read.
        /// </summary>
        public EventsRewardType RewardType => m_currentRewardType;

        [SerializeField] private Image m_rewardImage;

        private EventsRewardType m_rewardType;
        private AnimationModelPreset m_animationModelPreset;
        private Transform m_progressBarPosition;

        private EventsRewardType m_currentRewardType;

        private Action m_onComplete;

        /// <summary>
        /// Each Start* helper overwrites its field with a fresh sequence, so only the most recent
        /// sequence of each kind is referenced here for DestroyReward.
        /// </summary>
        private Sequence m_previewAnimationSequence;

        private Sequence m_wildCardCollectAnimationSequence;
        private Sequence m_hourglassCollectAnimationSequence;

        private Sequence m_sizeDeltaAnimationSequence;
        private Sequence m_localPathAnimationSequence;
        private Sequence m_scaleAnimationSequence;
        private Sequence m_rotateAnimationSequence;
        private Sequence m_punchRotateAnimationSequence;

        private Sequence m_lineHintAnimationSequence;

        public void Initialize(EventsRewardType bagRewardType, AnimationModelPreset animationModelPreset,
            Transform progressBarPosition, Action onComplete = null)
        {
            m_rewardImage.enabled = false;
            m_animationModelPreset = animationModelPreset;
            m_currentRewardType = bagRewardType;
            m_onComplete = onComplete;
            m_rewardType = bagRewardType;

            SetRewardView();
            SetRewardOnStartPosition();
            // Stored after positioning but read only inside the appear cycle's callbacks, so it
            // must be set before StartAnimationCycle runs with AppearAnimation.
            m_progressBarPosition = progressBarPosition;
        }

        /// <summary>
        /// The onComplete argument is used only by the appear cycle; the collect cycle instead
        /// invokes the callback given to Initialize.
        /// </summary>
        public void StartAnimationCycle(AnimationCycleType animationCycleType, Action onComplete = null)
        {
            switch (animationCycleType)
            {
                case AnimationCycleType.AppearAnimation:
                    TriggerPreviewAnimation(onComplete);
                    break;
                case AnimationCycleType.CollectAnimation:
                    TriggerCollectAnimation();
                    break;
            }
        }

        /// <summary>
        /// Kills every stored sequence so no tween keeps running on a destroyed transform, then
        /// destroys the GameObject; the collect sequences end by calling this.
        /// </summary>
        public void DestroyReward()
        {
            m_previewAnimationSequence.Kill();
            m_wildCardCollectAnimationSequence.Kill();
            m_hourglassCollectAnimationSequence.Kill();
            m_sizeDeltaAnimationSequence.Kill();
            m_localPathAnimationSequence.Kill();
            m_scaleAnimationSequence.Kill();
            m_rotateAnimationSequence.Kill();
            m_punchRotateAnimationSequence.Kill();
            m_lineHintAnimationSequence.Kill();

            Destroy(gameObject);
        }

        private void SetRewardView()
        {
            // Each case looks up a sprite by name in the booster icon atlas. Any type other than
            // the three listed falls back to the single wild card icon, unlike
            // TriggerCollectAnimation, which throws for such types.
            Sprite rewardSprite = null;

            switch (m_rewardType)
            {
                case EventsRewardType.WildCard:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        ApplicationContainer.Instance.GlobalConst.ICON_SINGLE_WILDCARD_NAME);
                    break;
                case EventsRewardType.HourGlass:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        ApplicationContainer.Instance.GlobalConst.ICON_HOURGLASS_NAME);
                    break;
                case EventsRewardType.LineHint:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME);
                    break;
                default:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        ApplicationContainer.Instance.GlobalConst.ICON_SINGLE_WILDCARD_NAME);
                    break;
            }

            m_rewardImage.sprite = rewardSprite;
        }

        private void TriggerPreviewAnimation(Action onComplete)
        {
            // The rotate and path tweens start in the same instant because AppendCallback takes no
            // time; the interval that follows is what waits for them.
            m_previewAnimationSequence = DOTween.Sequence();
            m_previewAnimationSequence.AppendInterval(m_animationModelPreset.StartDelay);
            m_previewAnimationSequence.AppendCallback(() => m_rewardImage.enabled = true);
            m_previewAnimationSequence.AppendCallback(() => StartRotateAnimation(m_animationModelPreset.PreviewPosition,
                m_animationModelPreset.PreviewStartSpeed, m_animationModelPreset.PreviewMoveEasing));
            m_previewAnimationSequence.AppendCallback(() => StartLocalPathMoveSequence(m_animationModelPreset.PreviewPosition,
                m_animationModelPreset.PreviewStartSpeed, m_animationModelPreset.PreviewMoveEasing,
                m_animationModelPreset.TweenBezierModels[0]));
            // Waits out the first flight (PreviewStartSpeed seconds) plus the pause at the preview
            // point; for example, 0.6 + 0.4 means the second leg starts 1 s after the image
            // appears.
            m_previewAnimationSequence.AppendInterval(m_animationModelPreset.PreviewStartSpeed +
                                                      m_animationModelPreset.PreviewDelay);
            
            // Second leg: the icon scales toward the progress bar's x scale (applied uniformly),
            // and rotates and flies to it along bezier model 1, all over PreviewEndSpeed seconds.
            m_previewAnimationSequence.AppendCallback(() => StartScaleAnimation(m_progressBarPosition.localScale.x, 
                m_animationModelPreset.PreviewEndSpeed, m_animationModelPreset.PreviewScaleEasing));
            m_previewAnimationSequence.AppendCallback(() => StartRotateAnimation(m_progressBarPosition,
                m_animationModelPreset.PreviewEndSpeed, m_animationModelPreset.EndMoveEasing));
            m_previewAnimationSequence.AppendCallback(() => StartLocalPathMoveSequence(m_progressBarPosition,
                m_animationModelPreset.PreviewEndSpeed, m_animationModelPreset.EndMoveEasing,
                m_animationModelPreset.TweenBezierModels[1]));
            m_previewAnimationSequence.AppendInterval(m_animationModelPreset.PreviewEndSpeed);
            // Fires once the second leg's duration has elapsed.
            m_previewAnimationSequence.AppendCallback(() => onComplete?.Invoke());
        }

        private void TriggerCollectAnimation()
        {
            switch (m_rewardType)
            {
                case EventsRewardType.WildCard:
                    TriggerWildCollectAnimation();
                    break;
                case EventsRewardType.HourGlass:
                    TriggerHourglassCollectAnimation();
                    break;
                case EventsRewardType.LineHint:
                    TriggerLineHintCollectAnimation();
                    break;
                default:
                    // Types outside the three handled ones have no collect animation and throw
                    // here.
                    throw new ArgumentOutOfRangeException();
            }
           
        }

        private void TriggerWildCollectAnimation()
        {
            // Rotation, size and path tweens toward EndPositionPos start together after
            // CollectDelay, and the callback is timed inside the flight. For example, CollectSpeed
            // 0.8 and ActionTriggerDelay 0.5 fire the callback 0.5 s into the flight and destroy
            // the reward at 0.8 s, when the flight ends.
            m_wildCardCollectAnimationSequence = DOTween.Sequence();
            m_wildCardCollectAnimationSequence.AppendInterval(m_animationModelPreset.CollectDelay);
            m_wildCardCollectAnimationSequence.AppendCallback(() =>
                StartRotateAnimation(m_animationModelPreset.EndPositionPos, m_animationModelPreset.CollectSpeed,
                    m_animationModelPreset.CollectEasing));
            m_wildCardCollectAnimationSequence.AppendCallback(() =>
                StartSizeDeltaSequence(m_animationModelPreset.EndPositionPos, m_animationModelPreset.CollectSpeed,
                    m_animationModelPreset.CollectEasing));
            m_wildCardCollectAnimationSequence.AppendCallback(() =>
                StartLocalPathMoveSequence(m_animationModelPreset.EndPositionPos,
                    m_animationModelPreset.CollectSpeed,
                    m_animationModelPreset.CollectEasing, m_animationModelPreset.TweenBezierModels[2]));
            m_wildCardCollectAnimationSequence.AppendInterval(m_animationModelPreset.ActionTriggerDelay);
            m_wildCardCollectAnimationSequence.AppendCallback(() => m_onComplete?.Invoke());
            m_wildCardCollectAnimationSequence.AppendInterval(m_animationModelPreset.CollectSpeed -
                                                              m_animationModelPreset.ActionTriggerDelay);
            m_wildCardCollectAnimationSequence.AppendCallback(DestroyReward);
        }
        
        private void TriggerLineHintCollectAnimation()
        {
            // Fixed timings: a 1 s punch and pulse (scale up to 1, then down to 0.6), a 0.1 s
            // hidden snap to the local origin, a 0.5 s grow back to scale 1, then a 0.3 s rise of
            // 20 units with an 8 degree tilt. That is about 2 s in total before the callback and
            // destruction.
            m_lineHintAnimationSequence = DOTween.Sequence();
            m_lineHintAnimationSequence.AppendCallback(() => 
            {
                StartPunchRotateAnimation(1f, Ease.InOutElastic);
                StartScaleAnimation(1f, 0.5f, Ease.Linear, () =>
                {
                    // Chained through onFinish so the shrink starts only after the grow completes;
                    // together they fill the 1 s interval below.
                    StartScaleAnimation(0.6f, 0.5f, Ease.Linear);
                });
            });
            m_lineHintAnimationSequence.AppendInterval(1f);

            // The image stays hidden for the 0.1 s move to the local origin and the 0.1 s wait
            // after it.
            m_lineHintAnimationSequence.AppendCallback(() => m_rewardImage.enabled = false);
            m_lineHintAnimationSequence.Append(transform.DOLocalMove(Vector3.zero,0.1f));
            m_lineHintAnimationSequence.AppendInterval(0.1f);
            m_lineHintAnimationSequence.AppendCallback(() =>
            {
                m_rewardImage.enabled = true;
                StartScaleAnimation(1f, 0.5f, Ease.Linear);
            });

            m_lineHintAnimationSequence.AppendInterval(0.5f);
            
            m_lineHintAnimationSequence.AppendCallback(() =>
            {
                StartRotateAnimation(new Vector3(0f,0f,8f), 0.3f, Ease.Linear);
            });
            
            // Append makes the sequence wait for this 0.3 s move, which runs alongside the tilt
            // started just before it.
            m_lineHintAnimationSequence.Append(transform.DOLocalMoveY(20f, 0.3f));           
            m_lineHintAnimationSequence.AppendCallback(() => m_onComplete?.Invoke());


            m_lineHintAnimationSequence.AppendCallback(DestroyReward);
        }

        private void TriggerHourglassCollectAnimation()
        {
            // Begins with the same punch, hidden reset and regrow steps as the line hint
            // animation, then flies to EndPositionPos along bezier model 2.
            m_hourglassCollectAnimationSequence = DOTween.Sequence();
            m_hourglassCollectAnimationSequence.AppendCallback(() =>
            {
                StartPunchRotateAnimation(1f, Ease.InOutElastic);
                StartScaleAnimation(1f, 0.5f, Ease.Linear, () =>
                {
                    StartScaleAnimation(0.6f, 0.5f, Ease.Linear);
                });
            });
            m_hourglassCollectAnimationSequence.AppendInterval(1f);
            
            m_hourglassCollectAnimationSequence.AppendCallback(() => m_rewardImage.enabled = false);
            m_hourglassCollectAnimationSequence.Append(transform.DOLocalMove(Vector3.zero,0.1f));
            m_hourglassCollectAnimationSequence.AppendInterval(0.1f);
            m_hourglassCollectAnimationSequence.AppendCallback(() =>
            {
                m_rewardImage.enabled = true;
                StartScaleAnimation(1f, 0.5f, Ease.Linear);
            });
            
            m_hourglassCollectAnimationSequence.AppendInterval(0.5f);

            m_hourglassCollectAnimationSequence.AppendCallback(() =>
            {
                StartLocalPathMoveSequence(m_animationModelPreset.EndPositionPos, m_animationModelPreset.CollectSpeed,
                    m_animationModelPreset.CollectEasing, m_animationModelPreset.TweenBezierModels[2]);
                // Shrinks to 0.6 during the first quarter of the flight; for example, CollectSpeed
                // 1.2 gives 0.3 s of scaling within a 1.2 s path.
                StartScaleAnimation(0.6f, m_animationModelPreset.CollectSpeed/4, m_animationModelPreset.CollectEasing);
            });
            
            // Waits for the full CollectSpeed flight before the final steps.
            m_hourglassCollectAnimationSequence.AppendInterval(m_animationModelPreset.CollectSpeed);
            
            m_hourglassCollectAnimationSequence.AppendCallback(() =>
                StartScaleAnimation(0f, m_animationModelPreset.CollectSpeed/4, m_animationModelPreset.CollectEasing));

            m_hourglassCollectAnimationSequence.AppendCallback(() => m_onComplete?.Invoke());

            m_hourglassCollectAnimationSequence.AppendCallback(DestroyReward);
        }

        private void SetRewardOnStartPosition()
        {
            var transform = base.transform;
            // Copies the spawn transform's local position and scale, not its world position, onto
            // this object.
            transform.localPosition = m_animationModelPreset.SpawnPositionPos.localPosition;
            transform.localScale = m_animationModelPreset.SpawnPositionPos.localScale;
        }

        /// <summary>
        /// Animates this RectTransform's size to match the target's sizeDelta; both objects need a
        /// RectTransform component.
        /// </summary>
        private void StartSizeDeltaSequence(Transform endPosition, float moveSpeed, Ease currentEase)
        {
            var bagRectTransform = gameObject.GetComponent<RectTransform>();
            var endPositionRect = endPosition.GetComponent<RectTransform>();
            m_sizeDeltaAnimationSequence = DOTween.Sequence();

            // Easing set on the wrapping sequence shapes the whole tween inside it.
            m_sizeDeltaAnimationSequence.SetEase(currentEase);
            m_sizeDeltaAnimationSequence.Append(bagRectTransform
                .DOSizeDelta(endPositionRect.sizeDelta, moveSpeed));
        }

        private void StartLocalPathMoveSequence(Transform endPosition, float moveSpeed, Ease currentEase,
            TweenBezierModel bezierModel)
        {
            var resultPath = InitializeFlyPath(endPosition, bezierModel);
            m_localPathAnimationSequence = DOTween.Sequence();

            m_localPathAnimationSequence.SetEase(currentEase);
            // PathMode.Ignore applies no path-specific orientation, leaving rotation to the
            // separate rotate tweens.
            m_localPathAnimationSequence.Append(transform
                .DOPath(resultPath, moveSpeed, PathType.CubicBezier, PathMode.Ignore));
        }

        /// <summary>
        /// onFinish is appended after the scale tween, so it runs once the scale completes; the
        /// collect animations use it to chain a grow into a shrink.
        /// </summary>
        private void StartScaleAnimation(float endValue, float animationSpeed, Ease ease, Action onFinish = null)
        {
            m_scaleAnimationSequence = DOTween.Sequence();

            m_scaleAnimationSequence.SetEase(ease);
            m_scaleAnimationSequence.Append(transform
                .DOScale(endValue, animationSpeed));
            m_scaleAnimationSequence.AppendCallback(() => onFinish?.Invoke());
        }

        private void StartRotateAnimation(Transform endRotation, float speed, Ease ease)
        {
            m_rotateAnimationSequence = DOTween.Sequence();

            m_rotateAnimationSequence.SetEase(ease);
            // Only the target's local rotation is read, converted to Euler angles at the moment
            // the tween is created.
            m_rotateAnimationSequence.Append(transform
                .DORotate(endRotation.localRotation.eulerAngles, speed));
        }

        private void StartRotateAnimation(Vector3 endRotation, float speed, Ease ease)
        {
            m_rotateAnimationSequence = DOTween.Sequence();
            m_rotateAnimationSequence.SetEase(ease);
            m_rotateAnimationSequence.Append(transform
                .DORotate(endRotation, speed));
        }

        private void StartPunchRotateAnimation(float duration, Ease ease)
        {
            m_punchRotateAnimationSequence = DOTween.Sequence();

            m_punchRotateAnimationSequence.SetEase(ease);
            m_punchRotateAnimationSequence.Append(transform
                .DOPunchRotation(new Vector3(0f, 0f, 15f), duration, 7));
        }

        private Vector3[] InitializeFlyPath(Transform endPosition, TweenBezierModel bezierModel)
        {
            // Builds one cubic Bezier segment in world space from the current position to the
            // target. DOTween's CubicBezier path expects the waypoint first, followed by its two
            // control points, so the end point goes at index 0.
            var startPoint = transform.position;
            var endPoint = endPosition.position;

            var resultPath = new Vector3[3];


            // Control points sit at fractions along the straight line and are then offset in x and
            // y; for example, start (0,0), end (100,0), FirstPointLerpPos 0.25 and FirstYOffset 50
            // give (25,50).
            var firstPoint = Vector3.Lerp(startPoint, endPoint, bezierModel.FirstPointLerpPos);
            var secondPoint = Vector3.Lerp(startPoint, endPoint, bezierModel.SecondPointLerpPos);

            firstPoint.x += bezierModel.FirstXOffset;
            firstPoint.y += bezierModel.FirstYOffset;
            secondPoint.x += bezierModel.SecondXOffset;
            secondPoint.y += bezierModel.SecondYOffset;

            resultPath.SetValue(endPoint, 0);
            resultPath.SetValue(firstPoint, 1);
            resultPath.SetValue(secondPoint, 2);

            return resultPath;
        }
    }
}
