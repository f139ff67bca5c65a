// Stand-in for the Unity engine (the player loop): the host and the other stand-ins drive frames and register scenes through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Each frame, after Time advances, before MonoBehaviour.Update.</summary>
        public static event Action BeforeUpdate;

        /// <summary>Each frame, after LateUpdate.</summary>
        public static event Action AfterLateUpdate;

        /// <summary>Components came to be on a tree, before the code that made them goes on (their Awake and OnEnable done):
        /// Object.Instantiate copied the tree, or a placeholder prefab's object took on the component asked of it.</summary>
        public static event Action<GameObject> ComponentsCreated;

        internal static void OnComponentsCreated(GameObject root) => ComponentsCreated?.Invoke(root);

        internal static bool InFrame { get; private set; }

        // the thread that drives the frames is the main thread: what an await posts comes back to it
        static EngineLoop() => System.Threading.SynchronizationContext.SetSynchronizationContext(FrameSynchronizationContext.Instance);

        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> s_TimedDestroys = new List<(Object, float)>();
        internal static readonly List<Action> s_EndOfFrame = new List<Action>();

        /// <summary>One frame: time advances 1/60 s (times timeScale), then Start of new behaviours, BeforeUpdate,
        /// coroutines and Invoke, Update, LateUpdate, AfterLateUpdate, OnGUI, end-of-frame coroutines, the destroy queue;
        /// the keys that the host pressed for the frame are up again at its end.</summary>
        public static void RunFrame()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(FrameSynchronizationContext.Instance);
            // what was asked between frames (by the host's tap) completes first, as at the end of the frame that took the tap
            RunEndOfFrame();
            Time.Advance();
            InFrame = true;
            try
            {
                AsyncOperation.AdvanceAll();
                Lifecycle.RunStarts();
                Hook(BeforeUpdate);
                Lifecycle.RunInvokes();
                Coroutine.StepAll(false);
                FrameSynchronizationContext.Instance.Drain();
                Lifecycle.RunUpdates("Update");
                Lifecycle.RunUpdates("LateUpdate");
                Hook(AfterLateUpdate);
                Lifecycle.RunUpdates("OnGUI");
                GUI.EndFrame();
                Coroutine.StepAll(true);
                RunDestroys();
            }
            finally
            {
                InFrame = false;
            }
            RunEndOfFrame();
            Input.EndFrame();
        }

        static void RunEndOfFrame()
        {
            foreach (Action a in s_EndOfFrame.ToArray())
            {
                s_EndOfFrame.Remove(a);
                a();
            }
        }

        static void Hook(Action hook)
        {
            if (hook == null) return;
            foreach (Action a in hook.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>The player quits, as the engine does on quit: each active behaviour gets OnApplicationPause(true) and
        /// OnApplicationQuit, then the objects of every scene are destroyed, the last built first (OnDisable, OnDestroy).</summary>
        public static void Quit()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(FrameSynchronizationContext.Instance);
            RunEndOfFrame();
            Lifecycle.Broadcast("OnApplicationPause", true);
            Lifecycle.Broadcast("OnApplicationQuit");
            GameObject[] roots = GameObject.s_All.FindAll(g => g.m_Transform.m_Parent == null).ToArray();
            for (int i = roots.Length - 1; i >= 0; i--)
                Object.DestroyNow(roots[i]);
        }

        /// <summary>The host: build() creates the scene's root objects; SceneManager.LoadScene calls it with that scene current.</summary>
        public static void RegisterScene(string name, Action build) => SceneManagement.SceneManager.Register(name, build);

        internal static void QueueDestroy(Object obj)
        {
            if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        internal static void ScheduleDestroy(Object obj, float time) => s_TimedDestroys.Add((obj, time));

        static void RunDestroys()
        {
            foreach (var (obj, time) in s_TimedDestroys.ToArray())
                if (Time.time >= time)
                {
                    s_TimedDestroys.Remove((obj, time));
                    QueueDestroy(obj);
                }
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                Object.DestroyNow(obj);
            }
        }
    }
}
