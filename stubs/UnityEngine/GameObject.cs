// Stand-in for the Unity engine (UnityEngine.GameObject): a plain object tree with components and active state; draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal int m_SceneHandle;   // 0: an asset (a prefab), in no scene
        internal bool m_Placeholder;  // a blank placeholder prefab's object (or its copy): it carries whatever component is asked of it

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, SceneManager.HandleForNewObjects, false) { }

        public GameObject(string name, params Type[] components) : this(name, SceneManager.HandleForNewObjects, components.Any(t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, int sceneHandle, bool rect)
        {
            this.name = name;
            m_SceneHandle = sceneHandle;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is taken as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Scene scene => new Scene(m_SceneHandle);
        public bool activeSelf => m_ActiveSelf;

        internal bool IsInScene => m_SceneHandle != 0;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !IsInScene) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            // A destroyed object is silently left as it is here; in Unity, SetActive on a
            // destroyed GameObject throws MissingReferenceException.
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.HierarchyActiveChanged(this, was);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => AddComponent(type, true);

        internal Component AddComponent(Type type, bool activate)
        {
            // This gives null for a destroyed object, where Unity throws
            // MissingReferenceException.
            if (m_Destroyed) return null;
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"AddComponent of '{type.Name}' failed: not a concrete component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) return ReplaceTransformWithRect();
                return m_Transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t, activate);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (activate && c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return c;
        }

        Component ReplaceTransformWithRect()
        {
            var rt = new RectTransform();
            rt.CopyFrom(m_Transform);
            m_Components[m_Components.IndexOf(m_Transform)] = rt;
            m_Transform.m_Destroyed = true;
            m_Transform = rt;
            return rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return PlaceholderComponent(type);
        }

        // the prefab is not in the repository: a placeholder gives the component asked of it, filled as Placeholders fills it
        Component PlaceholderComponent(Type type) =>
            m_Placeholder && !m_Destroyed && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type)
                ? Placeholders.AddFilledComponent(this, type) : null;

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault() ?? (T)(object)PlaceholderComponent(typeof(T));
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) list.AddRange(t.m_GameObject.GetComponents<T>());
            return list.ToArray();
        }

        // this object and its descendants, depth first
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (m_Destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (GameObject g in child.m_GameObject.Descendants(includeInactive))
                    yield return g;
        }

        // calls the method on every MonoBehaviour of this object that has it
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Objects that are not active in the hierarchy still receive the message here; Unity
            // sends no messages to inactive objects.
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && Lifecycle.FindMethod(mb.GetType(), methodName) != null)
                {
                    received = true;
                    Lifecycle.Send(mb, methodName, new[] { value });
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in s_All.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.name == first && (!name.StartsWith("/") || go.m_Transform.m_Parent == null)) return go;
                    continue;
                }
                if (go.m_Transform.m_Parent != null || go.name != first) continue;
                Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- destruction and scenes ----

        internal void DestroyTree()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) Lifecycle.DeactivateTree(this);
            List<GameObject> all = Descendants(true).ToList();
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) mb.Destroyed();
            m_Transform.SetParentRaw(null);
            foreach (GameObject g in all)
            {
                s_All.Remove(g);
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
        }

        internal void MoveToScene(int handle)
        {
            foreach (GameObject g in Descendants(true)) g.m_SceneHandle = handle;
        }
    }
}
