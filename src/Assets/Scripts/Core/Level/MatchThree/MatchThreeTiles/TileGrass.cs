/*
 * A grass tile over a match-three cell, with its priority taken from the global constants. A click
 * while erase mode is ready plays the two hint sounds, switches erase mode off and raises the
 * erase event for its own cell. Initialize does not call InitEvents itself. Destroy, the event
 * hooks and OnDestroy all only defer to the base tile.
 */
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileGrass : MatchThreeTile
    {
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);

            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_GRASS_PRIORITY;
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
        public override void Destroy()
        {
            base.Destroy();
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
