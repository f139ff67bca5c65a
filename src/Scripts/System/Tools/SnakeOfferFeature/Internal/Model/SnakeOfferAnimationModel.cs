/*
 * Serializable entry mapping one SnakeOfferAnimationType to the Spine clips for the arrow, plate
 * and chain. Any clip may be left empty, and the plate's trigger methods skip an empty clip
 * instead of playing it. Plates pick an entry by type with List.Find.
 */
using JetBrains.Annotations;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using Spine.Unity;
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Model
{
    [global::System.Serializable]
    public sealed class SnakeOfferAnimationModel
    {
        [SerializeField]
        private SnakeOfferAnimationType m_animationType;
        [SerializeField]
        private AnimationReferenceAsset m_arrowAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_plateAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_chainAnimation;

        public SnakeOfferAnimationType AnimationType => m_animationType;
        [CanBeNull]
        public AnimationReferenceAsset ArrowAnimation => m_arrowAnimation;
        [CanBeNull]
        public AnimationReferenceAsset PlateAnimation => m_plateAnimation;
        [CanBeNull]
        public AnimationReferenceAsset ChainAnimation => m_chainAnimation;
    }
}
