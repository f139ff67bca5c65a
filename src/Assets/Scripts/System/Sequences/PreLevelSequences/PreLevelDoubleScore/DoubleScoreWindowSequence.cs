/*
 * Shows the x2 double-score window before a level whose model has IsDoubleScore set, and raises
 * Release from the window's callback. For other levels, Execute raises Release immediately. The
 * level model must be registered before Execute.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelDoubleScore
{
    public class DoubleScoreWindowSequence : ILevelSequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private readonly EventHolder m_eventHolder;
        
        private LevelDataModel m_levelDataModel;
        
        public DoubleScoreWindowSequence(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }
        
        public void Initialize()
        {
            
        }
        
        public void RegisterLevelData(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
        }

        public void Execute()
        {
            // A true result means Release is deferred to the window callback, so it must not be
            // raised here as well.
            if(IsDoubleScorePreviewNeeded())
                return;
            
            Release?.Invoke();
        }

        private bool IsDoubleScorePreviewNeeded()
        {
            if(!m_levelDataModel.IsDoubleScore)
                return false;
            
            m_eventHolder.OnShowX2Window(() =>
            {
                Release?.Invoke();
            });
            
            return true;
        }
    }
}
