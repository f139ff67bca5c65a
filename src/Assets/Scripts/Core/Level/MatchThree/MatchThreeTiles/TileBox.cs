/*
 * Box tile that takes the box priority constant and, in erase mode, erases its own cell when
 * clicked; hovering uses the base highlight.
 */
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileBox : MatchThreeTile
    {
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);
            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_BOX_PRIORITY;
        }
        
        public override void OnClick()
        {
            base.OnClick();
            // Both hint sounds play, then erase mode is switched off before the cell erase is
            // requested.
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
    }
}
