/*
 * Shows a one-shot Spine bag animation whose skin depends on the reward type, then fades it out
 * and destroys itself. Initialize must be called to build the animation service and start the
 * timer. The clip asset is read here only for its duration, which sets when the fade begins.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Spine_Elements.Events.Bags_Event.AnimatedReward
{
    public class AnimatedBagElement : MonoBehaviour
    {
        /// <summary>
        /// Skin names in the bag skeleton, one per reward type; SetAnimationSkin receives these
        /// strings directly.
        /// </summary>
        private const string BAG_01_SKIN = "bag_1";
        private const string BAG_02_SKIN = "bag_2";
        private const string BAG_03_SKIN = "bag_3";
        private const string BAG_04_SKIN = "bag_4";
        private const string BAG_05_SKIN = "bag_5";

        [SerializeField] private SkeletonGraphic m_bagAnimation;

        [SerializeField] private AnimationReferenceAsset m_bagAnimationClip;
        [SerializeField] private float m_bagDelayBeforeFadeDuration = 1f;
        [SerializeField] private float m_bagFadeDuration = 0.5f;

        private UISpineAnimationService m_spineService;
        private Action m_onDestroy;

        public void Initialize(AnimatedBagRewardType rewardType, Action onDestroy = null)
        {
            m_spineService = new UISpineAnimationService(m_bagAnimation);
            m_onDestroy = onDestroy;
            SwitchRewardView(rewardType);
        }

        private void SwitchRewardView(AnimatedBagRewardType rewardType)
        {
            switch (rewardType)
            {
                case AnimatedBagRewardType.WildCardSingle:
                    m_spineService.SetAnimationSkin(BAG_01_SKIN);
                    break;
                case AnimatedBagRewardType.WildCardDouble:
                    m_spineService.SetAnimationSkin(BAG_02_SKIN);
                    break;
                case AnimatedBagRewardType.WildCardTriple:
                    m_spineService.SetAnimationSkin(BAG_03_SKIN);
                    break;
                case AnimatedBagRewardType.WildCardAndHourGlass:
                    m_spineService.SetAnimationSkin(BAG_04_SKIN);
                    break;
                case AnimatedBagRewardType.FullBag:
                    m_spineService.SetAnimationSkin(BAG_05_SKIN);
                    break;
                // None keeps whatever skin the skeleton already has, but the destroy timer still
                // starts.
                case AnimatedBagRewardType.None:
                    break;
            }

            StartDestroyDelay();
        }

        private void StartDestroyDelay()
        {
            // Timing with the default settings and a 2 s clip: the fade starts at 2 + 1 = 3 s and
            // ends at 3.5 s, after which the callback runs.
            var destroySequence = DOTween.Sequence();
            destroySequence.AppendInterval(m_bagAnimationClip.Animation.Duration);
            destroySequence.AppendInterval(m_bagDelayBeforeFadeDuration);
            destroySequence.Append(m_bagAnimation.DOFade(0f, m_bagFadeDuration));
            destroySequence.AppendCallback(() =>
            {
                // Hides the graphic and notifies the owner through onDestroy, then kills the
                // finished sequence captured by this closure before removing the whole GameObject.
                m_bagAnimation.gameObject.SetActive(false);
                m_onDestroy?.Invoke();
                destroySequence.Kill();
                Destroy(gameObject);
            });
        }
    }
}
