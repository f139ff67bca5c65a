/*
 * Serializable inspector settings for two curve control points. Each point has a position given as
 * a fraction from 0 to 1 and integer X and Y offsets, all exposed as read-only properties.
 */
using UnityEngine;

namespace Assets.Scripts.System.Tools.DoTweenHelper.Models
{
    [global::System.Serializable]
    public class TweenBezierModel
    {
        /// <summary>
        /// Range limits only the inspector slider, not values set in code. The defaults place the
        /// two points at 20% and 80%.
        /// </summary>
        [SerializeField] [Range(0, 1)] private float m_firstPointLerpPos = 0.2f;

        [SerializeField] [Range(0, 1)] private float m_secondPointLerpPos = 0.8f;

        [SerializeField] private int m_firstXOffset;

        [SerializeField] private int m_firstYOffset;

        [SerializeField] private int m_secondXOffset;

        [SerializeField] private int m_secondYOffset;

        public float FirstPointLerpPos => m_firstPointLerpPos;

        public float SecondPointLerpPos => m_secondPointLerpPos;

        public int FirstXOffset => m_firstXOffset;

        public int FirstYOffset => m_firstYOffset;

        public int SecondXOffset => m_secondXOffset;

        public int SecondYOffset => m_secondYOffset;
    }
}
