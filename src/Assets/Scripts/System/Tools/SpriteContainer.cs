/*
 * Serves sprites by string key from a list of key/sprite pairs set in the Inspector. Initialize
 * copies that list into a dictionary once. Key lookups, Keys, Values, Count and the Contains
 * methods all read the dictionary, so they need Initialize to have run first. A missing key falls
 * back to the entry named "default" before throwing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class SpriteContainer : MonoBehaviour, IContainer<Sprite>
    {
        [SerializeField]
        private List<SpriteNode> m_list;

        private bool m_isInitialized;
        private global::System.Collections.Generic.Dictionary<string, global::UnityEngine.Sprite> m_container;

        public bool IsInitialized
        {
            get { return this.m_isInitialized; }
        }

        public global::System.Collections.Generic.ICollection<string> Keys
        {
            get { return (global::System.Collections.Generic.ICollection<global::System.String>)this.m_container.Keys; }
        }
        public global::System.Collections.Generic.ICollection<global::UnityEngine.Sprite> Values
        {
            get { return (global::System.Collections.Generic.ICollection<global::UnityEngine.Sprite>)this.m_container.Values; }
        }
        public int Count
        {
            get { return this.m_container.Count; }
        }
        public bool IsReadOnly
        {
            get { return true; }
        }
        public Sprite this[string key]
        {
            get
            {
                if (m_container.ContainsKey(key)) return this.m_container[key];
                // Fallback: with keys "a" and "default" stored, asking for "b" returns the
                // "default" sprite; with no "default" entry a KeyNotFoundException is thrown.
                if (m_container.ContainsKey("default")) return this.m_container["default"];
                throw new KeyNotFoundException();
            }
        }

        /// <summary>
        /// Reads the serialized list directly, so it works before Initialize and indexes in
        /// Inspector order, not dictionary order.
        /// </summary>
        public Sprite this[int index]
        {
            get { return m_list[index].Value; }
        }

        public void Initialize()
        {
            // The guard turns repeated calls into no-ops. A duplicate key in the list makes
            // Dictionary.Add throw, which leaves the flag false.
            if (!m_isInitialized)
            {
                m_container = new Dictionary<string, Sprite>();

                for (int i = 0; i < m_list.Count; ++i)
                {
                    m_container.Add(m_list[i].Key, m_list[i].Value);
                }

                m_isInitialized = true;
            }
        }

        public bool ContainsKey(string key)
        {
            return m_container.ContainsKey(key);
        }

        public bool ContainsValue(Sprite value)
        {
            return m_container.ContainsValue(value);
        }

        public bool Contains(KeyValuePair<string, Sprite> item)
        {
            return m_container.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, Sprite>[] array, int arrayIndex)
        {

            ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<global::System.String, global::UnityEngine.Sprite>>)this.m_container).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns the internal dictionary itself, so any change made through it affects every
        /// later lookup on this container.
        /// </summary>
        public Dictionary<string, Sprite> GetDictionary()
        {
            return m_container;
        }
    }

    /// <summary>
    /// Serializable key/sprite pair; private serialized fields with getter-only properties keep it
    /// editable in the Inspector but read-only from code.
    /// </summary>
    [global::System.Serializable]
    public class SpriteNode
    {
        [SerializeField]
        private string m_key;

        [SerializeField]
        private Sprite m_value;

        public string Key
        {
            get { return this.m_key; }
        }

        public Sprite Value
        {
            get { return this.m_value; }
        }
    }
}
