// Stand-in for UniTask (Cysharp.Threading.Tasks.UniTask, UniTask<T>, UniTaskVoid, UniTaskCompletionSource, their async method builders): awaitables whose continuations run on the engine stand-in's frame loop.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Awaitable tasks backed by a completion source that finishes at most once and runs its queued
    /// continuations synchronously inside the call that finishes it. A UniTask or UniTask&lt;T&gt;
    /// holding no source counts as already succeeded, and UniTask&lt;T&gt; then carries its result
    /// inline. The async method builders run the method synchronously from Start. They create a
    /// source only at the first await that is still pending, or when the method throws. At that
    /// point the state machine is boxed once and its MoveNext is registered as the awaiter's
    /// continuation. The builder for methods returning UniTaskVoid keeps no source and logs every
    /// failure except cancellation.
    /// </summary>
    enum UniTaskStatus { Pending, Succeeded, Faulted, Canceled }

    readonly struct AsyncUnit
    {
        public static readonly AsyncUnit Default = default;
    }

    /// <summary>The promise behind a UniTask: completes once; its continuations run where it completes.</summary>
    class UniTaskCompletionSource<T>
    {
        UniTaskStatus m_Status;
        T m_Result;
        ExceptionDispatchInfo m_Error;
        Action m_Continuations;
        internal IAsyncStateMachine m_StateMachine;   // the boxed async method, for its builder

        public UniTask<T> Task => new UniTask<T>(this);
        public UniTaskStatus Status => m_Status;

        bool Finish(UniTaskStatus status, T result, Exception error)
        {
            if (m_Status != UniTaskStatus.Pending) return false;
            m_Result = result;
            if (error != null) m_Error = ExceptionDispatchInfo.Capture(error);
            m_Status = status;
            Action run = m_Continuations;
            m_Continuations = null;
            run?.Invoke();
            return true;
        }

        public bool TrySetResult(T result) => Finish(UniTaskStatus.Succeeded, result, null);

        public bool TrySetCanceled(CancellationToken cancellationToken = default) =>
            Finish(UniTaskStatus.Canceled, default, new OperationCanceledException(cancellationToken));

        public bool TrySetException(Exception exception) =>
            exception is OperationCanceledException ? Finish(UniTaskStatus.Canceled, default, exception) : Finish(UniTaskStatus.Faulted, default, exception);

        internal void OnCompleted(Action continuation)
        {
            if (m_Status == UniTaskStatus.Pending) m_Continuations += continuation;
            else continuation();
        }

        internal T GetResult()
        {
            if (m_Status == UniTaskStatus.Succeeded) return m_Result;
            if (m_Status == UniTaskStatus.Pending) throw new InvalidOperationException("The UniTask has not completed.");
            m_Error.Throw();
            return default;
        }

        internal Exception Error => m_Error?.SourceException;
    }

    class UniTaskCompletionSource : UniTaskCompletionSource<AsyncUnit>
    {
        public new UniTask Task => new UniTask(this);
        public bool TrySetResult() => TrySetResult(AsyncUnit.Default);
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        internal readonly UniTaskCompletionSource<AsyncUnit> m_Source;   // null: completed

        internal UniTask(UniTaskCompletionSource<AsyncUnit> source) { m_Source = source; }

        /// <summary>
        /// Status is internal in this stub, whereas UniTask exposes Status publicly.
        /// </summary>
        internal UniTaskStatus Status => m_Source?.Status ?? UniTaskStatus.Succeeded;

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask m_Task;
            internal Awaiter(in UniTask task) { m_Task = task; }
            public bool IsCompleted => m_Task.Status != UniTaskStatus.Pending;
            public void GetResult() => m_Task.m_Source?.GetResult();
            public void OnCompleted(Action continuation) => UnsafeOnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation)
            {
                if (m_Task.m_Source == null) continuation();
                else m_Task.m_Source.OnCompleted(continuation);
            }
        }
    }

    /// <summary>The result of an async method that nobody awaits: it runs on, and a failure other than cancellation is logged.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly UniTaskCompletionSource<T> m_Source;   // null: completed with m_Result
        readonly T m_Result;

        internal UniTask(UniTaskCompletionSource<T> source) { m_Source = source; m_Result = default; }
        internal UniTask(T result) { m_Source = null; m_Result = result; }

        internal UniTaskStatus Status => m_Source?.Status ?? UniTaskStatus.Succeeded;

        internal void OnCompleted(Action continuation)
        {
            if (m_Source == null) continuation();
            else m_Source.OnCompleted(continuation);
        }

        internal T GetResult() => m_Source == null ? m_Result : m_Source.GetResult();

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> m_Task;
            internal Awaiter(in UniTask<T> task) { m_Task = task; }
            public bool IsCompleted => m_Task.Status != UniTaskStatus.Pending;
            public T GetResult() => m_Task.GetResult();
            public void OnCompleted(Action continuation) => m_Task.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => m_Task.OnCompleted(continuation);
        }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    /// <summary>Builds the UniTask of an async method; the method runs synchronously until its first pending await.</summary>
    public struct AsyncUniTaskMethodBuilder
    {
        UniTaskCompletionSource<AsyncUnit> m_Source;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task => new UniTask(m_Source);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() => m_Source?.TrySetResult(AsyncUnit.Default);

        public void SetException(Exception exception)
        {
            m_Source ??= new UniTaskCompletionSource<AsyncUnit>();
            m_Source.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            m_Source ??= new UniTaskCompletionSource<AsyncUnit>();
            m_Source.m_StateMachine ??= stateMachine;   // boxes the method once, with this builder's source in it
            awaiter.OnCompleted(m_Source.m_StateMachine.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            AwaitOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        sealed class Box { public IAsyncStateMachine StateMachine; }
        Box m_Box;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() { }

        public void SetException(Exception exception)
        {
            if (!(exception is OperationCanceledException)) UnityEngine.Debug.LogException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            m_Box ??= new Box();
            m_Box.StateMachine ??= stateMachine;
            awaiter.OnCompleted(m_Box.StateMachine.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            AwaitOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        UniTaskCompletionSource<T> m_Source;
        T m_Result;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => m_Source != null ? new UniTask<T>(m_Source) : new UniTask<T>(m_Result);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult(T result)
        {
            if (m_Source != null) m_Source.TrySetResult(result);
            else m_Result = result;
        }

        public void SetException(Exception exception)
        {
            m_Source ??= new UniTaskCompletionSource<T>();
            m_Source.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            m_Source ??= new UniTaskCompletionSource<T>();
            m_Source.m_StateMachine ??= stateMachine;
            awaiter.OnCompleted(m_Source.m_StateMachine.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            AwaitOnCompleted(ref awaiter, ref stateMachine);
    }
}
