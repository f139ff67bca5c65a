/*
 * Runs the map chain after a completed level: crown collect activity, crown animation, crown
 * progress bar, map stars, interstitial, history end, history start, popup queue, then chapter
 * tutorial. RunSequence sets Active, clears the task manager, switches the raycast blocker on and
 * schedules the first step. Each step's Release event schedules the next step on the
 * GameTaskManager. The blocker is set on again when the popup queue releases and off when the
 * chapter tutorial releases, which also sets the status back to InActive.
 */
using System;
using System.Tools.CoroutineHandler;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Sequences.AnimatedMapCrown;
using Assets.Scripts.System.Sequences.Advertisement;
using Assets.Scripts.System.Sequences.ChapterTutorial;
using Assets.Scripts.System.Sequences.CrownProgressBar;
using Assets.Scripts.System.Sequences.GameHistory;
using Assets.Scripts.System.Sequences.MapPopupWindows;
using Assets.Scripts.System.Sequences.StarsOnMap;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.TaskManager;
using Zenject;

namespace Assets.Scripts.System.SequenceHandlers.LevelCompleteSequence
{
    public class LevelCompleteSequenceHandler : BaseSequenceHandler
    {
        /// <summary>
        /// Shared scheduler for every step of this chain.
        /// </summary>
        private readonly GameTaskManager m_sequenceManager;
        private readonly GameHistoryEndSequence m_historyEndSequence;
        private readonly GameHistoryStartSequence m_historyStartSequence;
        private readonly AnimatedMapCrownSequence m_crownAnimationCheckSequence;
        private readonly MapElementStarsSequence m_mapElementStarsSequence;
        private readonly CrownProgressBarSequence m_crownProgressBarSequence;
        private readonly CrownCollectActivitySequence m_crownCollectActivitySequence;
        private readonly PopupQueueSequence m_popupQueueSequence;
        private readonly ChapterTutorialSequence m_chapterTutorialSequence;
        private readonly InterstitialSequence m_interstitialSequence;
        private readonly EventHolder m_eventHolder;
        private readonly CoroutineRunner m_coroutineRunner;
        
        [Inject]
        public LevelCompleteSequenceHandler(GameTaskManager gameTaskManager, 
            GameHistoryEndSequence historyEndSequence, 
            GameHistoryStartSequence historyStartSequence,
            AnimatedMapCrownSequence animatedMapCrownSequence,
            CrownProgressBarSequence crownProgressBarSequence,
            CrownCollectActivitySequence crownCollectActivitySequence,
            ChapterTutorialSequence chapterTutorialSequence,
            PopupQueueSequence popupQueueSequence,
            MapElementStarsSequence mapElementStarsSequence,
            InterstitialSequence interstitialSequence,
            EventHolder eventHolder,
            CoroutineRunner coroutineRunner)
        {
            m_sequenceManager = gameTaskManager;
            m_crownCollectActivitySequence = crownCollectActivitySequence;
            m_crownAnimationCheckSequence = animatedMapCrownSequence;
            m_crownProgressBarSequence = crownProgressBarSequence;
            m_historyEndSequence = historyEndSequence;
            m_historyStartSequence = historyStartSequence;
            m_chapterTutorialSequence = chapterTutorialSequence;
            m_popupQueueSequence = popupQueueSequence;
            m_mapElementStarsSequence = mapElementStarsSequence;
            m_interstitialSequence = interstitialSequence;
            m_eventHolder = eventHolder;
            m_coroutineRunner = coroutineRunner;
        }

        /// <summary>
        /// Resets the status to InActive and initializes all nine steps; the hub calls this just
        /// before RegisterSequences.
        /// </summary>
        public override void InitializeSequence()
        {
            base.InitializeSequence();
            
            m_historyEndSequence.Initialize();
            m_historyStartSequence.Initialize();
            m_crownAnimationCheckSequence.Initialize();
            m_crownProgressBarSequence.Initialize();
            m_crownCollectActivitySequence.Initialize();
            m_chapterTutorialSequence.Initialize();
            m_popupQueueSequence.Initialize();
            m_mapElementStarsSequence.Initialize();
            m_interstitialSequence.Initialize();
        }

        /// <summary>
        /// Subscriptions build up with +=, so calling this twice makes each Release schedule its
        /// next step twice. Every step leads to exactly one next step.
        /// </summary>
        public override void RegisterSequences()
        {
            base.RegisterSequences();

            m_crownCollectActivitySequence.Release += () =>
            {
                RunNewTask(m_crownAnimationCheckSequence.Execute);
            };
            
            m_crownAnimationCheckSequence.Release += () =>
            {
                RunNewTask(m_crownProgressBarSequence.Execute);
            };

            m_crownProgressBarSequence.Release += () =>
            {
                RunNewTask(m_mapElementStarsSequence.Execute);
            };

            m_mapElementStarsSequence.Release += () =>
            {
                RunNewTask(m_interstitialSequence.Execute);
            };

            m_interstitialSequence.Release += () =>
            {
                RunNewTask(m_historyEndSequence.Execute);
            };

            m_historyEndSequence.Release += () =>
            {
                RunNewTask(m_historyStartSequence.Execute);
            };

            // This handler does not touch the blocker here; its last change to it was in
            // RunSequence, which switched it on.
            m_historyStartSequence.Release += () =>
            {
                RunNewTask(m_popupQueueSequence.Execute);
            };

            // Sets the blocker on again before scheduling the tutorial.
            m_popupQueueSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(true);
                RunNewTask(m_chapterTutorialSequence.Execute);
            };

            // Final step: the blocker goes off and the status returns to InActive, so the handler
            // can run again.
            m_chapterTutorialSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(false);
                m_sequenceStatus = SequenceStatus.InActive;
            };
        }

        /// <summary>
        /// There is no status check, so a call while Active clears the task manager and schedules
        /// crown collect activity again.
        /// </summary>
        public override void RunSequence()
        {
            base.RunSequence();
            m_sequenceManager.Clear();
            m_eventHolder.OnSetRaycastBlockerActivity(true);

            RunNewTask(m_crownCollectActivitySequence.Execute);
        }

        /// <summary>
        /// Passes the step's Execute to ScheduleSyncTask instead of calling it; when it runs is up
        /// to the manager.
        /// </summary>
        private void RunNewTask(Action executeAction)
        {
            m_sequenceManager.ScheduleSyncTask(executeAction);
        }

        private void DeactivateRaycastBlockWithDelay(float delayTime)
        {
            m_coroutineRunner.StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitForRealtime(delayTime, () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(false);
            }));
        }
    }
}
