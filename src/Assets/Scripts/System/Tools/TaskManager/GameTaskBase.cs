/*
 * Holds the state every game task shares: a priority, parallel and completed flags, an optional
 * cancellation source, and a finished callback. The callback's argument is true when the task was
 * stopped and false when it ran to its end.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;

namespace Assets.Scripts.System.Tools.TaskManager
{
    public abstract class GameTaskBase : ITask
    {
        protected EnumGameTaskPriority taskPriority;
        protected Action<bool> onFinished;
        protected CancellationTokenSource cts;

        protected bool isParallel;
        protected bool isCompleted;

        public abstract UniTask ProcessTask();

        /// <summary>
        /// Without a source, the default token is returned, and it can never be cancelled.
        /// </summary>
        public CancellationToken GetCancellationToken()
        {
            if(cts == null) return default;

            return cts.Token;
        }

        public bool IsParallel() => isParallel;
        public bool IsCompleted() => isCompleted;

        /// <summary>
        /// Reports stopped even when there is no source to cancel, and whether or not the task
        /// already finished.
        /// </summary>
        public void Stop()
        {
            cts?.Cancel();
            onFinished?.Invoke(true);
        }

        public void Subscribe(Action<bool> on_finished)
        {
            onFinished += on_finished;
        }

        public void Unsubscribe(Action<bool> on_finished)
        {
            onFinished -= on_finished;
        }

        public EnumGameTaskPriority GetPriority() => taskPriority;

        public CancellationToken GetToken() => cts?.Token ?? default;
    }
}
