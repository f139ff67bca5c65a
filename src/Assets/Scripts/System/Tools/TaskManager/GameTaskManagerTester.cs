/*
 * Exercises the game task manager: it clears it, then schedules a sequential async task, a sync
 * task and a parallel async task, each logging its progress.
 */
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.System.Tools.TaskManager
{
    public class GameTaskManagerTester
    {
        private GameTaskManager manager;

        /// <summary>
        /// A single source is shared by both async tasks and all of their delays, so cancelling it
        /// ends both.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        public GameTaskManagerTester()
        {
            manager = Singleton<ApplicationContainer>.Instance.GameTaskManager;
        }

        public void RunTest()
        {
            manager.Clear();

            // Both finished handlers log whether or not isCanceled is true.
            manager.ScheduleAsyncTask(TestAsyncTask, onFinished: (isCanceled) => { Debug.LogWarning("DONE!"); }, cts: cts);
            manager.ScheduleSyncTask(action: TestSyncTask);
            manager.ScheduleAsyncTask(TestParallelTask, onFinished: (isCanceled) => { Debug.Log("PARALLEL DONE!"); }, cts: cts, isParallel: true);
        }

        /// <summary>
        /// Three 1000 ms delays, so about 3 seconds in total.
        /// </summary>
        private async UniTask TestAsyncTask()
        {
            Debug.LogWarning("1! Wait second...");
            await UniTask.Delay(1000, cancellationToken: cts.Token);
            Debug.LogWarning("2! Wait second...");
            await UniTask.Delay(1000, cancellationToken: cts.Token);
            Debug.LogWarning("3! Wait second...");
            await UniTask.Delay(1000, cancellationToken: cts.Token);
        }

        /// <summary>
        /// Delays of 400, 2000 and 2300 ms, about 4.7 seconds in total.
        /// </summary>
        private async UniTask TestParallelTask()
        {
            await UniTask.Delay(400, cancellationToken: cts.Token);
            Debug.Log("Hey, wait!");

            await UniTask.Delay(2000, cancellationToken: cts.Token);

            Debug.Log("I'm still watching you...");

            await UniTask.Delay(2300, cancellationToken: cts.Token);

            Debug.Log("Ok, whatever man, i'm leaving");
        }

        private void TestSyncTask()
        {
            Debug.LogWarning("This is sync task!");
        }
    }
}
