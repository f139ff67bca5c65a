/*
 * Animates one collected event reward from a spawn point to a target. Initialize stores the reward
 * type, a FlowerAnimationPreset and a completion callback, then picks the icon and places the
 * object at the spawn transform's local position and scale. TriggerRewardAnimation builds a
 * DOTween timeline for the type: it enables the image, waits, launches separate path, scale and
 * rotation tweens, invokes the callback and destroys the object. Every sequence is kept in a field
 * so DestroyReward can kill them all before destroying the GameObject.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.DoTweenHelper.Models;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect
{
    public class AnimatedFlowerReward : MonoBehaviour
    {
        [SerializeField]
        private Image m_rewardImage;

        private FlowerAnimationPreset m_animationModelPreset;
        private EventsRewardType m_rewardType;
        private Action m_onComplete;

        private Sequence m_regularCollectSequence;
        private Sequence m_hourglassCollectSequence;
        private Sequence m_moveSequence;
        private Sequence m_scaleSequence;
        private Sequence m_rotationSequence;

        public void Initialize(EventsRewardType rewardType, FlowerAnimationPreset animationModelPreset, Action onComplete)
        {
            m_animationModelPreset = animationModelPreset;
            m_rewardType = rewardType;
            m_onComplete = onComplete;

            SetRewardView();
            SetRewardOnStartPosition();
        }

        public void DestroyReward()
        {
            DisposeDoTween();
            Destroy(gameObject);
        }

        private void SetRewardView()
        { 
            Sprite rewardSprite = null;
            // Only WildCard and HourGlass map to atlas icons; any other type leaves the image
            // sprite null.
            switch (m_rewardType)
            {
                case EventsRewardType.WildCard:
                    rewardSprite = Singleton<ApplicationContainer>
                        .Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>
                            .Instance.GlobalConst.ICON_SINGLE_WILDCARD_NAME);
                    break;
                case EventsRewardType.HourGlass:
                    rewardSprite = Singleton<ApplicationContainer>
                        .Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>
                            .Instance.GlobalConst.ICON_HOURGLASS_NAME);
                    break;
            }

            m_rewardImage.sprite = rewardSprite;
        }

        public void TriggerRewardAnimation()
        {
            // Other reward types start no timeline, so their completion callback is never invoked.
            if (m_rewardType == EventsRewardType.WildCard)
            {
                TriggerRegularCollectAnimation();
            }
            else if (m_rewardType == EventsRewardType.HourGlass)
            {
                TriggerHourglassCollectAnimation();
            }
        }

        private void TriggerRegularCollectAnimation()
        {
            // Only this variant starts from the spawn transform's rotation and rotates toward the
            // end transform.
            transform.rotation = m_animationModelPreset.SpawnPositionPos.rotation;           
            var fadeTimeline = DOTween.Sequence();

            // The callbacks only start independent tweens, so the timeline's own intervals set the
            // timing. With CollectDelay 0.2, CollectSpeed 1 and ActionTriggerDelay 0.6, the
            // callback runs at 0.8 s, and the object is destroyed at 1.2 s, when the flight ends.
            m_regularCollectSequence = fadeTimeline
                .AppendCallback(() => m_rewardImage.enabled = true)
                .AppendInterval(m_animationModelPreset.CollectDelay)
                .AppendCallback(() =>
                    StartRotateAnimation(m_animationModelPreset.EndPositionPos, m_animationModelPreset.CollectSpeed,
                        m_animationModelPreset.CollectEasing))
                .AppendCallback(() =>
                    StartScaleAnimation(0.9f, m_animationModelPreset.CollectSpeed,
                        m_animationModelPreset.CollectEasing))
                .AppendCallback(() =>
                    StartLocalPathMoveSequence(m_animationModelPreset.EndPositionPos,
                        m_animationModelPreset.CollectSpeed, m_animationModelPreset.CollectEasing,
                        m_animationModelPreset.TweenBezierModel))
                .AppendInterval(m_animationModelPreset.ActionTriggerDelay)
                .AppendCallback(() => m_onComplete?.Invoke()).AppendInterval(m_animationModelPreset.CollectSpeed - m_animationModelPreset.ActionTriggerDelay)
                .AppendCallback(DestroyReward);
        }

        private void TriggerHourglassCollectAnimation()
        {
            var fadeTimeline = DOTween.Sequence();
            // Here the flight finishes before the icon shrinks to zero over a quarter of
            // CollectSpeed. With CollectDelay 0.2 and CollectSpeed 0.8, the flight ends at 1.0 s,
            // and the callback and destruction follow at 1.2 s.
            m_hourglassCollectSequence = fadeTimeline
                .AppendCallback(() => m_rewardImage.enabled = true)
                .AppendInterval(m_animationModelPreset.CollectDelay)
                .AppendCallback(() =>
                    StartLocalPathMoveSequence(m_animationModelPreset.EndPositionPos,
                        m_animationModelPreset.CollectSpeed, m_animationModelPreset.CollectEasing,
                        m_animationModelPreset.TweenBezierModel))
                .AppendInterval(m_animationModelPreset.CollectSpeed)
                .AppendCallback(() => StartScaleAnimation(0, m_animationModelPreset.CollectSpeed / 4, m_animationModelPreset.CollectEasing))
                .AppendInterval(m_animationModelPreset.CollectSpeed / 4)
                .AppendCallback(() => m_onComplete?.Invoke())
                .AppendCallback(DestroyReward);
        }

        /// <summary>
        /// The path tween lasts moveSpeed seconds, so the value is a duration, and the ease is set
        /// on the wrapping sequence.
        /// </summary>
        private void StartLocalPathMoveSequence(Transform endPosition, float moveSpeed, Ease currentEase, TweenBezierModel bezierModel)
        {
            var path = InitializeFlyPath(endPosition, bezierModel);
            m_moveSequence = DOTween.Sequence();
            m_moveSequence.SetEase(currentEase);
            m_moveSequence.Append(transform.DOPath(path, moveSpeed, PathType.CubicBezier, PathMode.Ignore));
        }

        private void StartScaleAnimation(float endValue, float animationSpeed, Ease ease)
        {
            m_scaleSequence = DOTween.Sequence();
            m_scaleSequence.SetEase(ease);
            m_scaleSequence.Append(transform.DOScale(endValue, animationSpeed));
        }

        private void StartRotateAnimation(Transform endRotation, float speed, Ease ease)
        {
            m_rotationSequence = DOTween.Sequence();
            m_rotationSequence.SetEase(ease);
            // The target is the end transform's local rotation as Euler angles, applied as a world
            // rotation; RotateMode.Fast takes the shortest way round.
            m_rotationSequence.Append(transform.DORotate(endRotation.localRotation.eulerAngles, speed, RotateMode.Fast));
        }

        private void SetRewardOnStartPosition()
        {
            // Only local position and scale are copied here; rotation is set later, and only by
            // the WildCard timeline.
            var localRewardTransformRef = transform;
            localRewardTransformRef.localPosition = m_animationModelPreset.SpawnPositionPos.localPosition;
            localRewardTransformRef.localScale = m_animationModelPreset.SpawnPositionPos.localScale;
        }

        private Vector3[] InitializeFlyPath(Transform endPosition, TweenBezierModel bezierModel)
        {
            Vector3 startPos = transform.position;
            Vector3 endPos = endPosition.position;

            // The array holds the end waypoint followed by its two control points, the grouping
            // the cubic Bézier path type reads; the current position is the start.
            Vector3[] arrayPath = new Vector3[3];

            // Control points sit at fractions of the straight line and are then offset in x and y.
            // From (0,0) to (10,0), FirstPointLerpPos 0.3 with FirstYOffset 2 gives (3,2).
            Vector3 firstBezierPoint = Vector3.Lerp(startPos, endPos, bezierModel.FirstPointLerpPos);
            Vector3 secondBezierPoint = Vector3.Lerp(startPos, endPos, bezierModel.SecondPointLerpPos);

            firstBezierPoint.x += bezierModel.FirstXOffset;
            firstBezierPoint.y += bezierModel.FirstYOffset;

            secondBezierPoint.x += bezierModel.SecondXOffset;
            secondBezierPoint.y += bezierModel.SecondYOffset;

            arrayPath.SetValue(endPos, 0);
            arrayPath.SetValue(firstBezierPoint, 1);
            arrayPath.SetValue(secondBezierPoint, 2);

            return arrayPath;
        }

        private void DisposeDoTween()
        {
            // The null-conditional kills cover sequences that were never created, such as the
            // rotation sequence in the hourglass flow.
            m_regularCollectSequence?.Kill();
            m_hourglassCollectSequence?.Kill();
            m_moveSequence?.Kill();
            m_scaleSequence?.Kill();
            m_rotationSequence?.Kill();
        }
    }
}
