/*
 * Maps string keys to lists of prefab GameObjects, taken from serialized nodes set in the Unity
 * inspector. Initialize must be called first: it copies the nodes into a dictionary exactly once,
 * and every key-based member reads that dictionary. The integer indexer reads the serialized list
 * by position instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    internal class PrefabListContainer : MonoBehaviour, IContainer<List<GameObject>>
    {
        /// <summary>
        /// Inspector-filled nodes; positions here are what the integer indexer uses.
        /// </summary>
        [SerializeField] private List<PrefabListNode> m_list;

        private bool m_isInitialized = false;
        /// <summary>
        /// Created only by Initialize; each value is the node's own list instance, not a copy.
        /// </summary>
        private Dictionary<string, List<GameObject>> m_container;

        public bool IsInitialized =>
            m_isInitialized;

        public ICollection<string> Keys =>
            m_container.Keys;

        public ICollection<List<GameObject>> Values =>
            m_container.Values;

        public int Count =>
            m_container.Count;

        public bool IsReadOnly =>
            true;

        public List<GameObject> this[string key] =>
            m_container[key];

        /// <summary>
        /// Works without Initialize; index must lie within m_list.
        /// </summary>
        public List<GameObject> this[int index] =>
            m_list[index].Value;

        public void Initialize()
        {
            // Guards against rebuilding, so the first successful call fixes the contents.
            if (!m_isInitialized)
            {
                m_container = new Dictionary<string, List<GameObject>>();

                for (int i = 0; i < m_list.Count; i++)
                {
                    // A repeated or null key makes Add throw before the flag is set, leaving the
                    // container uninitialized.
                    m_container.Add(m_list[i].Key, m_list[i].Value);
                }

                m_isInitialized = true;
            }
        }

        public bool ContainsKey(string key)
        {
            return m_container.ContainsKey(key);
        }

        public bool ContainsValue(List<GameObject> value)
        {
            return m_container.ContainsValue(value);
        }

        public bool Contains(KeyValuePair<string, List<GameObject>> item)
        {
            return m_container.Contains(item);
        }

        /// <summary>
        /// The explicit ICollection implementation on Dictionary is reached through this cast.
        /// </summary>
        public void CopyTo(KeyValuePair<string, List<GameObject>>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, List<GameObject>>>)m_container).CopyTo(array, arrayIndex);
        }
    }
}
