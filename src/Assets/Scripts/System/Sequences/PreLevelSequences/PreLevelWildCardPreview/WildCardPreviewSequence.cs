/*
 * Plays the wildcard's default animation before a level whose model has IsActiveWildcard set, and
 * raises Release from the animation's callback. Otherwise, Execute releases at once.
 * RegisterLevelData must come first.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelWildCardPreview
{
    public class WildCardPreviewSequence : ILevelSequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private readonly EventHolder m_eventHolder;

        private LevelDataModel m_levelDataModel;

        public WildCardPreviewSequence(EventHolder eventHolder)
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
            // Returning on true keeps Release from firing before the animation finishes.
            if(IsWildCardPreviewNeeded())
                return;
            
            Release?.Invoke();
        }

        private bool IsWildCardPreviewNeeded()
        {
            if(!m_levelDataModel.IsActiveWildcard)
                return false;
            
            // The boosters sequence calls this with null, but here the callback drives Release.
            m_eventHolder.PlayWildcardDefaultAnimation(() =>
            {
                Release?.Invoke();
            });
            
            return true;
        }
    }
}
