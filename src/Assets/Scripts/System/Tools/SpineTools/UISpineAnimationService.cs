/*
 * Starts Spine animations and changes skins on a SkeletonGraphic, either the one given to the
 * constructor or one passed per call.
 */
using Spine.Unity;

namespace Assets.Scripts.System.Tools.SpineTools
{
    public class UISpineAnimationService : IUISpineAnimationService
    {
        private SkeletonGraphic m_skeletonGraphic;

        /// <summary>
        /// With this constructor the stored graphic stays unset, so only the overload taking its
        /// own SkeletonGraphic can be used.
        /// </summary>
        public UISpineAnimationService()
        {
        }

        public UISpineAnimationService(SkeletonGraphic skeletonGraphic)
        {
            m_skeletonGraphic = skeletonGraphic;
        }

        public void SetAnimation(int trackIndex, AnimationReferenceAsset referenceAsset, bool loop)
        {
            m_skeletonGraphic.AnimationState.SetAnimation(trackIndex, referenceAsset, loop);
        }

        public void SetAnimation(SkeletonGraphic animator, int trackIndex, AnimationReferenceAsset referenceAsset, bool loop)
        {
            animator.AnimationState.SetAnimation(trackIndex, referenceAsset, loop);
        }

        /// <summary>
        /// Plays on track 1 rather than track 0, and loops unless told otherwise.
        /// </summary>
        public void SetAnimation(AnimationReferenceAsset referenceAsset, bool loop = true)
        {
            m_skeletonGraphic.AnimationState.SetAnimation(1, referenceAsset, loop);
        }
        
        public void SetAnimationSkin(string skinName)
        {
            m_skeletonGraphic.Skeleton.SetSkin(skinName);
        }

        /// <summary>
        /// Puts the slots back to the setup pose; the current skin is not changed by this call.
        /// </summary>
        public void ResetAnimationSkin()
        {
            m_skeletonGraphic.Skeleton.SetSlotsToSetupPose();
        }
    }
}
