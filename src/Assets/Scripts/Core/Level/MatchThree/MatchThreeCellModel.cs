/*
 * Plain data holder for one board cell: its state in the match-three flow, the item standing on
 * it, and the tiles, bomb, rainbow, ice, ore, gnome, portal and balloon objects attached to it,
 * plus the generator settings a factory cell reads. Every member is a bare get/set over a private
 * field with no checks, so the code that writes these fields must keep them consistent with each
 * other.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles;
using Assets.Scripts.System.Application;
using UnityEngine;

/// <summary>
/// модель ячейки, описывает какие объекты в данной ячейке
/// </summary>
namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreeCellModel
    {
        /// <summary>
        /// Starts as Cell_None; the factory treats only Cell_Emty cells as free targets and
        /// switches a chosen target to Cell_In_Action before sending an item there.
        /// </summary>
        private TypeOfCell m_cellType = TypeOfCell.Cell_None;
        private MatchThreeItem m_itemOnCell;

        /// <summary>
        /// Created empty by the constructor; the setter accepts any list, including null, so
        /// readers cannot assume it is non-null after an outside assignment.
        /// </summary>
        private List<MatchThreeTile> m_tilesOnCell;
        private GameObject m_bombOnCell; //бомба в ячейке
        private GameObject m_rainbowOnCell;
        private MatchThreeTile m_anchorGetter;
        private bool m_isFactoryConnect;
        private MatchThreeTile m_iceOnCell;
        private MatchThreeTile m_oreOnCell;
        private TileGnomes m_gnomeOnCell;
        private MatchThreePortal m_portalOnCell; //портал

        /// <summary>
        /// Holds MatchThreeElementType values as ints; the factory reads the entry at
        /// GeneratorIncrement, so the increment must stay below the list count or the read throws.
        /// </summary>
        private List<int> _generatorPatern = new List<int>();
        private int _generatorIncrement;

        private bool _isBalloonGenerator;
        private GameObject _balloonOnCell;


        public MatchThreeItem ItemOnCell
        {
            get => m_itemOnCell;
            set => m_itemOnCell = value;
        }

        public TypeOfCell CellType
        {
            get => m_cellType;
            set => m_cellType = value;
        }

        public List<MatchThreeTile> TilesOnCell
        {
            get => m_tilesOnCell;
            set => m_tilesOnCell = value;
        }

        public GameObject BombOnCell
        {
            get => m_bombOnCell;
            set => m_bombOnCell = value;
        }

        public GameObject RainbowOnCell
        {
            get => m_rainbowOnCell;
            set => m_rainbowOnCell = value;
        }

        public MatchThreeTile AnchorGetter
        {
            get => m_anchorGetter;
            set => m_anchorGetter = value;
        }

        public bool IsFactoryConnect
        {
            get => m_isFactoryConnect;
            set => m_isFactoryConnect = value;
        }

        public MatchThreeTile IceOnCell
        {
            get => m_iceOnCell;
            set => m_iceOnCell = value;
        }

        public MatchThreeTile OreOnCell
        {
            get => m_oreOnCell;
            set => m_oreOnCell = value;
        }

        public TileGnomes GnomeOnCell
        {
            get => m_gnomeOnCell;
            set => m_gnomeOnCell = value;
        }

        public MatchThreePortal PortalOnCell
        {
            get => m_portalOnCell;
            set => m_portalOnCell = value;
        }

        public List<int> GeneratorPatern
        {
            get => _generatorPatern;
            set => _generatorPatern = value;
        }

        public int GeneratorIncrement
        {
            get => _generatorIncrement;
            set => _generatorIncrement = value;
        }

        public bool IsBalloonGenerator
        {
            get => _isBalloonGenerator;
            set => _isBalloonGenerator = value;
        }

        public GameObject BalloonOnCell
        {
            get => _balloonOnCell;
            set => _balloonOnCell = value;
        }

        /// <summary>
        /// Only the tile list needs allocation here; the generator list is already created by its
        /// field initializer, and every other reference starts null.
        /// </summary>
        public MatchThreeCellModel()
        {
            m_tilesOnCell = new List<MatchThreeTile>();
        }
    }
}
