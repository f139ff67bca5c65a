/*
 * An ore tile with a main sprite and eight edge sprites, four quarters and four angles. Initialize
 * can keep the current main sprite or the current angles, sets the ore priority and subscribes the
 * base events. StartMoving rebuilds the edge sprites from a layout the event holder generates for
 * the tile's current type. DestroyQuarters clears all eight sprites and unsubscribes. A click
 * while erase mode is ready runs the same erase sequence as the other tiles.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileOre : MatchThreeTile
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
        /// When loadSprite is false, the current main sprite is kept. When needAngles is false, the
        /// angle renderers keep their existing sprites, but spriteList is still read at 0, 2, 4 and
        /// 6, so it needs at least seven entries; with angles it needs eight.
        /// </summary>
        public void Initialize(List<Sprite> spriteList, Sprite oreSprite, bool loadSprite = true, bool needAngles = true)
        {
            if (loadSprite)
                SpriteRenderer.sprite = oreSprite;
            m_quarter1.sprite = spriteList[0];
            m_quarter2.sprite = spriteList[2];
            m_quarter3.sprite = spriteList[4];
            m_quarter4.sprite = spriteList[6];
            if (needAngles)
            {
                m_angle1.sprite = spriteList[1];
                m_angle2.sprite = spriteList[3];
                m_angle3.sprite = spriteList[5];
                m_angle4.sprite = spriteList[7];
            }
            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ORE_PRIORITY;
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
        /// Clears all eight renderers, including angles that Initialize may have skipped.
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
        public void StartMoving()
        {
            // The list is built for the tile's current type, so the edges follow any type change.
            // It must hold at least eight sprites, with quarters at even indexes and angles at odd
            // ones, the same layout Initialize reads.
            List<Sprite> angle = Singleton<ApplicationContainer>.Instance.EventHolder.OnGenerateSquareTile("Ore", CurrentMatchThreeType);

            m_quarter1.sprite = angle[0];
            m_quarter2.sprite = angle[2];
            m_quarter3.sprite = angle[4];
            m_quarter4.sprite = angle[6];

            m_angle1.sprite = angle[1];
            m_angle2.sprite = angle[3];
            m_angle3.sprite = angle[5];
            m_angle4.sprite = angle[7];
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
