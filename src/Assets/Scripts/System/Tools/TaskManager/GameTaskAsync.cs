/*
 * Wraps an asynchronous delegate as a schedulable game task carrying a priority, an optional
 * cancellation source and a flag for running in parallel.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;

namespace Assets.Scripts.System.Tools.TaskManager
{
    public class GameTaskAsync : GameTaskBase
    {
        private Func<UniTask> taskAction;

        public static GameTaskAsync Create(Func<UniTask> taskAction, EnumGameTaskPriority priority = EnumGameTaskPriority.Default, CancellationTokenSource cts = null, bool isParallel = false)
        {
            return new GameTaskAsync(taskAction, priority, cts, isParallel);
        }

        public GameTaskAsync(Func<UniTask> taskAction, EnumGameTaskPriority priority, CancellationTokenSource cts, bool isParallel)
        {
            this.taskAction = taskAction;
            this.taskPriority = priority;
            this.cts = cts;
            this.isParallel = isParallel;
        }

        /// <summary>
        /// A null delegate returns without notifying anyone or marking completion. On cancellation,
        /// AttachExternalCancellation throws, so the false notification and isCompleted are
        /// skipped; Stop reports true instead. Handlers run before isCompleted is set, so inside
        /// them IsCompleted still reads false.
        /// </summary>
        public override async UniTask ProcessTask()
        {
            if (taskAction == null) return;

            await UniTask.Create(taskAction)
                .AttachExternalCancellation(GetToken());

            onFinished?.Invoke(false);
            isCompleted = true;
        }
    }
}
