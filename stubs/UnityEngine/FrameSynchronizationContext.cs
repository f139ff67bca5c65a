// Stand-in for the Unity engine (its synchronization context): what an await posts back runs on the frame loop, and an
// exception thrown by an async void method is logged, as Unity does, instead of ending the program.
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    sealed class FrameSynchronizationContext : SynchronizationContext
    {
        internal static readonly FrameSynchronizationContext Instance = new FrameSynchronizationContext();

        readonly Queue<(SendOrPostCallback callback, object state)> m_Posted = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (m_Posted) m_Posted.Enqueue((d, state));
        }

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs what was posted until now (and what that posts in turn, in this frame).</summary>
        internal void Drain()
        {
            while (true)
            {
                (SendOrPostCallback callback, object state) next;
                lock (m_Posted)
                {
                    if (m_Posted.Count == 0) return;
                    next = m_Posted.Dequeue();
                }
                try { next.callback(next.state); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }
}
