/*
 * Portal tile that links its cell to the cell in AnotherSide and takes the grass priority constant
 * on Initialize. TeleportAction moves the piece from an entry portal cell onto an empty far cell
 * and reports whether it did.
 */
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreePortal : MatchThreeTile
    {
        private MatchThreeCell m_anotherSide;
        private bool _nowTeleporting = false;

        public MatchThreeCell AnotherSide
        {
            get { return m_anotherSide; }
            set { m_anotherSide = value; }
        }

        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);
            Priority = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_GRASS_PRIORITY;
        }
        
        /// <summary>
        /// Returns false unless this is an entry portal holding a piece and the far cell is
        /// Cell_Emty. Only the position changes (x and y of the far cell, z -4); CurrentCell and
        /// ItemOnCell stay as they are.
        /// </summary>
        public bool TeleportAction()
        {
            bool eraseDone = false;
            if (CurrentCell.CellModel.PortalOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Portal_IN &&
                CurrentCell.CellModel.ItemOnCell != null)
            {
                if (m_anotherSide.CellModel.CellType == TypeOfCell.Cell_Emty)
                {
                    eraseDone = true;
                    CurrentCell.CellModel.ItemOnCell.transform.localPosition = new Vector3(
                        m_anotherSide.transform.localPosition.x, m_anotherSide.transform.localPosition.y, -4);
                }
            }

            return eraseDone;
        }
    }
}
