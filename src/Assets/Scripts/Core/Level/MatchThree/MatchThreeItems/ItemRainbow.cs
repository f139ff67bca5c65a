/*
 * A match-three item that holds a sprite renderer for a circular idle animation, set in the
 * inspector or through CircleIdleAnim. It adds no behaviour of its own.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeItems
{
    public class ItemRainbow : MatchThreeItem
    {
        [SerializeField]
        private SpriteRenderer m_circleIdleAnim;

        public SpriteRenderer CircleIdleAnim
        {
            get
            {
                return m_circleIdleAnim;
            }
            set
            {
                m_circleIdleAnim = value;
            }
        }
    }
}
