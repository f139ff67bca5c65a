/*
 * Waits a set number of seconds between sequences while raycasts are blocked. Execute schedules
 * the wait on the game task manager; the task turns the blocker on, and the completion callback
 * turns it off and raises Release.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.TaskManager;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.System.Sequences.DelaySequence
{
    public class DelayBetweenSequence : ISequence
    {
        /// <summary>
        /// Set by the caller before Execute; converted to rounded milliseconds, so 0.25 becomes 250
        /// and the default 0 gives no wait.
        /// </summary>
        public float DelayDurationInSeconds;
        public event ISequence.ReleaseHandler Release;
        
        private readonly GameTaskManager m_gameTaskManager;
        private readonly EventHolder m_eventHolder;

        private CancellationTokenSource cts = new CancellationTokenSource();
        
        [Inject]
        public DelayBetweenSequence(GameTaskManager gameTaskManager, EventHolder eventHolder)
        {
            m_gameTaskManager = gameTaskManager;
            m_eventHolder = eventHolder;
        }

        public void Initialize()
        {
        }

        public void Execute()
        {
            m_gameTaskManager.ScheduleAsyncTask(PlayDelayTask, (bool isFinished) =>
            {
                // Ignores isFinished: the blocker is lifted and Release raised whether or not the
                // task finished.
                m_eventHolder.OnSetRaycastBlockerActivity(false);
                Release?.Invoke();
            }, EnumGameTaskPriority.Default, cts, false);
        }
        
        private async UniTask PlayDelayTask()
        {
            m_eventHolder.OnSetRaycastBlockerActivity(true);
            // Passing false for ignoreTimeScale means the wait follows scaled game time; the token
            // from cts lets the wait be cancelled.
            await UniTask.Delay(Mathf.RoundToInt(DelayDurationInSeconds * 1000), false, PlayerLoopTiming.Update, cts.Token);
        }
    }
}
