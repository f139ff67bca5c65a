/*
 * Runs the map chain for the first entry after a level is completed: crown animation, first-appear
 * crown collect, first-fill crown collect, popup queue, then chapter tutorial. Each step's Release
 * schedules the next step on the GameTaskManager. RunSequence switches the raycast blocker on and
 * starts the crown animation. The blocker goes off before the popup queue, on again for the
 * tutorial, and off at the end along with the return to InActive.
 */
using Assets.Scripts.System.Sequences.AnimatedMapCrown;
using Assets.Scripts.System.Sequences.ChapterTutorial;
using Assets.Scripts.System.Sequences.CrownProgressBar;
using Assets.Scripts.System.Sequences.MapPopupWindows;
using Assets.Scripts.System.Sequences.StarsOnMap;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.TaskManager;
using Zenject;

namespace Assets.Scripts.System.SequenceHandlers.LevelCompleteSequence {
    public class FirstEnterLevelCompleteSequenceHandler : BaseSequenceHandler
    {
        private readonly GameTaskManager m_sequenceManager;
        private readonly AnimatedMapCrownSequence m_crownAnimationCheckSequence;
        private readonly MapElementStarsSequence m_mapElementStarsSequence;
        private readonly PopupQueueSequence m_popupQueueSequence;
        private readonly ChapterTutorialSequence m_chapterTutorialSequence;
        private readonly FirstAppearCrownCollectSequence m_firstAppearCrownCollectSequence;
        private readonly FirstFillCrownCollectSequence m_firstFillCrownCollectSequence;
        private readonly EventHolder m_eventHolder;

        [Inject]
        public FirstEnterLevelCompleteSequenceHandler(GameTaskManager gameTaskManager, 
            AnimatedMapCrownSequence animatedMapCrownSequence,
            ChapterTutorialSequence chapterTutorialSequence,
            PopupQueueSequence popupQueueSequence,
            MapElementStarsSequence mapElementStarsSequence,
            FirstAppearCrownCollectSequence firstAppearCrownCollectSequence,
            FirstFillCrownCollectSequence firstFillCrownCollectSequence,
            EventHolder eventHolder) {
            m_sequenceManager = gameTaskManager;
            m_crownAnimationCheckSequence = animatedMapCrownSequence;
            m_popupQueueSequence = popupQueueSequence;
            m_chapterTutorialSequence = chapterTutorialSequence;
            m_mapElementStarsSequence = mapElementStarsSequence;
            m_firstAppearCrownCollectSequence = firstAppearCrownCollectSequence;
            m_firstFillCrownCollectSequence = firstFillCrownCollectSequence;
            m_eventHolder = eventHolder;
        }

        /// <summary>
        /// Resets the status to InActive and initializes all six steps; this runs before
        /// RegisterSequences.
        /// </summary>
        public override void InitializeSequence()
        {
            base.InitializeSequence();

            m_crownAnimationCheckSequence.Initialize();
            m_popupQueueSequence.Initialize();
            m_chapterTutorialSequence.Initialize();
            m_mapElementStarsSequence.Initialize();
            m_firstAppearCrownCollectSequence.Initialize();
            m_firstFillCrownCollectSequence.Initialize();
        }

        /// <summary>
        /// Each += adds a handler, so this must run once per instance or every next step is
        /// scheduled more than once.
        /// </summary>
        public override void RegisterSequences()
        {
            base.RegisterSequences();

            m_crownAnimationCheckSequence.Release += () =>
            {
                RunNewTask(m_firstAppearCrownCollectSequence.Execute);
            };
            
            m_firstAppearCrownCollectSequence.Release += () =>
            {
                RunNewTask(m_firstFillCrownCollectSequence.Execute);
            };
            
            // The blocker is switched off before the popup queue is scheduled, not after it
            // starts.
            m_firstFillCrownCollectSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(false);
                RunNewTask(m_popupQueueSequence.Execute);
            };
            
            // The blocker goes back on as the tutorial step is scheduled.
            m_popupQueueSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(true);
                RunNewTask(m_chapterTutorialSequence.Execute);
            };

            // The blocker is turned off again when this chain ends.
            m_chapterTutorialSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(false);
                // This is the only place where this handler leaves Active.
                m_sequenceStatus = SequenceStatus.InActive;
            };
        }

        /// <summary>
        /// There is no status check, so calling this while Active schedules the crown animation
        /// again. Unlike the other map handlers, the task manager is not cleared first.
        /// </summary>
        public override void RunSequence()
        {
            base.RunSequence();
            
            m_eventHolder.OnSetRaycastBlockerActivity(true);
            RunNewTask(m_crownAnimationCheckSequence.Execute);
        }

        /// <summary>
        /// Only passes the step's Execute to ScheduleSyncTask; the manager decides when it runs.
        /// </summary>
        private void RunNewTask(global::System.Action executeAction)
        {
            m_sequenceManager.ScheduleSyncTask(executeAction);
        }
    }
}
