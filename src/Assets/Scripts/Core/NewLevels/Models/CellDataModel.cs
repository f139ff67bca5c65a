/*
 * Pairs a leaf item with its 2D position in a cell.
 */
using UnityEngine;
using Assets.Scripts.Core.NewLevels.Items;

namespace Assets.Scripts.Core.NewLevels.Models
{
    public class CellDataModel
    {
        public LevelItemLeaf Item { get; set; }
        public Vector2 Position { get; set; }
    }
}
