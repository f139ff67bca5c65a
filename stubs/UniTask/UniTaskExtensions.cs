// Stand-in for UniTask (Cysharp.Threading.Tasks.UniTaskExtensions, UnityAsyncExtensions, UniTaskCancellationExtensions): Forget, external cancellation, awaiting the engine's operations, a token for a destroyed object.
using System;
using System.Threading;
using Cysharp.Threading.Tasks.Triggers;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        /// <summary>Runs on without an awaiter; a failure other than cancellation is logged.</summary>
        public static void Forget(this UniTask task)
        {
            UniTask.Awaiter awaiter = task.GetAwaiter();
            awaiter.UnsafeOnCompleted(() =>
            {
                try { awaiter.GetResult(); }
                catch (OperationCanceledException) { }
                catch (Exception e) { Debug.LogException(e); }
            });
        }

        /// <summary>Ends as the task does, or canceled as soon as the token is (the task itself runs on).</summary>
        public static UniTask AttachExternalCancellation(this UniTask task, CancellationToken cancellationToken)
        {
            if (!cancellationToken.CanBeCanceled || task.Status != UniTaskStatus.Pending) return task;
            if (cancellationToken.IsCancellationRequested) return UniTask.FromCanceled(cancellationToken);
            var source = new UniTaskCompletionSource();
            CancellationTokenRegistration registration = cancellationToken.Register(() => source.TrySetCanceled(cancellationToken));
            UniTask.Awaiter awaiter = task.GetAwaiter();
            awaiter.UnsafeOnCompleted(() =>
            {
                registration.Dispose();
                try
                {
                    awaiter.GetResult();
                    source.TrySetResult();
                }
                catch (Exception e) { source.TrySetException(e); }
            });
            return source.Task;
        }
    }

    public static class UnityAsyncExtensions
    {
        /// <summary>Awaits the load; the result is the loaded asset.</summary>
        public static UniTask<UnityEngine.Object>.Awaiter GetAwaiter(this ResourceRequest request)
        {
            var source = new UniTaskCompletionSource<UnityEngine.Object>();
            request.completed += _ => source.TrySetResult(request.asset);
            return source.Task.GetAwaiter();
        }
    }

    public static class UniTaskCancellationExtensions
    {
        /// <summary>A token canceled when the component's object is destroyed (already canceled if it is gone).</summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            if (component == null) return new CancellationToken(true);
            GameObject gameObject = component.gameObject;
            AsyncDestroyTrigger trigger = gameObject.GetComponent<AsyncDestroyTrigger>() ?? gameObject.AddComponent<AsyncDestroyTrigger>();
            return trigger.CancellationToken;
        }
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    /// <summary>Added to an object for GetCancellationTokenOnDestroy: cancels its token in OnDestroy.</summary>
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] CancellationTokenSource m_Source;

        public CancellationToken CancellationToken => (m_Source ??= new CancellationTokenSource()).Token;

        void OnDestroy()
        {
            m_Source ??= new CancellationTokenSource();
            m_Source.Cancel();
        }
    }
}
