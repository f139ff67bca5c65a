/*
 * Loads prefabs from Resources by path, caching each loaded asset in a static dictionary so later
 * calls with the same path skip the load, and instantiates copies, optionally under a parent and
 * returning component T. The dictionary is static in a generic class, so each T has its own cache.
 * The destroy helpers remove an object at once or after a Timer delay, then run an optional
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools
{
    public class ObjectCreator<T> : MonoBehaviour where T : Object
    {
        /// <summary>
        /// Holds loaded assets, not instances. A path that fails to load is cached as null, and
        /// Instantiate then fails for that path on every call.
        /// </summary>
        private static Dictionary<string, GameObject> m_poolObject = new Dictionary<string, GameObject>();

        public static T Create(string pathObject, Transform parent)
        {
            // load object
            GameObject tmObj = null;
            if (m_poolObject.ContainsKey(pathObject))
            {
                tmObj = m_poolObject[pathObject];
            }
            else
            {
                tmObj = Resources.Load(pathObject) as GameObject;
                m_poolObject.Add(pathObject, tmObj);
            }

            // GetComponent returns null when the prefab root has no T component.
            return Instantiate(tmObj, parent).GetComponent<T>();
        }

        public static GameObject CreateGameObject(string pathObject, Transform parent)
        {
            // load object
            GameObject tmObj = null;
            if (m_poolObject.ContainsKey(pathObject))
            {
                tmObj = m_poolObject[pathObject];
            }
            else
            {
                tmObj = Resources.Load(pathObject) as GameObject;
                m_poolObject.Add(pathObject, tmObj);
            }

            return Instantiate(tmObj, parent);
        }

        public static GameObject CreateGameObject(string pathObject)
        {
            // load object
            GameObject tmObj = null;
            if (m_poolObject.ContainsKey(pathObject))
            {
                tmObj = m_poolObject[pathObject];
            }
            else
            {
                tmObj = Resources.Load(pathObject) as GameObject;
                m_poolObject.Add(pathObject, tmObj);
            }

            return Instantiate(tmObj);
        }

        public static T Create(string pathObject)
        {
            // load object
            GameObject tmObj = null;
            if (m_poolObject.ContainsKey(pathObject))
            {
                tmObj = m_poolObject[pathObject];
            }
            else
            {
                tmObj = Resources.Load(pathObject) as GameObject;
                m_poolObject.Add(pathObject, tmObj);
            }

            return Instantiate(tmObj).GetComponent<T>();
        }

        public static void DestroyObjects(T obj)
        {
            DestroyObject(obj);
        }

        public static void DestroyObjects(T obj, float time)
        {
            Timer timer = new Timer();
            // The object stays alive until the Timer invokes this callback.
            timer.Initialize(time, () =>
            {
                DestroyObject(obj);
            });
        }

        /// <summary>
        /// The callback runs only after the object is destroyed, and a null onFinish is skipped.
        /// </summary>
        public static void DestroyObjects(T obj, float time, global::System.Action onFinish)
        {
            Timer timer = new Timer();
            timer.Initialize(time, () =>
            {
                DestroyObject(obj);

                if (onFinish != null)
                {
                    onFinish();
                }
            });
        }
    }
}
