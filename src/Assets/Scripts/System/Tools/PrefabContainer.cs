/*
 * Maps string keys to prefab GameObjects, built from a serialized list of key/prefab nodes filled
 * in the Unity inspector. Initialize copies that list into a dictionary once, and it must run
 * before any key-based member is used, because the dictionary is only created there. The integer
 * indexer bypasses the dictionary and reads the serialized list in inspector order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    internal class PrefabContainer : MonoBehaviour, IContainer<GameObject>
    {
        /// <summary>
        /// Source entries for the dictionary; their order is also the order used by the integer
        /// indexer.
        /// </summary>
        [SerializeField] private List<PrefabNode> m_list;

        private bool m_isInitialized = false;
        /// <summary>
        /// Null until Initialize builds it from m_list.
        /// </summary>
        private Dictionary<string, GameObject> m_container;

        public bool IsInitialized =>
            m_isInitialized;

        public ICollection<string> Keys =>
            m_container.Keys;

        public ICollection<GameObject> Values =>
            m_container.Values;

        public int Count =>
            m_container.Count;

        public bool IsReadOnly =>
            true;

        public GameObject this[string key] =>
            m_container[key];

        /// <summary>
        /// Reads the list directly, so it works before Initialize; valid indices run from 0 to
        /// m_list.Count - 1.
        /// </summary>
        public GameObject this[int index] =>
            m_list[index].Value;

        public void Initialize()
        {
            // Later calls do nothing, so edits to m_list after the first call never reach the
            // dictionary.
            if (!m_isInitialized)
            {
                m_container = new Dictionary<string, GameObject>();

                for (int i = 0; i < m_list.Count; i++)
                {
                    // Add throws on a duplicate or null key; the flag then stays false, so a retry
                    // rebuilds from an empty dictionary.
                    m_container.Add(m_list[i].Key, m_list[i].Value);
                }

                m_isInitialized = true;
            }
        }

        public bool ContainsKey(string key)
        {
            return m_container.ContainsKey(key);
        }

        public bool ContainsValue(GameObject value)
        {
            return m_container.ContainsValue(value);
        }

        public bool Contains(KeyValuePair<string, GameObject> item)
        {
            return m_container.Contains(item);
        }

        /// <summary>
        /// Dictionary implements this CopyTo explicitly, so the cast is needed to reach it.
        /// </summary>
        public void CopyTo(KeyValuePair<string, GameObject>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, GameObject>>)m_container).CopyTo(array, arrayIndex);
        }
    }
}
