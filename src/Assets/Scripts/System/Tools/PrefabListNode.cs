/*
 * Serializable pair of a key and a prefab list, set in the inspector and read by
 * PrefabListContainer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    [Serializable]
    internal class PrefabListNode
    {
        [SerializeField] private string m_key;
        [SerializeField] private List<GameObject> m_value;

        public string Key =>
			m_key;

        public List<GameObject> Value =>
            m_value;
	}
}
