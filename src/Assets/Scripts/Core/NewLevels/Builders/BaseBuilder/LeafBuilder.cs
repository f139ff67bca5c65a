/*
 * Places draggable leaf items on a grid of cells and keeps them for later retrieval. BuildItemLeaf
 * has the cell service build a 6-by-3 grid, or 6-by-2 for a panel. It then takes an empty cell for
 * each leaf, stores the leaf in that cell and sets the leaf's position and scale. Leaves
 * accumulate across calls in one list, which GetItemLeaves returns.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using static Assets.Scripts.Core.NewLevels.Items.LevelItemLeaf;
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class LeafBuilder
    {
        private FactoryItemLeaf m_factoryItemLeaf;

        private List<LevelItemLeaf> m_itemLeaves;

        private CellService m_cellService;

        public LeafBuilder(FactoryItemLeaf factoryItemLeaf, CellService cellService)
        {
            m_factoryItemLeaf = factoryItemLeaf;
            m_cellService = cellService;
            m_itemLeaves = new List<LevelItemLeaf>();
        }
        
        public void BuildItemLeaf(int leafCount, Vector3 scale, float z, bool isPanel)
        {
            int _w = 6;
            int _h = 3;
            if (isPanel)
            {
                _h = 2;
            }

            m_cellService.BuildGrid(_w, _h);
            float _z = z - 0.1f;
            // Each leaf sits 0.1 lower in z than the one before, starting 0.1 below z; e.g. z = -1
            // gives -1.1, -1.2, -1.3.
            for (int i = 0; i < leafCount; i++)
            {
                LevelItemLeaf _leaf = m_factoryItemLeaf.Create();
                _leaf.IsDrugeble = true;
                CellDataModel _cell = m_cellService.GetEmptyCell();
                Vector3 _newPos = new Vector3(_cell.Position.x, _cell.Position.y, _z + i * -0.1f);
                // Storing the leaf in the cell's Item records which leaf occupies that cell.
                _cell.Item = _leaf;
                _leaf.SetPosition(_newPos);
                _leaf.SetScale(scale);
                m_itemLeaves.Add(_leaf);
            }
        }

        public List<LevelItemLeaf> GetItemLeaves()
        {
            return m_itemLeaves;
        }
    }
}
