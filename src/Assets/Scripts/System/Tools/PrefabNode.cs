/*
 * Serializable key/prefab pair set in the inspector and loaded by PrefabContainer; nodes sort by
 * key.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    [Serializable]
    internal class PrefabNode : IComparable<PrefabNode>
    {
        [SerializeField] private string m_key;
        [SerializeField] private GameObject m_value;

        public string Key =>
            m_key;

        public GameObject Value =>
            m_value;

        public int CompareTo(PrefabNode other)
        {
            // Uses culture-sensitive string comparison; a null other or null Key throws.
            return Key.CompareTo(other.Key);
        }
    }
}
