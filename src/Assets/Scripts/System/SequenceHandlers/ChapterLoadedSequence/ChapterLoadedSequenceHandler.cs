/*
 * Runs a fixed chain of map sequences after a chapter loads, one step after another.
 * InitializeSequence resets the status and every step. RegisterSequences wires each step's Release
 * event to schedule the next step on the GameTaskManager. RunSequence starts the chain at the
 * removed-boosters step. The raycast blocker is switched on for the first steps, off while the
 * popup queue is scheduled, on again for the tutorial and off at the end, where the status returns
 * to InActive so the chain can run again.
 */
using Assets.Scripts.System.Sequences.AnimatedMapCrown;
using Assets.Scripts.System.Sequences.ChapterTutorial;
using Assets.Scripts.System.Sequences.CrownProgressBar;
using Assets.Scripts.System.Sequences.GameHistory;
using Assets.Scripts.System.Sequences.MapPopupWindows;
using Assets.Scripts.System.Sequences.RemovedBoosters;
using Assets.Scripts.System.Sequences.StarsOnMap;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.TaskManager;
using Zenject;
using Assets.Scripts.System.Sequences.Advertisement;

namespace Assets.Scripts.System.SequenceHandlers.ChapterLoadedSequence
{
    public class ChapterLoadedSequenceHandler : BaseSequenceHandler
    {
        /// <summary>
        /// Every step of this chain is handed to this manager through ScheduleSyncTask rather than
        /// called directly.
        /// </summary>
        private readonly GameTaskManager m_sequenceManager;
        private readonly GameHistoryEndSequence m_historyEndSequence;
        private readonly GameHistoryStartSequence m_historyStartSequence;
        private readonly InterstitialSequence m_interstitialSequence;
        private readonly AnimatedMapCrownSequence m_crownAnimationCheckSequence;
        private readonly PopupQueueSequence m_popupQueueSequence;
        private readonly ChapterTutorialSequence m_chapterTutorialSequence;
        private readonly CrownProgressBarSequence m_crownProgressBarSequence;
        private readonly CrownCollectActivitySequence m_crownCollectActivitySequence;
        private readonly MapElementStarsSequence m_mapElementStarsSequence;
        private readonly RemovedBoostersSequence m_removedBoostersSequence;
        private readonly EventHolder m_eventHolder;

        [Inject]
        public ChapterLoadedSequenceHandler(GameTaskManager gameTaskManager, GameHistoryEndSequence historyEndSequence, 
            GameHistoryStartSequence historyStartSequence, AnimatedMapCrownSequence animatedMapCrownSequence,
            ChapterTutorialSequence chapterTutorialSequence, PopupQueueSequence popupQueueSequence, CrownProgressBarSequence crownProgressBarSequence,
            CrownCollectActivitySequence crownCollectActivitySequence, MapElementStarsSequence mapElementStarsSequence, EventHolder eventHolder,
            RemovedBoostersSequence removedBoostersSequence, InterstitialSequence interstitialSequence)
        {
            m_sequenceManager = gameTaskManager;
            m_historyEndSequence = historyEndSequence;
            m_historyStartSequence = historyStartSequence;
            m_crownAnimationCheckSequence = animatedMapCrownSequence;
            m_chapterTutorialSequence = chapterTutorialSequence;
            m_popupQueueSequence = popupQueueSequence;
            m_crownProgressBarSequence = crownProgressBarSequence;
            m_crownCollectActivitySequence = crownCollectActivitySequence;
            m_mapElementStarsSequence = mapElementStarsSequence;
            m_eventHolder = eventHolder;
            m_removedBoostersSequence = removedBoostersSequence;
            m_interstitialSequence = interstitialSequence;
        }
        
        /// <summary>
        /// Resets the status to InActive and initializes all ten steps; the hub calls this just
        /// before RegisterSequences.
        /// </summary>
        public override void InitializeSequence()
        {
            base.InitializeSequence();
            
            m_historyEndSequence.Initialize();
            m_historyStartSequence.Initialize();
            m_crownAnimationCheckSequence.Initialize();
            m_chapterTutorialSequence.Initialize();
            m_popupQueueSequence.Initialize();
            m_crownProgressBarSequence.Initialize();
            m_crownCollectActivitySequence.Initialize();
            m_mapElementStarsSequence.Initialize();
            m_removedBoostersSequence.Initialize();
            m_interstitialSequence.Initialize();
        }

        /// <summary>
        /// Each lambda adds to a Release event, so calling this twice would schedule every next
        /// step twice. The chain runs removed boosters, crown collect activity, crown animation,
        /// crown progress bar, map stars, interstitial, history end, history start, popup queue,
        /// then chapter tutorial; every step leads to exactly one next step.
        /// </summary>
        public override void RegisterSequences()
        {
            base.RegisterSequences();

            m_removedBoostersSequence.Release += () =>
            {
                RunNewTask(m_crownCollectActivitySequence.Execute);
            };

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

            // The blocker is switched off as the popup queue is scheduled, and switched back on
            // when the popup queue releases.
            m_historyStartSequence.Release += () =>
            {
                RunNewTask(m_popupQueueSequence.Execute);
                m_eventHolder.OnSetRaycastBlockerActivity(false);
            };
            
            m_popupQueueSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(true);
                RunNewTask(m_chapterTutorialSequence.Execute);
            };

            // End of the chain: the blocker goes off and the status returns to InActive, which
            // lets RunSequence start the chain again.
            m_chapterTutorialSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(false);
                m_sequenceStatus = SequenceStatus.InActive;
            };
        }

        /// <summary>
        /// Only an Active status blocks a restart; both InActive and CanBeStarted let it run, so
        /// ActivateSequence is not needed first. The task manager's Clear is called before the
        /// first step is scheduled.
        /// </summary>
        public override void RunSequence()
        {
            if (m_sequenceStatus == SequenceStatus.Active)
                return;
            
            base.RunSequence();

            m_sequenceManager.Clear();
            m_eventHolder.OnSetRaycastBlockerActivity(true);
            RunNewTask(m_removedBoostersSequence.Execute);
        }
        
        /// <summary>
        /// Passes the step's Execute to the task manager's ScheduleSyncTask; when it actually runs
        /// is up to that manager.
        /// </summary>
        private void RunNewTask(global::System.Action executeAction)
        {
            m_sequenceManager.ScheduleSyncTask(executeAction);
        }
    }
}
