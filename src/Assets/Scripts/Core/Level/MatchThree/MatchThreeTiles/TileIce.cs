/*
 * An ice tile over a match-three cell. Initialize sets its priority from the global constants and
 * subscribes the base events, and Destroy unsubscribes them before the base destroy runs. A click
 * while erase mode is ready plays the hint sounds, switches erase mode off and raises the erase
 * event for its own cell.
 */
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileIce : MatchThreeTile
    {
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);

            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ICE_PRIORITY;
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
        /// UnInitEvents runs first, pairing with the InitEvents call in Initialize so that no
        /// handler outlives the tile.
        /// </summary>
        public override void Destroy()
        {
            UnInitEvents();
            base.Destroy();
        }
    }
}
