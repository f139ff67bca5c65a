using System;
using Cysharp.Threading.Tasks;
using System.Threading;

namespace Assets.Scripts.System.Tools.TaskManager
{
    /// <summary>
    /// Numbered in rising urgency: Default 0, High 1, Interrupt 2. Keep this order if values are
    /// compared.
    /// </summary>
    public enum EnumGameTaskPriority
    {
        Default,
        High,
        Interrupt
    }

    /// <summary>
    /// Abstraction of a default task
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// Process task
        /// </summary>
        UniTask ProcessTask();

        /// <summary>
        /// Subscribe "task processed" event
        /// </summary>
        /// <param name="on_finished">Finished event callback</param>
        void Subscribe(Action<bool> on_finished);

        /// <summary>
        /// Unsubscribe "task processed" event
        /// </summary>
        /// <param name="on_finished">Finished event callback</param>
        void Unsubscribe(Action<bool> on_finished);

        /// <summary>
        /// Kill current task
        /// </summary>
        void Stop();

        /// <summary>
        /// Check, if task must remains as parallel task in TaskManager's queue
        /// </summary>
        /// <returns>True, if task must remains in the queue</returns>
        bool IsParallel();

        /// <summary>
        /// Check, if task has been finished
        /// </summary>
        /// <returns>True, if task has been conpleted</returns>
        bool IsCompleted();

        /// <summary>
        /// Get task priority
        /// </summary>
        EnumGameTaskPriority GetPriority();


        /// <summary>
        /// Token tied to this task's life. Pass it to awaited work so that Stop can cancel it.
        /// </summary>
        CancellationToken GetCancellationToken();
    }
}
