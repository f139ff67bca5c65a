/*
 * Inspector entry pairing a place index with a RectTransform for that place. Both fields are set
 * only through serialization.
 */
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Data
{
    [global::System.Serializable]
    public class SnakeOfferMovePositionData
    {
        [SerializeField]
        private int m_positionIndex;
        [SerializeField]
        private RectTransform m_positionRect;

        public int PositionIndex => m_positionIndex;
        public RectTransform PositionRect => m_positionRect;
    }
}
