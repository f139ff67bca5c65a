/*
 * A slime tile drawn from eight edge sprites, four quarters and four angles, taken from one list.
 * Initialize fills them, takes the same priority constant as the clouds tile and subscribes the
 * base events. DestroyQuarters clears all eight sprites and unsubscribes, so the two calls form a
 * pair. A click only writes a debug message.
 */
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileSlime : MatchThreeTile
    {
        [SerializeField]
        private SpriteRenderer m_quarter1;
        [SerializeField]
        private SpriteRenderer m_quarter2;
        [SerializeField]
        private SpriteRenderer m_quarter3;
        [SerializeField]
        private SpriteRenderer m_quarter4;
        [SerializeField]
        private SpriteRenderer m_angle1;
        [SerializeField]
        private SpriteRenderer m_angle2;
        [SerializeField]
        private SpriteRenderer m_angle3;
        [SerializeField]
        private SpriteRenderer m_angle4;

        /// <summary>
        /// spriteList needs at least eight entries. The even indexes 0, 2, 4 and 6 go to quarters
        /// one to four, and the odd indexes 1, 3, 5 and 7 go to angles one to four. A shorter list
        /// throws an out-of-range exception.
        /// </summary>
        public void Initialize(List<Sprite> spriteList)
        {
            m_quarter1.sprite = spriteList[0];
            m_quarter2.sprite = spriteList[2];
            m_quarter3.sprite = spriteList[4];
            m_quarter4.sprite = spriteList[6];

            m_angle1.sprite = spriteList[1];
            m_angle2.sprite = spriteList[3];
            m_angle3.sprite = spriteList[5];
            m_angle4.sprite = spriteList[7];

            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_CLOUDS_PRIORITY;
            InitEvents();
        }

        /// <summary>
        /// Does not call base.OnClick, so a click never starts the erase sequence.
        /// </summary>
        public override void OnClick()
        {
            Debug.Log("click!");
        }
        public override void OnMouseEnter()
        {
            base.OnMouseEnter();
        }
        public override void OnMouseExit()
        {
            base.OnMouseExit();
        }
        /// <summary>
        /// Only the sprites are cleared and the events dropped; the game object itself remains.
        /// </summary>
        public void DestroyQuarters()
        {
            m_quarter1.sprite = null;
            m_quarter2.sprite = null;
            m_quarter3.sprite = null;
            m_quarter4.sprite = null;

            m_angle1.sprite = null;
            m_angle2.sprite = null;
            m_angle3.sprite = null;
            m_angle4.sprite = null;

            UnInitEvents();
        }

        protected override void InitEvents()
        {
            base.InitEvents();
        }
        protected override void UnInitEvents()
        {
            base.UnInitEvents();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
