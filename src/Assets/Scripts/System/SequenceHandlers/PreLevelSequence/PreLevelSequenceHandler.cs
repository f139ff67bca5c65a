/*
 * Runs the steps shown before a level starts: bot preview, pre-level boosters, game events, then
 * the pre-level tutorial. RegisterLevelData must be called first, because it hands the level data
 * to the steps and stores it for SetLevelTimer. RunSequence then pauses the level timer, switches
 * the level button off and schedules the bot preview. Each step's Release schedules the next step
 * on the GameTaskManager. The tutorial's Release resumes the timer, switches the button back on
 * and returns the status to InActive.
 */
using System;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Sequences.PreLevelSequences;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelBotPreview;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelBoosters;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelDoubleScore;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelGameEvents;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelTutorial;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelWildCardPreview;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.TaskManager;

namespace Assets.Scripts.System.SequenceHandlers.PreLevelSequence
{
    public class PreLevelSequenceHandler : BaseSequenceHandler
    {
        private readonly GameTaskManager m_gameTaskManager;
        private readonly BotPreviewLevelSequence m_botPreviewLevelSequence;
        private readonly DoubleScoreWindowSequence m_doubleScoreWindowSequence;
        private readonly GameEventsLevelSequence m_gameEventsLevelSequence;
        private readonly PreLevelTutorialSequence m_preLevelTutorialSequence;
        private readonly WildCardPreviewSequence m_wildCardPreviewSequence;
        private readonly PreLevelBoostersSequence m_preLevelBoostersSequence;
        private readonly EventHolder m_eventHolder;

        /// <summary>
        /// Set by RegisterLevelData and null until then, in which case SetLevelTimer throws a
        /// NullReferenceException.
        /// </summary>
        private LevelDataModel m_levelDataModel;
        private LevelModel m_levelModel;
        
        public PreLevelSequenceHandler(GameTaskManager gameTaskManager, BotPreviewLevelSequence botPreviewLevelSequence, DoubleScoreWindowSequence doubleScoreWindowSequence,
            GameEventsLevelSequence gameEventsLevelSequence, PreLevelTutorialSequence preLevelTutorialSequence, WildCardPreviewSequence wildCardPreviewSequence,
            EventHolder eventHolder, PreLevelBoostersSequence preLevelBoostersSequence)
        {
            m_gameTaskManager = gameTaskManager;
            m_botPreviewLevelSequence = botPreviewLevelSequence;
            m_doubleScoreWindowSequence = doubleScoreWindowSequence;
            m_gameEventsLevelSequence = gameEventsLevelSequence;
            m_preLevelTutorialSequence = preLevelTutorialSequence;
            m_wildCardPreviewSequence = wildCardPreviewSequence;
            m_preLevelBoostersSequence = preLevelBoostersSequence;
            m_eventHolder = eventHolder;
        }

        public override void InitializeSequence()
        {
            base.InitializeSequence();
            
            m_botPreviewLevelSequence.Initialize();
            m_doubleScoreWindowSequence.Initialize();
            m_gameEventsLevelSequence.Initialize();
            m_preLevelTutorialSequence.Initialize();
            m_wildCardPreviewSequence.Initialize();
            m_preLevelBoostersSequence.Initialize();
        }

        /// <summary>
        /// Must be called before RunSequence. Every step receives the same model instance that is
        /// stored here.
        /// </summary>
        public void RegisterLevelData(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
            
            m_botPreviewLevelSequence.RegisterLevelData(levelDataModel);
            m_doubleScoreWindowSequence.RegisterLevelData(levelDataModel);
            m_gameEventsLevelSequence.RegisterLevelData(levelDataModel);
            m_preLevelTutorialSequence.RegisterLevelData(levelDataModel);
            m_wildCardPreviewSequence.RegisterLevelData(levelDataModel);
            m_preLevelBoostersSequence.RegisterLevelData(levelDataModel);
        }

        /// <summary>
        /// Forwarded only to the tutorial step.
        /// </summary>
        public void RegisterCurrentTutorial(TutorialLevelHandler tutorialLevelHandler)
        {
            m_preLevelTutorialSequence.RegisterTutorialHandler(tutorialLevelHandler);
        }

        /// <summary>
        /// Each += adds another handler, so this must run once per instance; repeated calls would
        /// schedule each next step several times.
        /// </summary>
        public override void RegisterSequences()
        {
            base.RegisterSequences();

            // This handler first switches the raycast blocker on here, after the bot preview
            // releases; RunSequence does not touch the blocker.
            m_botPreviewLevelSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(true);
                RunNewTask(m_preLevelBoostersSequence.Execute);
            };
            m_preLevelBoostersSequence.Release += () =>
            {
                RunNewTask(m_gameEventsLevelSequence.Execute);
            };
            
            // The blocker goes off before the tutorial step is scheduled.
            m_gameEventsLevelSequence.Release += () =>
            {
                m_eventHolder.OnSetRaycastBlockerActivity(false);
                RunNewTask(m_preLevelTutorialSequence.Execute);
            };

            // Undoes RunSequence: SetLevelTimer(true) makes IsPause false, and the level button is
            // switched back on.
            m_preLevelTutorialSequence.Release += () =>
            {
                SetLevelTimer(true);
                m_eventHolder.OnSwitchLevelButtonActivity(true);
                m_sequenceStatus = SequenceStatus.InActive;
            };
        }

        /// <summary>
        /// Only CanBeStarted passes, so ActivateSequence must be called before each run; a call
        /// while Active or InActive is ignored.
        /// </summary>
        public override void RunSequence()
        {
            if (m_sequenceStatus != SequenceStatus.CanBeStarted)
                return;

            base.RunSequence();

            m_gameTaskManager.Clear();
            // SetLevelTimer(false) sets IsPause to true, which holds the level timer until the
            // tutorial step releases.
            SetLevelTimer(false);
            m_eventHolder.OnSwitchLevelButtonActivity(false);
            RunNewTask(m_botPreviewLevelSequence.Execute);
        }

        private void RunNewTask(Action executeAction)
        {
            m_gameTaskManager.ScheduleSyncTask(executeAction);
        }

        /// <summary>
        /// Inverts the flag: active true gives IsPause false, and active false gives IsPause true.
        /// </summary>
        private void SetLevelTimer(bool active)
        {
            m_levelDataModel.IsPause = !active;
        }
    }
}
