/*
 * Plays only the two history steps. RunSequence sets Active and starts the history end step. Its
 * Release starts history start, whose Release sets the status back to InActive.
 */
using Assets.Scripts.System.Sequences.GameHistory;
using Zenject;

namespace Assets.Scripts.System.SequenceHandlers.ForcedHistorySequence
{
    public class ForcedHistorySequenceHandler : BaseSequenceHandler
    {
        private readonly GameHistoryEndSequence m_historyEndSequence;
        private readonly GameHistoryStartSequence m_historyStartSequence;
        
        [Inject]
        public ForcedHistorySequenceHandler(GameHistoryEndSequence historyEndSequence,
            GameHistoryStartSequence gameHistoryStartSequence)
        {
            m_historyEndSequence = historyEndSequence;
            m_historyStartSequence = gameHistoryStartSequence;
        }
        
        public override void InitializeSequence()
        {
            base.InitializeSequence();
            
            m_historyEndSequence.Initialize();
            m_historyStartSequence.Initialize();
        }

        public override void RegisterSequences()
        {
            base.RegisterSequences();
            
            m_historyEndSequence.Release += () =>
            {
                RunNewTask(m_historyStartSequence.Execute);
            };

            m_historyStartSequence.Release += () =>
            {
                m_sequenceStatus = SequenceStatus.InActive;
            };
        }

        /// <summary>
        /// There is no status check, so this runs even when the handler is already Active.
        /// </summary>
        public override void RunSequence()
        {
            base.RunSequence();
            RunNewTask(m_historyEndSequence.Execute);
        }
        
        /// <summary>
        /// Calls Execute directly instead of going through a task manager, so each step runs inside
        /// RunSequence or inside the previous step's Release; a null action is skipped.
        /// </summary>
        private void RunNewTask(global::System.Action executeAction)
        {
            executeAction?.Invoke();
        }
    }
}
