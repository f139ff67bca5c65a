// Stand-in for the Unity engine (Object.Instantiate): copies a GameObject tree and its components' fields, pointing references inside the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            int scene = parent != null ? parent.gameObject.m_SceneHandle : SceneManagement.SceneManager.HandleForNewObjects;
            Lifecycle.Suspend();
            GameObject copy = null;
            try
            {
                copy = CopyTree(source, scene, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, StopType(c.GetType()), map);

                Transform t = copy.m_Transform, s = source.m_Transform;
                if (parent != null)
                {
                    t.SetParentRaw(parent);
                    if (worldSpace && position == null)
                    {
                        t.position = s.position;
                        t.rotation = s.rotation;
                    }
                }
                else
                {
                    t.localPosition = s.position;
                    t.localRotation = s.rotation;
                }
                if (position != null) t.position = position.Value;
                if (rotation != null) t.rotation = rotation.Value;
            }
            finally
            {
                Lifecycle.Resume(copy);
            }
            EngineLoop.OnComponentsCreated(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = original.CloneShallow();
            copy.name = original.name + "(Clone)";
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, typeof(Object), map);
            if (copy is ScriptableObject so) ScriptableObject.s_All.Add(so);
            return copy;
        }

        static GameObject CopyTree(GameObject source, int scene, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, scene, source.m_Transform is RectTransform)
            {
                m_ActiveSelf = source.m_ActiveSelf,
                m_Placeholder = source.m_Placeholder,
                tag = source.tag,
                layer = source.layer,
            };
            map[source] = copy;
            map[source.m_Transform] = copy.m_Transform;
            copy.m_Transform.CopyValues(source.m_Transform);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject cg = CopyTree(child.m_GameObject, scene, map);
                cg.m_Transform.SetParentRaw(copy.m_Transform);
            }
            return copy;
        }

        // the first base type whose fields belong to the engine stand-in itself and are not copied
        static Type StopType(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) ? typeof(MonoBehaviour)
            : typeof(Behaviour).IsAssignableFrom(t) ? typeof(Behaviour) : typeof(Component);

        static FieldInfo[] FieldsOf(Type type, Type stop)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static void CopyFields(object source, object target, Type stop, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType(), stop))
            {
                // Copies every instance field that is not [NonSerialized] and not a delegate,
                // private ones without SerializeField and readonly ones included; Unity's
                // Instantiate copies only serialized fields and leaves the rest at the new
                // object's defaults.
                if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(target, Remap(f.GetValue(source), map));
            }
        }

        // references inside the copied tree point at the copies; arrays, lists and [Serializable] plain objects are copied the same way
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            // Shared references and cycles within one clone stay shared through map, and null
            // stays null; Unity's serializer copies such objects once per field and fills a null
            // field with a new instance.
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true)
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, typeof(object), map);
                return copy;
            }
            // Anything else, such as a dictionary, another System object or a class without
            // [Serializable], is shared with the original; Unity does not serialize these, and the
            // copy keeps its own default.
            return value;
        }
    }
}
