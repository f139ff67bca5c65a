/*
 * Generic list helpers: a subset test, a random pick and shuffles that sort items by a random key
 * from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class ExtensionListOperation
    {
        /// <summary>
        /// An empty second gives true, and duplicates need one match only: [1, 1] counts as a
        /// sublist of [1].
        /// </summary>
        public bool ContainsSublist<T>(List<T> first, List<T> second)
        {
            foreach (var item in second)
            {
                if (!first.Contains(item))
                {
                    return false;
                }
            }

            return true;
        }

        public List<T> RandomSelect<T>(IEnumerable<T> list, int count)
        {
            return ShuffleList(list).Take(count).ToList();
        }

        public List<T> ShuffleList<T>(IEnumerable<T> inputList)
        {
            return inputList.OrderBy(x => UnityEngine.Random.Range(0.0f, 1.0f)).ToList();
        }
        
        public List<T> ShuffleList<T>(IEnumerable<T> inputList, int seed)
        {
            UnityEngine.Random.InitState(seed);
            // ToList sorts before the global generator is reseeded from the current millisecond (0
            // to 999), and that reseed also changes the sequence for every later
            // UnityEngine.Random caller.
            List<T> result = inputList.OrderBy(x => UnityEngine.Random.Range(0.0f, 1.0f)).ToList();
            UnityEngine.Random.InitState(DateTime.Now.Millisecond);
            return result;
        }

    }
}
