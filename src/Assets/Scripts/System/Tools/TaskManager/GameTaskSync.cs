/*
 * Wraps a synchronous action as a game task with a priority and an optional cancellation source.
 * The parallel flag is never set, so it stays false.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;

namespace Assets.Scripts.System.Tools.TaskManager
{
    public class GameTaskSync : GameTaskBase
    {
        private Action taskAction;

        public static GameTaskSync Create(Action taskAction, EnumGameTaskPriority priority = EnumGameTaskPriority.Default, CancellationTokenSource cts = null)
        {
            return new GameTaskSync(taskAction, priority, cts);
        }

        public GameTaskSync(Action taskAction, EnumGameTaskPriority priority, CancellationTokenSource cts)
        {
            this.taskAction = taskAction;
            this.taskPriority = priority;
            this.cts = cts;
        }

        /// <summary>
        /// Runs the action in one step, then reports "not stopped" and marks the task complete. The
        /// token is not checked before running, and a null action returns without notifying anyone.
        /// </summary>
        public override async UniTask ProcessTask()
        {
            if (taskAction == null) return;
            taskAction.Invoke();

            onFinished?.Invoke(false);
            isCompleted = true;
        }
    }
}
