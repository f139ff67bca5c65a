/*
 * Contract for setting Spine animation references, with or without an explicit track index, and
 * for setting or resetting a named skin.
 */
namespace Assets.Scripts.System.Tools.SpineTools
{
    public interface IUISpineAnimationService
    {
        void SetAnimation(int trackIndex, Spine.Unity.AnimationReferenceAsset referenceAsset, bool loop);
        void SetAnimation(Spine.Unity.AnimationReferenceAsset referenceAsset, bool loop);
        void SetAnimationSkin(string skinName);
        void ResetAnimationSkin();
    }
}
