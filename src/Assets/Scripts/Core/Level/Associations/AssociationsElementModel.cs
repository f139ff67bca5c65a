/*
 * Serializable data record for one associations element: a key, an optional sprite, the keys of
 * the components it combines from, and a generation number. A key-only element has generation 1
 * and no components, while the combining constructor stores two component keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Associations
{
    [global::System.Serializable]
    public class AssociationsElementModel
    {
        [SerializeField] private string m_key;
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private List<string> m_components = new List<string>();
        /// <summary>
        /// Base elements stay at 1. Only the combining constructor sets another value, and it takes
        /// that value as given, with no range check.
        /// </summary>
        [SerializeField] private int m_generation = 1;

        public AssociationsElementModel(string key, Sprite sprite = null)
        {
            m_key = key;
            m_sprite = sprite;
            m_generation = 1;
        }

        public AssociationsElementModel(string key, string component1, string component2, int generation, Sprite sprite = null)
        {
            m_key = key;
            m_sprite = sprite;
            m_components = new List<string>();
            m_components.Add(component1);
            m_components.Add(component2);
            m_generation = generation;
        }

        public string Key
        {
            get
            {
                return m_key;
            }
        }

        public Sprite Sprite
        {
            get
            {
                return m_sprite;
            }
        }

        /// <summary>
        /// Returns the live list, so a caller that modifies it changes this model's components.
        /// </summary>
        public List<string> Components
        {
            get
            {
                return m_components;
            }
        }

        public int Generation
        {
            get
            {
                return m_generation;
            }
        }

        public void SetSprite(Sprite sprite)
        {
            m_sprite = sprite;
        }
    }
}
