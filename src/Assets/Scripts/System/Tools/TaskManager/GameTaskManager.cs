using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.System.Tools.TaskManager
{
    /// <summary>
    /// Queue of game tasks, run one after another in the order they were scheduled. A task of higher
    /// priority goes ahead of the waiting tasks of lower priority, and an Interrupt task also stops
    /// the task that is running. A parallel task is started and the queue moves on without waiting
    /// for it. When the queue is idle, a sync task runs at once, inside the Schedule call.
    /// </summary>
    public class GameTaskManager : IDisposable
    {
        private readonly List<ITask> m_queue = new List<ITask>();
        private readonly List<ITask> m_parallelTasks = new List<ITask>();
        private readonly HashSet<ITask> m_stoppedTasks = new HashSet<ITask>();

        private ITask m_currentTask;
        private bool m_isProcessing;

        public void ScheduleSyncTask(Action action, EnumGameTaskPriority priority = EnumGameTaskPriority.Default, CancellationTokenSource cts = null)
        {
            Schedule(GameTaskSync.Create(action, priority, cts));
        }

        public void ScheduleAsyncTask(Func<UniTask> taskAction, Action<bool> onFinished = null, EnumGameTaskPriority priority = EnumGameTaskPriority.Default, CancellationTokenSource cts = null, bool isParallel = false)
        {
            GameTaskAsync task = GameTaskAsync.Create(taskAction, priority, cts, isParallel);

            if (onFinished != null)
            {
                task.Subscribe(onFinished);
            }

            Schedule(task);
        }

        public void Schedule(ITask task)
        {
            EnumGameTaskPriority priority = task.GetPriority();

            // Stable by priority: the task goes after every waiting task of the same or higher
            // priority.
            int index = m_queue.FindIndex(queued => queued.GetPriority() < priority);
            m_queue.Insert(index < 0 ? m_queue.Count : index, task);

            if (priority == EnumGameTaskPriority.Interrupt && m_currentTask != null)
            {
                StopTask(m_currentTask);
            }

            if (!m_isProcessing)
            {
                ProcessQueue().Forget();
            }
        }

        /// <summary>
        /// Drops the tasks that wait in the queue; the running ones go on.
        /// </summary>
        public void Clear()
        {
            m_queue.Clear();
        }

        /// <summary>
        /// Drops the waiting tasks and stops the running ones.
        /// </summary>
        public void Dispose()
        {
            Clear();

            if (m_currentTask != null)
            {
                StopTask(m_currentTask);
            }

            foreach (ITask task in m_parallelTasks.ToArray())
            {
                StopTask(task);
            }
        }

        private async UniTaskVoid ProcessQueue()
        {
            m_isProcessing = true;

            while (m_queue.Count > 0)
            {
                ITask task = m_queue[0];
                m_queue.RemoveAt(0);

                if (task.IsParallel())
                {
                    RunParallelTask(task).Forget();
                    continue;
                }

                m_currentTask = task;
                await RunTask(task);
                m_currentTask = null;
            }

            m_isProcessing = false;
        }

        private async UniTaskVoid RunParallelTask(ITask task)
        {
            m_parallelTasks.Add(task);
            await RunTask(task);
            m_parallelTasks.Remove(task);
        }

        private async UniTask RunTask(ITask task)
        {
            try
            {
                await task.ProcessTask();
            }
            catch (OperationCanceledException)
            {
                // Cancelled through its own token: Stop reports the cancellation to the listeners,
                // unless this manager has already stopped it.
                if (!m_stoppedTasks.Contains(task))
                {
                    task.Stop();
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
            finally
            {
                m_stoppedTasks.Remove(task);
            }
        }

        private void StopTask(ITask task)
        {
            m_stoppedTasks.Add(task);
            task.Stop();
        }
    }
}
