/*
 * A darkness tile drawn from eight edge sprites, four quarters and four angles, taken from one
 * list. Initialize fills them, sets the darkness priority and subscribes the base events. A click
 * while erase mode is ready plays the hint sounds, switches erase mode off and raises the erase
 * event for this tile's cell. Both DestroyQuarters and Destroy unsubscribe the events, and
 * DestroyQuarters also clears all eight sprites.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileDarkness : MatchThreeTile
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
        /// spriteList needs at least eight entries. The even indexes 0, 2, 4 and 6 feed quarters
        /// one to four, and the odd indexes 1, 3, 5 and 7 feed angles one to four. A shorter list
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

            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_DARKNESS_PRIORITY;
            InitEvents();
        }

        public override void OnClick()
        {
            base.OnClick();

            if (IsReadyForErase)
            {
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/use_hint");
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/hint_chips_kill");
                Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseDeactivate();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseCell(CurrentCell);
            }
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
        /// Blanks the edge visuals and drops the subscriptions but leaves the object alive.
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
        /// <summary>
        /// Unsubscribes before the base destroy, so a tile removed without DestroyQuarters still
        /// releases the events that Initialize subscribed.
        /// </summary>
        public override void Destroy()
        {
            UnInitEvents();
            base.Destroy();
        }
    }
}
