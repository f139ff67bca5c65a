// Stand-in for the Unity engine (the script lifecycle): Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy in Unity's order, messages found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(MonoBehaviour mb) => s_Behaviours.Add(mb);
        internal static void Unregister(MonoBehaviour mb) => s_Behaviours.Remove(mb);

        // a method of any visibility, on the type or a base type; one without parameters first, else one with a single parameter
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo withOne = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) { found = m; break; }
                    if (n == 1 && withOne == null) withOne = m;
                }
            found ??= withOne;
            s_Methods[(type, name)] = found;
            return found;
        }

        // sends a message; an exception is logged as Unity does and the run goes on
        internal static object Send(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            int n = m.GetParameters().Length;
            if (n != args.Length)
            {
                if (n == 1 && args.Length == 0) args = new object[] { null };
                else if (n == 0) args = Array.Empty<object>();
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }

        // ---- activation ----

        // While suspended (a scene, a copy or a filled placeholder being built), no Awake/OnEnable runs;
        // the roots handed to Resume are activated when the outermost build ends, as Unity deserializes first.
        static int s_Suspended;
        static readonly List<GameObject> s_PendingRoots = new List<GameObject>();

        internal static bool Suspended => s_Suspended > 0;

        internal static void Suspend() => s_Suspended++;

        internal static void Resume(params GameObject[] roots)
        {
            s_PendingRoots.AddRange(roots);
            if (--s_Suspended > 0) return;
            GameObject[] pending = s_PendingRoots.ToArray();
            s_PendingRoots.Clear();
            foreach (GameObject g in pending)
                if (g != null && g.activeInHierarchy) ActivateTree(g);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) ActivateTree(go);
            else if (wasActive && !now) DeactivateTree(go);
        }

        internal static void ActivateTree(GameObject root)
        {
            foreach (GameObject g in new List<GameObject>(root.Descendants(false)))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && g.activeInHierarchy) mb.Activate();
        }

        // the objects under root that were active (root itself whatever its own flag now says)
        internal static void DeactivateTree(GameObject root)
        {
            var list = new List<GameObject>();
            Collect(root, list, true);
            foreach (GameObject g in list)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) mb.Deactivate(true);
        }

        static void Collect(GameObject g, List<GameObject> list, bool isRoot)
        {
            if (g.m_Destroyed || (!isRoot && !g.m_ActiveSelf)) return;
            list.Add(g);
            foreach (Transform t in g.m_Transform.m_Children.ToArray()) Collect(t.m_GameObject, list, false);
        }

        // ---- frame phases ----

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.m_OnEnableCalled) continue;
                mb.m_Started = true;
                if (mb.Message("Start") is System.Collections.IEnumerator routine && mb.isActiveAndEnabled)
                    mb.StartCoroutine(routine);
            }
        }

        internal static void RunUpdates(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed && FindMethod(mb.GetType(), message) != null)
                    mb.Message(message);
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) mb.Message(message, args);
        }

        // ---- Invoke ----

        sealed class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            if (FindMethod(mb.GetType(), method) == null)
            {
                Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{method} couldn't be called.");
                return;
            }
            s_Invokes.Add(new PendingInvoke { Owner = mb, Method = method, Due = Time.time + Math.Max(0f, time), Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method) =>
            s_Invokes.RemoveAll(i => i.Owner == (object)mb && (method == null || i.Method == method));

        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            s_Invokes.Exists(i => i.Owner == (object)mb && (method == null || i.Method == method));

        internal static void RunInvokes()
        {
            foreach (PendingInvoke i in s_Invokes.ToArray())
            {
                if (Time.time < i.Due || !s_Invokes.Contains(i)) continue;
                if (i.Repeat > 0f) i.Due += i.Repeat;
                else s_Invokes.Remove(i);
                if (!i.Owner.m_Destroyed) i.Owner.Message(i.Method);
            }
        }
    }
}
