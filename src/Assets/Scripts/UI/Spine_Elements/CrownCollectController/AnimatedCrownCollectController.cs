/*
 * Plays a Spine crown-bar clip on a UI skeleton and reports when it is done. Awake wraps the
 * skeleton in a UISpineAnimationService, which RunAnimation relies on. Appear plays the show-bar
 * clip and Collect plays the fill-bar clip, each in its own coroutine that waits on the clip's
 * duration before calling back. Any other type calls back at once.
 */
using System;
using System.Collections;
using Assets.Scripts.System.Tools.SpineTools;
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.UI.Spine_Elements.CrownCollectController
{
    public class AnimatedCrownCollectController : MonoBehaviour
    {
        [SerializeField]
        private SkeletonGraphic m_animator;

        [Header("Animation Clips")]
        [SerializeField]
        private AnimationReferenceAsset m_showBarAnimationClip;
        [SerializeField]
        private AnimationReferenceAsset m_fillBarAnimationClip;

        private UISpineAnimationService m_uiSpineAnimationService;
        
        public void Awake()
        {
            m_uiSpineAnimationService = new UISpineAnimationService(m_animator);
        }

        public void RunAnimation(CrownCollectAnimationType animationType, Action onFinish)
        {
            if (animationType == CrownCollectAnimationType.Appear)
            {
                StartCoroutine(RunAppearAnimationCycle(onFinish));
            }
            else if (animationType == CrownCollectAnimationType.Collect)
            {
                StartCoroutine(RunCollectAnimationCycle(onFinish));
            }
            else
            {
                onFinish?.Invoke();
            }
        }

        private IEnumerator RunAppearAnimationCycle(Action onFinish)
        {
            m_uiSpineAnimationService.SetAnimation(m_showBarAnimationClip, false);
            // The callback fires 0.2 s before the clip ends, e.g. at 0.8 s for a 1.0 s clip.
            yield return new WaitForSeconds(m_showBarAnimationClip.Animation.Duration - 0.2f);
            onFinish?.Invoke();
        }
        
        private IEnumerator RunCollectAnimationCycle(Action onFinish)
        {
            m_uiSpineAnimationService.SetAnimation(m_fillBarAnimationClip, false);
            yield return new WaitForSeconds(m_fillBarAnimationClip.Animation.Duration);
            onFinish?.Invoke();
        }
    }
}
