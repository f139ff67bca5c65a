// Stand-in helper for the Unity engine (prefabs are not in the repository): fills a component as a blank placeholder prefab would give it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Adds a component whose serialized references to a GameObject or a component are blank children named after the
    /// fields, carrying that component (filled the same way), but for a component that it requires on its own object, which
    /// is that one; references to assets are blank placeholder assets;
    /// arrays and lists are empty, values keep their defaults.
    /// The fields are set before any Awake runs in the tree, as Unity deserializes first.
    /// </summary>
    public static class Placeholders
    {
        const int MaxDepth = 4;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Component AddFilledComponent(GameObject go, Type type)
        {
            Lifecycle.Suspend();
            Component c = null;
            try
            {
                c = go.AddComponent(type, false);
                if (c != null) Fill(c, new List<Type> { type }, 0);
            }
            finally
            {
                Lifecycle.Resume(go);
            }
            EngineLoop.OnComponentsCreated(go);
            return c;
        }

        /// <summary>A scene's asset of that type, which is not in the repository: the data that a job needs of it ships as
        /// src/Assets/Resources/Assets/(type name).json; else a blank placeholder. Its serialized plain objects, strings,
        /// arrays and lists are there, empty where the data holds none, as Unity deserializes them.</summary>
        public static ScriptableObject CreateAsset(Type type)
        {
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            string data = Resources.FindFile("Assets/" + type.Name);
            if (data != null) JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(data), asset);
            FillPlain(asset, null, new List<Type> { type }, 0);
            return asset;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static void Fill(object target, List<Type> chain, int depth)
        {
            GameObject owner = (target as Component)?.gameObject;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f)) continue;
                    object value = f.GetValue(target);
                    // a component that the class requires on its object ([RequireComponent]) is the one there, as its prefab holds it
                    object filled = value == null && Requires(target.GetType(), f.FieldType) ? owner.GetComponent(f.FieldType)
                        : FillValue(f.FieldType, f.Name, value, owner, chain, depth);
                    if (!ReferenceEquals(filled, value)) f.SetValue(target, filled);
                }
        }

        static bool Requires(Type type, Type component)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 == component || req.m_Type1 == component || req.m_Type2 == component) return true;
            return false;
        }

        static object FillValue(Type type, string name, object value, GameObject owner, List<Type> chain, int depth)
        {
            if (type == typeof(string)) return value ?? "";
            if (type.IsArray) return value ?? Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return value ?? Activator.CreateInstance(type);
            if (owner == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return value;   // an asset holds no scene objects
            if (type == typeof(GameObject)) return value ?? Child(owner, name).gameObject;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (value != null || type.IsAbstract || depth >= MaxDepth || chain.Contains(type)) return value;
                Transform child = Child(owner, name);
                if (type.IsInstanceOfType(child)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.gameObject.AddComponent(type, false);
                Component c = child.gameObject.AddComponent(type, false);
                if (c == null) return null;
                chain.Add(type);
                Fill(c, chain, depth + 1);
                chain.RemoveAt(chain.Count - 1);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))   // an asset (such as an animation reference): a blank placeholder
            {
                if (value != null || type.IsAbstract) return value;
                ScriptableObject asset = depth < MaxDepth ? CreateAsset(type) : ScriptableObject.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {   // art (a sprite, a material, an atlas, a clip...): a blank placeholder
                if (value != null || type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return value;
                var art = (Object)Activator.CreateInstance(type, true);
                art.name = name;
                return art;
            }
            if (type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.Namespace?.StartsWith("System") != true && depth < MaxDepth)
            {
                if (value == null && type.GetConstructor(Type.EmptyTypes) == null) return null;
                object plain = value ?? Activator.CreateInstance(type);
                FillPlain(plain, owner, chain, depth + 1);
                return plain;
            }
            return value;
        }

        // a [Serializable] plain object inside a component: its references fill under the same owner
        static void FillPlain(object target, GameObject owner, List<Type> chain, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f)) continue;
                    object value = f.GetValue(target);
                    object filled = FillValue(f.FieldType, f.Name, value, owner, chain, depth);
                    if (!ReferenceEquals(filled, value)) f.SetValue(target, filled);
                }
        }

        static Transform Child(GameObject owner, string name)
        {
            var child = new GameObject(name, owner.m_SceneHandle, owner.m_Transform is RectTransform) { m_Placeholder = true };
            child.m_Transform.SetParentRaw(owner.m_Transform);
            return child.m_Transform;
        }
    }
}
