/*
 * Starts the level tutorial, or a hint when no tutorial ends up active, and then raises Release
 * straight away without waiting for either. RegisterLevelData and RegisterTutorialHandler must
 * both be called before Execute. When tutorials are disabled or the level is a Cardspot level, the
 * handler is not used at all.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelTutorial
{
    public class PreLevelTutorialSequence : ILevelSequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private TutorialLevelHandler m_tutorialLevelHandler;
        private LevelDataModel m_levelDataModel;

        public void Initialize()
        {
            
        }

        public void RegisterLevelData(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
        }
        
        public void RegisterTutorialHandler(TutorialLevelHandler tutorialLevelHandler)
        {
            m_tutorialLevelHandler = tutorialLevelHandler;
        }
        
        public void Execute()
        {
            PlayLevelTutorial();
            Release?.Invoke();
        }

        private void PlayLevelTutorial()
        {
            if(!Singleton<ApplicationContainer>.Instance.IsTutorialEnabled || m_levelDataModel.IsCardspot)
                return;
            
            m_tutorialLevelHandler.TriggerTutorialStart();

            // The hint is shown only when IsTutorActive is false after TriggerTutorialStart.
            if(m_tutorialLevelHandler.IsTutorActive)
                return;
                            
            m_tutorialLevelHandler.ShowHintHelp();
       }
    }
}
