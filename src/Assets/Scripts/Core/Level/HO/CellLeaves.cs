/*
 * Serializable grid cell record: the constructor fixes its position, and IsEmpty stays writable
 * and starts as true.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.Level.HO
{
    [Serializable]
    public class CellLeaves
    {
        public Vector2 PosCell => m_posCell;
        public bool IsEmpty { get { return m_isEmpty; } set { m_isEmpty = value; } }

        [SerializeField]
        private Vector2 m_posCell = Vector2.zero;
        [SerializeField]
        private bool m_isEmpty = true;

        public CellLeaves(Vector2 pos)
        {
            m_posCell = pos;
        }
    }
}
