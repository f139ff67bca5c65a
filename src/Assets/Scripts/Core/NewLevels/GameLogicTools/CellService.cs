using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    /// <summary>
    /// The grid of cells that leaves lie in. The board between the level borders is split into
    /// columns and rows; each cell holds at most one leaf, and a cell with no leaf is empty.
    /// </summary>
    public class CellService
    {
        private readonly LevelBorderDataModel m_levelBorderDataModel;

        private List<CellDataModel> m_cells = new List<CellDataModel>();

        public CellService(LevelBorderDataModel levelBorderDataModel)
        {
            m_levelBorderDataModel = levelBorderDataModel;
        }

        /// <summary>
        /// Replaces the grid with width by height empty cells; positions are cell centres, row 0 at
        /// the bottom of the board.
        /// </summary>
        public void BuildGrid(int width, int height)
        {
            m_cells.Clear();

            float stepX = (m_levelBorderDataModel.MaxX - m_levelBorderDataModel.MinX) / width;
            float stepY = (m_levelBorderDataModel.MaxY - m_levelBorderDataModel.MinY) / height;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    CellDataModel cell = new CellDataModel();
                    cell.Position = new Vector2(m_levelBorderDataModel.MinX + stepX * (j + 0.5f),
                        m_levelBorderDataModel.MinY + stepY * (i + 0.5f));
                    m_cells.Add(cell);
                }
            }
        }

        /// <summary>
        /// A random empty cell; when every cell holds a leaf, a random cell of the grid.
        /// </summary>
        public CellDataModel GetEmptyCell()
        {
            List<CellDataModel> emptyCells = m_cells.FindAll(it => it.Item == null);
            if (emptyCells.Count == 0)
            {
                return m_cells[Random.Range(0, m_cells.Count)];
            }

            return emptyCells[Random.Range(0, emptyCells.Count)];
        }

        /// <summary>
        /// Frees the cell that holds the leaf.
        /// </summary>
        public void SetEmptyCell(LevelItemLeaf leaf)
        {
            CellDataModel cell = m_cells.Find(it => it.Item == leaf);
            if (cell != null)
            {
                cell.Item = null;
            }
        }

        /// <summary>
        /// Gives the leaf the empty cell nearest to where it lies now.
        /// </summary>
        public void SetCell(LevelItemLeaf leaf)
        {
            SetEmptyCell(leaf);

            CellDataModel cell = GetNearestEmptyCell(leaf.transform.localPosition);
            if (cell != null)
            {
                cell.Item = leaf;
            }
        }

        /// <summary>
        /// Moves each leaf that lies over one of the items to the empty cell farthest from all of
        /// them, so the hinted items are left uncovered.
        /// </summary>
        public void SetLongCell(List<LevelItem> items)
        {
            for (int i = 0; i < m_cells.Count; i++)
            {
                LevelItemLeaf leaf = m_cells[i].Item;
                if (leaf == null || !IsCovering(leaf, items))
                {
                    continue;
                }

                CellDataModel farCell = GetFarthestEmptyCell(items);
                if (farCell == null)
                {
                    return;
                }

                m_cells[i].Item = null;
                farCell.Item = leaf;
                leaf.SetPosition(new Vector3(farCell.Position.x, farCell.Position.y, leaf.transform.localPosition.z));
            }
        }

        private bool IsCovering(LevelItemLeaf leaf, List<LevelItem> items)
        {
            Vector2 leafPos = leaf.transform.localPosition;
            foreach (LevelItem item in items)
            {
                if (Vector2.Distance(leafPos, item.transform.localPosition) <= leaf.Whids)
                {
                    return true;
                }
            }

            return false;
        }

        private CellDataModel GetNearestEmptyCell(Vector2 position)
        {
            CellDataModel nearest = null;
            float minDistance = float.MaxValue;
            foreach (CellDataModel cell in m_cells)
            {
                if (cell.Item != null)
                {
                    continue;
                }

                float distance = Vector2.Distance(cell.Position, position);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearest = cell;
                }
            }

            return nearest;
        }

        private CellDataModel GetFarthestEmptyCell(List<LevelItem> items)
        {
            CellDataModel farthest = null;
            float maxDistance = float.MinValue;
            foreach (CellDataModel cell in m_cells)
            {
                if (cell.Item != null)
                {
                    continue;
                }

                // A cell counts as far as its nearest item.
                float distance = float.MaxValue;
                foreach (LevelItem item in items)
                {
                    distance = Mathf.Min(distance, Vector2.Distance(cell.Position, item.transform.localPosition));
                }

                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farthest = cell;
                }
            }

            return farthest;
        }
    }
}
