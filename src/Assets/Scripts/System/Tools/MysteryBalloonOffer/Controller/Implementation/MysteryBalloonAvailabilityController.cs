/*
 * Decides whether a mystery balloon offer may be shown right now, and which balloon kind fits the
 * current scene. IsOfferAvailable joins four checks with short-circuit AND: the configuration
 * flag, the tutorial state, the current scene and the royal check. The tutorial controller and
 * current scene are read live from the ApplicationContainer singleton on each call. Initialize has
 * to run before IsOfferAvailable, because the configuration is read from it.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Implementation
{
    public sealed class MysteryBalloonAvailabilityController : IMysteryBalloonAvailabilityController
    {
        private readonly GlobalConst m_globalConst;
        private MysteryBalloonConfigurationData m_configuration;

        public MysteryBalloonAvailabilityController(GlobalConst globalConst)
        {
            m_globalConst = globalConst;
        }
        
        /// <summary>
        /// If this has not been called, m_configuration is still null and IsAvailableByConfig
        /// throws NullReferenceException.
        /// </summary>
        public void Initialize(MysteryBalloonConfigurationData configuration)
        {
            m_configuration = configuration;
        }
        
        public bool IsOfferAvailable()
        {
            // Because of short-circuit evaluation, the configuration is checked first. The
            // tutorial and scene checks run only when the flag is set.
            return IsAvailableByConfig()
                   && IsAvailableByTutor()
                   && IsAvailableByScene()
                   && IsAvailableByRoyal();
        }

        /// <summary>
        /// Maps the current scene to a balloon kind: Pazle gives PuzzleBalloon and StarBuilding
        /// gives StarBuildingBalloon. Map, Game, None and any other scene give None.
        /// </summary>
        public MysteryBalloonType GetValidOfferOnThisScene()
        {
            switch (Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene)
            {
                case Application.SceneLoaded.Pazle:
                    return MysteryBalloonType.PuzzleBalloon;
                case Application.SceneLoaded.StarBuilding:
                    return MysteryBalloonType.StarBuildingBalloon;
                case Application.SceneLoaded.Map:
                case Application.SceneLoaded.Game:
                case Application.SceneLoaded.None:
                default:
                    return MysteryBalloonType.None;
            }
        }

        private bool IsAvailableByConfig()
        {
            return m_configuration.IsOfferAvailable;
        }

        /// <summary>
        /// Passes when no tutorial is active. It also passes during the wait-for-complete-puzzle
        /// tutorial, and during the star-building all-tasks-complete tutorial once its step index
        /// is above 0. For example, that star-building tutorial at step 0 returns false, while at
        /// step 1 it returns true.
        /// </summary>
        private bool IsAvailableByTutor()
        {
            var tutorialController = Singleton<ApplicationContainer>.Instance.TutorialController;
            var isAnyTutorialActive = tutorialController.IsActive;
            var isPuzzleCollectioningCompletionStage =
                tutorialController.CurrentTutorialName == m_globalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE;
            var isStarBuildingCompletionStage =
                tutorialController.CurrentTutorialName == m_globalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE
                && tutorialController.CurrentTutorialStepIndex > 0;
            
            return !isAnyTutorialActive || isPuzzleCollectioningCompletionStage || isStarBuildingCompletionStage;
        }

        private bool IsAvailableByScene()
        {
            var currentScene = Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene;
            // Only Game, Map and None are excluded, so any other scene passes. That is the same
            // set for which GetValidOfferOnThisScene returns None.
            var isLegalSceneToRun = currentScene != SceneLoaded.Game
                                    && currentScene != SceneLoaded.Map
                                    && currentScene != SceneLoaded.None;

            return isLegalSceneToRun;
        }

        private bool IsAvailableByRoyal()
        {
            return true;
        }
    }
}
