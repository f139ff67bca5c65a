/*
 * Maps string keys to whole lists of sprites, built from Inspector entries in the same way as the
 * single-sprite container. Initialize copies the serialized pairs into a dictionary once, key
 * lookup falls back to the "default" entry, and the integer indexer reads the serialized list in
 * Inspector order. The lists are stored by reference, so a caller that edits a returned list
 * changes what later lookups return. RentimeLoadedSpriteListNode keeps only sprite names and
 * resolves them against sprite atlases at runtime through LoadSprites.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class SpriteListContainer : MonoBehaviour, IContainer<List<Sprite>>
    {
        [SerializeField]
        private List<SpriteListNode> m_list;

        private bool m_isInitialized;
        private global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::UnityEngine.Sprite>> m_container;

        public bool IsInitialized
        {
            get { return this.m_isInitialized; }
        }

        public global::System.Collections.Generic.ICollection<string> Keys
        {
            get { return (global::System.Collections.Generic.ICollection<global::System.String>)this.m_container.Keys; }
        }
        public global::System.Collections.Generic.ICollection<global::System.Collections.Generic.List<global::UnityEngine.Sprite>> Values
        {
            get { return (global::System.Collections.Generic.ICollection<global::System.Collections.Generic.List<global::UnityEngine.Sprite>>)this.m_container.Values; }
        }
        public int Count
        {
            get { return this.m_container.Count; }
        }
        public bool IsReadOnly
        {
            get { return true; }
        }
        public List<Sprite> this[string key]
        {
            get
            {
                if (m_container.ContainsKey(key)) return this.m_container[key];
                if (m_container.ContainsKey("default")) return this.m_container["default"];
                throw new KeyNotFoundException();
            }
        }

        public List<Sprite> this[int index]
        {
            get { return m_list[index].Value; }
        }

        /// <summary>
        /// Runs once. A duplicate key makes Dictionary.Add throw before the initialized flag is
        /// set, so a later call starts over with a new dictionary.
        /// </summary>
        public void Initialize()
        {
            if (!m_isInitialized)
            {
                m_container = new Dictionary<string, List<Sprite>>();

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

        public bool ContainsValue(List<Sprite> value)
        {
            return m_container.ContainsValue(value);
        }

        public bool Contains(KeyValuePair<string, List<Sprite>> item)
        {
            return m_container.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, List<Sprite>>[] array, int arrayIndex)
        {
            ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Collections.Generic.List<global::UnityEngine.Sprite>>>)this.m_container).CopyTo(array, arrayIndex);
        }

        public Dictionary<string, List<Sprite>> GetDictionary()
        {
            return m_container;
        }
    }

    [global::System.Serializable]
    public class SpriteListNode
    {
        [SerializeField]
        private string m_key;

        [SerializeField]
        private List<Sprite> m_value;

        public string Key
        {
            get { return this.m_key; }
        }

        public List<Sprite> Value
        {
            get { return this.m_value; }
        }
    }

    /// <summary>
    /// Only the key and the sprite names are serialized, not the sprite list, so Value is null
    /// until LoadSprites has run.
    /// </summary>
    [global::System.Serializable]
    public class RentimeLoadedSpriteListNode
    {
        [SerializeField]
        private string m_key;
        private List<Sprite> m_value;
        [SerializeField]
        private List<string> m_valueName;

        public string Key
        {
            get { return this.m_key; }
        }

        public List<Sprite> Value
        {
            get { return this.m_value; }
        }


        /// <summary>
        /// Rebuilds Value from scratch on every call. For each name the atlases are tried in list
        /// order, and the first one that yields a sprite wins. Names found in no atlas are logged
        /// as errors and left out, so Value can be shorter than the name list. The Contains check
        /// keeps a sprite object that is already in the list from being added twice. Needs a
        /// non-null atlas list and a name list set either in the Inspector or through SetNames.
        /// </summary>
        public void LoadSprites(List<UnityEngine.U2D.SpriteAtlas> atlasList)
        {
            m_value = new List<Sprite>();
            Sprite sprite = null;
            foreach (var name in m_valueName)
            {
                foreach (var atlas in atlasList)
                {
                    sprite = atlas.GetSprite(name);
                    if (sprite != null)
                    {
                        break;
                    }
                }

                if (sprite != null)
                {
                    if (m_value.Contains(sprite))
                    {
                        Debug.LogError(sprite.name + " already exists");
                        continue;
                    }

                    m_value.Add(sprite);
                }
                else
                {
                    Debug.LogError(name + " not found");
                }
            }
        }

        /// <summary>
        /// Stores the given list itself rather than a copy; the next LoadSprites call reads from
        /// it.
        /// </summary>
        public void SetNames(List<string> names)
        {
            m_valueName = names;
        }
    }
}
