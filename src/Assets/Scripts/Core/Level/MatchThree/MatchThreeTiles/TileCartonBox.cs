/*
 * A layered box tile that sits over a match-three cell and loses one layer on each destroy action,
 * going from three layers to two, then one, then none. Initialize takes its priority from the
 * global constants. A click while erase mode is ready plays the hint sounds, turns erase mode off
 * and asks the event holder to erase this tile's cell. When the last layer goes, any item hidden
 * under the box is shown again and the cell's type is reset.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileCartonBox : MatchThreeTile
    {
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);

            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_BOX_PRIORITY;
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
        /// Returns true only when the last layer is removed. For example, Box_3 becomes Box_2 and
        /// returns false, while Box_1 becomes empty and returns true. Any other type leaves the
        /// tile unchanged and returns false. tileImage is the sprite for the new state.
        /// </summary>
        public override bool TileDestroyAction(Sprite tileImage)
        {
            bool result = false;

            if (CurrentMatchThreeType == MatchThreeElementType.M3_Carton_Box_1)
            {
                // The cell counts as full only when a real item lies under the box. That item was
                // hidden, so it is reactivated here; with no item, the cell becomes empty.
                if (CurrentCell.CellModel.ItemOnCell.CurrentMatchThreeType != MatchThreeElementType.M3_Emty_Item)
                {
                    CurrentCell.CellModel.ItemOnCell.gameObject.SetActive(true);
                    CurrentCell.CellModel.CellType = TypeOfCell.Cell_Full;
                }
                else
                {
                    CurrentCell.CellModel.CellType = TypeOfCell.Cell_Emty;
                }
                CurrentMatchThreeType = MatchThreeElementType.M3_Emty_Item;
                SpriteRenderer.sprite = tileImage;
                result = true;
            }
            else if (CurrentMatchThreeType == MatchThreeElementType.M3_Carton_Box_2)
            {
                CurrentMatchThreeType = MatchThreeElementType.M3_Carton_Box_1;
                SpriteRenderer.sprite = tileImage;
            }
            else if (CurrentMatchThreeType == MatchThreeElementType.M3_Carton_Box_3)
            {
                CurrentMatchThreeType = MatchThreeElementType.M3_Carton_Box_2;
                SpriteRenderer.sprite = tileImage;
            }
            return result;
        }
    }
}
