/*
 * Inspector entry pairing a place index with the Spine arrow for that place. A plate shows the
 * entry whose PositionIndex matches its current place.
 */
using Spine.Unity;
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Data
{
    [global::System.Serializable]
    public sealed class SnakeArrowPositionData
    {
        [SerializeField]
        private int m_positionIndex;
        [SerializeField]
        private SkeletonGraphic m_arrowAnimator;

        public int PositionIndex => m_positionIndex;
        public SkeletonGraphic ArrowAnimator => m_arrowAnimator;
    }
}
