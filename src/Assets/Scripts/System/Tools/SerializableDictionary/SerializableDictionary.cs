/*
 * Lets a Dictionary survive Unity serialization by copying it into two parallel serialized arrays
 * before saving and rebuilding it from them after loading. Unity cannot serialize an open generic
 * type, so each closed subclass below, marked Serializable, is the type fields actually use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.System.Application;


namespace Assets.Scripts.System.Tools.SerializableDictionary
{
    public abstract class SerializableDictionary<K, V> : ISerializationCallbackReceiver
    {
        [SerializeField]
        private K[] keys;

        [SerializeField]
        private V[] values;

        public Dictionary<K, V> dictionary;

        /// <summary>
        /// Use this rather than plain new, because otherwise the dictionary is only created by
        /// OnAfterDeserialize.
        /// </summary>
        public static T New<T>()
            where T : SerializableDictionary<K, V>, new()
        {
            T d = new T();
            d.dictionary = new Dictionary<K, V>();
            return d;
        }

        /// <summary>
        /// Pairs keys[i] with values[i]; a duplicate key keeps the later value because the indexer
        /// overwrites.
        /// </summary>
        public void OnAfterDeserialize()
        {
            var count = keys.Length;

            dictionary = new Dictionary<K, V>(count);
            for (int i = 0; i < count; ++i)
                dictionary[keys[i]] = values[i];

            // The arrays are dropped once the dictionary is built, and OnBeforeSerialize recreates
            // them.
            keys = null;
            values = null;
        }

        public void OnBeforeSerialize()
        {
            int n = dictionary.Count;

            // Arrays are sized to the current count and filled in the dictionary's enumeration
            // order.
            keys = new K[n];
            values = new V[n];

            int i = 0;
            foreach (KeyValuePair<K, V> kvp in dictionary)
            {
                this.keys[i] = kvp.Key;
                this.values[i] = kvp.Value;

                i++;
            }
        }
    }


    [Serializable]
    public class StringIntDictionary : SerializableDictionary<string, int>
    {
        // to make inspector interface for our new dictionary type
    }

    [Serializable]
    public class GameObjectFloatDictionary : SerializableDictionary<GameObject, float>
    {

    }
    
    [Serializable]
    public class SpriteBoxTypeDictionary : SerializableDictionary<Sprite, BoxType>
    {
        
    }
}
