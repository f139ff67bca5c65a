// Stand-in for the Unity engine (coroutines and yield instructions): a coroutine steps once a frame on EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;          // what the coroutine waits on
        int m_WaitFrame;        // the frame in which it began to wait
        float m_ResumeTime;     // for WaitForSeconds
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            m_Owner = owner;
            m_Root = root;
            m_MethodName = methodName;
            m_Stack.Push(root);
            m_WaitFrame = -1;
        }

        internal void Stop()
        {
            m_Done = true;
            s_Running.Remove(this);
        }

        bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (m_WaitFrame < 0) return true;   // a fresh start runs at once
            if (Time.frameCount <= m_WaitFrame) return false;
            switch (m_Wait)
            {
                case WaitForSeconds _: return Time.time >= m_ResumeTime;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Step(bool endOfFrame)
        {
            while (!m_Done && Ready(endOfFrame))
            {
                endOfFrame = false;
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    m_Wait = null;
                    m_WaitFrame = -1;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    m_Wait = null;
                    m_WaitFrame = -1;
                    continue;
                }
                m_Wait = current;
                m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds ws) m_ResumeTime = Time.time + ws.m_Seconds;
                if (current is Coroutine c && c.m_Done) m_WaitFrame = -1;
            }
        }

        // one pass over the running coroutines (EngineLoop calls it once a frame, and once more at the frame's end)
        internal static void StepAll(bool endOfFrame)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done) c.Step(endOfFrame);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_WaitUntil) return true;
                m_WaitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_Advance;   // called once a frame until it answers true (done)
        bool m_IsDone;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Only stored; nothing here orders operations by it, as Unity does.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        internal void Complete()
        {
            if (m_IsDone) return;
            progress = 1f;
            m_IsDone = true;
            try { m_Completed?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        internal void Begin(Func<bool> advance)
        {
            m_Advance = advance;
            s_Pending.Add(this);
        }

        internal static void AdvanceAll()
        {
            foreach (AsyncOperation op in s_Pending.ToArray())
            {
                bool done;
                try { done = op.m_Advance(); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (done)
                {
                    s_Pending.Remove(op);
                    op.Complete();
                }
            }
        }
    }
}
