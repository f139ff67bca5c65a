// Stand-in for Unity's Resource Manager (UnityEngine.ResourceManagement): operation handles that complete on the next frame of EngineLoop.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement
{
    public class ResourceManager
    {
        /// <summary>Called with an operation's exception when it fails.</summary>
        public static Action<AsyncOperationHandle, Exception> ExceptionHandler { get; set; }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>One operation shared by its handles: it runs its work on the next frame and then completes.</summary>
    internal sealed class ResourceOperation
    {
        internal readonly string m_DebugName;
        internal AsyncOperationStatus m_Status;
        internal object m_Result;
        internal Exception m_Exception;
        internal bool m_Done;
        internal Action<AsyncOperationHandle> m_Completed;
        internal readonly TaskCompletionSource<object> m_Task = new TaskCompletionSource<object>();
        private Func<object> m_Work;

        internal ResourceOperation(string debugName, Func<object> work)
        {
            m_DebugName = debugName;
            m_Work = work;
            new AsyncOperation().Begin(() => { Finish(); return true; });
        }

        /// <summary>Runs the work now if it hasn't run yet (on the next frame, or at WaitForCompletion), then the callbacks.</summary>
        internal void Finish()
        {
            if (m_Done) return;
            try
            {
                m_Result = m_Work();
                m_Status = AsyncOperationStatus.Succeeded;
            }
            catch (Exception e)
            {
                m_Exception = e;
                m_Status = AsyncOperationStatus.Failed;
                ResourceManager.ExceptionHandler?.Invoke(new AsyncOperationHandle(this), e);
            }
            m_Done = true;
            Action<AsyncOperationHandle> completed = m_Completed;
            m_Completed = null;
            try { completed?.Invoke(new AsyncOperationHandle(this)); }
            catch (Exception e) { Debug.LogException(e); }
            m_Task.SetResult(m_Result);
        }

        /// <summary>A callback registered after completion runs at once.</summary>
        internal void AddCompleted(Action<AsyncOperationHandle> callback)
        {
            if (m_Done) callback(new AsyncOperationHandle(this));
            else m_Completed += callback;
        }
    }

    public struct AsyncOperationHandle : IEnumerator
    {
        internal readonly ResourceOperation m_Op;

        internal AsyncOperationHandle(ResourceOperation op) => m_Op = op;

        public bool IsDone => m_Op != null && m_Op.m_Done;
        /// <summary>
        /// A default handle with no operation gives None, null or false here, where Unity throws
        /// for an invalid handle.
        /// </summary>
        public AsyncOperationStatus Status => m_Op?.m_Status ?? AsyncOperationStatus.None;
        public object Result => m_Op?.m_Result;
        public Exception OperationException => m_Op?.m_Exception;
        public string DebugName => m_Op?.m_DebugName;

        public event Action<AsyncOperationHandle> Completed
        {
            add => m_Op.AddCompleted(value);
            remove => m_Op.m_Completed -= value;
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal readonly ResourceOperation m_Op;

        internal AsyncOperationHandle(ResourceOperation op) => m_Op = op;

        public bool IsDone => m_Op != null && m_Op.m_Done;
        public AsyncOperationStatus Status => m_Op?.m_Status ?? AsyncOperationStatus.None;
        public TObject Result => m_Op?.m_Result is TObject t ? t : default;
        public Exception OperationException => m_Op?.m_Exception;
        public string DebugName => m_Op?.m_DebugName;

        /// <summary>Completes after the Completed callbacks, with Result.</summary>
        public Task<TObject> Task => m_Op.m_Task.Task.ContinueWith(t => t.Result is TObject r ? r : default,
            TaskContinuationOptions.ExecuteSynchronously);

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => m_Op.AddCompleted(h => value(new AsyncOperationHandle<TObject>(h.m_Op)));
            // Removing does nothing here, so a callback added through this handle still runs when
            // the operation completes; Unity's handle removes it.
            remove { }
        }

        public TObject WaitForCompletion()
        {
            m_Op.Finish();
            return Result;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle(handle.m_Op);

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}
