/*
 * Runs the in-game UI. On Initialize it builds one InGamePanelStateMachine, then registers and
 * initializes every panel controller in it under the controller's own type. It then hides the main
 * panel roots and enters the common menu and the map state. After that the panel is driven through
 * the application event holder. Scene-switch, chapter-animation and state-switch events each end
 * in one Enter call on the machine, and create and destroy events let other code instantiate and
 * destroy GameObjects through this component. On destroy it unsubscribes those handlers and
 * disposes every registered state.
 */
using UI.Panel.InGamePanel.Controllers.CommonPanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.LevelPanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.MapPanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.MapPanels.CrownCollectPanel;
using UI.Panel.InGamePanel.Controllers.CommonPanels.PuzzlePanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.StarbuildingPanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.TutorialPanel;
using UI.Panel.InGamePanel.Controllers.EventPanels.BagEventPanel;
using UI.Panel.InGamePanel.Controllers.EventPanels.FlowerEventPanel;
using UI.Panel.InGamePanel.Models;
using UI.Panel.InGamePanel.Models.EventModels.BagEventModels;
using UI.Panel.InGamePanel.Models.EventModels.FlowerEventModel;
using UI.Panel.InGamePanel.Models.LevelModels;
using UI.Panel.InGamePanel.Models.PuzzleModels;
using UI.Panel.InGamePanel.Models.MapModels;
using UI.Panel.InGamePanel.Models.StarbuildingModels;
using UI.Panel.InGamePanel.StateMachine;
using UnityEngine;

using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Panel;
using Assets.Scripts.UI.UIAnimations.WildCardAnimation;
using Newtonsoft.Json;

namespace UI.Panel.InGamePanel
{
    public class InGamePanel : Assets.Scripts.UI.Panel.ObjectPanel
    {
        /// <summary>
        /// Each accessor reads through a serialized view model at call time, so the returned
        /// transform or position reflects the element's current placement.
        /// </summary>
        public Transform SkipButtonTransform => m_cardSpotModeViewModel.ButtonSkipCard.transform;
        public Vector3 MatchCounterPosition => m_commonLevelViewModel.CurrentMatchesCount.transform.position;
        public Vector3 PlayerPortraitPosition => m_botModeViewModel.PlayerPortrait.transform.position;
        public Vector3 BotPortraitPosition => m_botModeViewModel.BotPortrait.transform.position;

        /// <summary>
        /// These view models are assigned in the Unity inspector and handed to controllers in
        /// RegisterStateMachine. Several are shared: the common menu view model goes to the
        /// tutorial, menu, level, map, star building and puzzle controllers, and
        /// DeactivateAllMainPanels also uses it.
        /// </summary>
        [Header("Menu View")]
        [SerializeField] private CommonMenuViewModel m_commonMenuViewModel;
        [SerializeField] private MapViewModel m_mapViewViewModel;
        [SerializeField] private StarBuildingViewModel m_starBuildingViewModel;
        [SerializeField] private PuzzleViewModel m_puzzleViewModel;

        [Header("Level View")]
        [SerializeField] private CommonLevelViewModel m_commonLevelViewModel;
        [SerializeField] private BotModeViewModel m_botModeViewModel;
        [SerializeField] private WordsModeViewModel m_wordsModeViewModel;
        [SerializeField] private SiluetsModeViewModel m_siluetsModeViewModel;
        [SerializeField] private OddOneModeViewModel m_oddOneModeViewModel;
        [SerializeField] private CardSpotModeViewModel m_cardSpotModeViewModel;
        
        [Header("Event Related Views")]
        [SerializeField] private BagsEventViewModel m_bagsEventViewModel;
        [SerializeField] private FlowerEventViewModel m_flowersEventViewModel;

        /// <summary>
        /// Created in RegisterStateMachine and null until Initialize runs. Event handlers and
        /// OnDestroy call into it, so they rely on Initialize having run.
        /// </summary>
        private InGamePanelStateMachine m_inGamePanelStateMachine;

        /// <summary>
        /// The menu controller is kept as a field so Initialize can enter it directly rather than
        /// through the machine.
        /// </summary>
        private CommonPanelMenuController m_commonMenuController;
        private CommonPanelLevelController m_commonLevelController;

        public override void Initialize()
        {
            base.Initialize();
            // The machine is built before InitEvents subscribes the handlers that call into it. No
            // event can therefore reach SwitchInGamePanelState while m_inGamePanelStateMachine is
            // still null.
            RegisterStateMachine();
            InitEvents();
            // All five panel tween roots are switched off before any controller is entered.
            DeactivateAllMainPanels();
            // This controller is entered directly, not through the machine, so it never becomes
            // the machine's current state. The Enter<MapPanelController> below, later state
            // switches and ExitAllStates therefore do not exit it.
            m_commonMenuController.Enter();
            m_inGamePanelStateMachine.Enter<MapPanelController>();
        }

        /// <summary>
        /// Unity calls this when the application gains or loses focus. Only on regaining focus are
        /// the energy and map-active notifications raised, and unlike Show, OnMapActive is raised
        /// here whatever the current scene.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
                return;
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChanged();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMapActive();
        }

        /// <summary>
        /// Only the GameObject is deactivated: base.Close is not called and no state is exited.
        /// When the object is active again, the panel shows whatever state it was left in.
        /// </summary>
        public override void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Handlers are removed before the states are disposed.
        /// </summary>
        private void OnDestroy()
        {
            DisposeEvents();
            m_inGamePanelStateMachine.DisposeAllStates();
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchInGamePanelStateEvent += SwitchInGamePanelState;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCreateInGamePanelNewObjectEvent += OnCreateFromPrefab;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCreateInGamePanelNewObjectNoParentEvent += OnCreateFromPrefabNoParent;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyInGamePanelObjectEvent += OnDestroyObject;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChapterSwitchAnimationFinishEvent += OnChapterSwitchAnimationFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchInGameViewSceneEvent += SwitchViewState;
        }

        private void DisposeEvents()
        {
            // When the container instance is null, nothing is unsubscribed.
            if (Singleton<ApplicationContainer>.Instance == null) return;
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchInGamePanelStateEvent -= SwitchInGamePanelState;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCreateInGamePanelNewObjectEvent -= OnCreateFromPrefab;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCreateInGamePanelNewObjectNoParentEvent -= OnCreateFromPrefabNoParent;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyInGamePanelObjectEvent -= OnDestroyObject;
            // OnSwitchInGameViewSceneEvent, subscribed in InitEvents, is also removed in this list.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChapterSwitchAnimationFinishEvent -= OnChapterSwitchAnimationFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchInGameViewSceneEvent -= SwitchViewState;
        }

        /// <summary>
        /// Each controller is registered under the static type it has at the call site and
        /// initialized right after. Because the machine keys states by type, a second controller of
        /// an already registered type would not be stored, but it would still be initialized.
        /// </summary>
        private void RegisterStateMachine()
        {
            m_inGamePanelStateMachine = new InGamePanelStateMachine();
            // This controller is built first because the map, star building and puzzle controllers
            // take it as a constructor argument.
            GamePanelTutorialController gpTutorialController = new GamePanelTutorialController(m_commonMenuViewModel, m_commonLevelViewModel,
                m_botModeViewModel, m_siluetsModeViewModel, m_cardSpotModeViewModel, m_starBuildingViewModel, m_mapViewViewModel, 
                m_puzzleViewModel, m_oddOneModeViewModel);
            
            m_inGamePanelStateMachine.RegisterNewState(gpTutorialController);
            m_inGamePanelStateMachine.InitializeState(gpTutorialController);
            
            m_commonMenuController = new CommonPanelMenuController(m_commonMenuViewModel, m_mapViewViewModel);
            m_inGamePanelStateMachine.RegisterNewState(m_commonMenuController);
            m_inGamePanelStateMachine.InitializeState(m_commonMenuController);

            // The level, map, star building and puzzle controllers receive the state machine
            // itself in addition to their view models.
            m_commonLevelController = new CommonPanelLevelController(m_commonLevelViewModel, m_commonMenuViewModel, m_inGamePanelStateMachine);
            m_inGamePanelStateMachine.RegisterNewState(m_commonLevelController);
            m_inGamePanelStateMachine.InitializeState(m_commonLevelController);

            MapPanelController mapPanelController = new MapPanelController(m_mapViewViewModel, m_commonMenuViewModel, gpTutorialController, m_inGamePanelStateMachine);
            m_inGamePanelStateMachine.RegisterNewState(mapPanelController);
            m_inGamePanelStateMachine.InitializeState(mapPanelController);

            // Uses the crown collect view model nested inside the map view model, not a separately
            // serialized one.
            CrownCollectPanelController crownCollectPanelController = new CrownCollectPanelController(m_mapViewViewModel.CrownCollectViewModel);
            m_inGamePanelStateMachine.RegisterNewState(crownCollectPanelController);
            m_inGamePanelStateMachine.InitializeState(crownCollectPanelController);
            
            StarBuildingPanelController starBuildingPanelController = new StarBuildingPanelController(m_starBuildingViewModel, m_commonMenuViewModel, gpTutorialController, m_inGamePanelStateMachine);
            m_inGamePanelStateMachine.RegisterNewState(starBuildingPanelController);
            m_inGamePanelStateMachine.InitializeState(starBuildingPanelController);

            PuzzlePanelController puzzlePanelController = new PuzzlePanelController(m_puzzleViewModel, m_mapViewViewModel, m_commonMenuViewModel, gpTutorialController, m_inGamePanelStateMachine);
            m_inGamePanelStateMachine.RegisterNewState(puzzlePanelController);
            m_inGamePanelStateMachine.InitializeState(puzzlePanelController);
            
            BotPanelController botPanelController = new BotPanelController(m_botModeViewModel, m_commonLevelViewModel);
            m_inGamePanelStateMachine.RegisterNewState(botPanelController);
            m_inGamePanelStateMachine.InitializeState(botPanelController);

            CardSpotLevelPanelController cardSpotLevelPanelController = new CardSpotLevelPanelController(m_cardSpotModeViewModel);
            m_inGamePanelStateMachine.RegisterNewState(cardSpotLevelPanelController);
            m_inGamePanelStateMachine.InitializeState(cardSpotLevelPanelController);

            OddOneLevelPanelController oddOneLevelPanelController = new OddOneLevelPanelController(m_oddOneModeViewModel);
            m_inGamePanelStateMachine.RegisterNewState(oddOneLevelPanelController);
            m_inGamePanelStateMachine.InitializeState(oddOneLevelPanelController);
            
            SiluetsLevelPanelController siluetsLevelPanelController = new SiluetsLevelPanelController(m_siluetsModeViewModel);
            m_inGamePanelStateMachine.RegisterNewState(siluetsLevelPanelController);
            m_inGamePanelStateMachine.InitializeState(siluetsLevelPanelController);
            
            WordsPanelController wordsPanelController = new WordsPanelController(m_wordsModeViewModel);
            m_inGamePanelStateMachine.RegisterNewState(wordsPanelController);
            m_inGamePanelStateMachine.InitializeState(wordsPanelController);

            BagsEventPanelController bagsEventPanelController = new BagsEventPanelController(m_bagsEventViewModel);
            m_inGamePanelStateMachine.RegisterNewState(bagsEventPanelController);
            m_inGamePanelStateMachine.InitializeState(bagsEventPanelController);

            FlowerEventPanelController flowerEventPanelController = new FlowerEventPanelController(m_flowersEventViewModel);
            m_inGamePanelStateMachine.RegisterNewState(flowerEventPanelController);
            m_inGamePanelStateMachine.InitializeState(flowerEventPanelController);
            
            // The RegisterNewState constraint means this animation controller must derive from
            // InGamePanelState. It is fed the wildcard animation model held by the level view
            // model.
            WildCardAnimationController wildCardAnimationController = new WildCardAnimationController(m_commonLevelViewModel.WildcardAnimationModel);
            m_inGamePanelStateMachine.RegisterNewState(wildCardAnimationController);
            m_inGamePanelStateMachine.InitializeState(wildCardAnimationController);
        }

        private void DeactivateAllMainPanels()
        {
            m_commonMenuViewModel.CommonPanelTween.gameObject.SetActive(false);
            m_commonMenuViewModel.GamePanelTween.gameObject.SetActive(false);
            m_commonMenuViewModel.MapPanelTween.gameObject.SetActive(false);
            m_commonMenuViewModel.PuzzlePanelTween.gameObject.SetActive(false);
            m_commonMenuViewModel.StarBuildingPanelTween.gameObject.SetActive(false);
        }

        /// <summary>
        /// After a chapter switch animation, the panel re-syncs its state with the current scene.
        /// </summary>
        private void OnChapterSwitchAnimationFinish()
        {
            SwitchViewState();
        }

        private void SwitchViewState()
        {
            // Maps the loaded scene to a panel state. For example, CurrentScene ==
            // SceneLoaded.Pazle leads to PuzzlePanelState and then Enter<PuzzlePanelController>,
            // which first exits the machine's current state. Game and any other scene leave the
            // state unchanged, so the level state is entered only through
            // OnSwitchInGamePanelStateEvent.
            switch (Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene)
            {
                case SceneLoaded.Map:
                    SwitchInGamePanelState(InGamePanelStateType.MapPanelState);
                    break;
                case SceneLoaded.Pazle:
                    SwitchInGamePanelState(InGamePanelStateType.PuzzlePanelState);
                    break;
                case SceneLoaded.StarBuilding:
                    SwitchInGamePanelState(InGamePanelStateType.StarBuildingPanelState);
                    break;
                case SceneLoaded.Game:
                default:
                    break;
            }
        }
        
        private void SwitchInGamePanelState(InGamePanelStateType panelState)
        {
            // Values other than the four listed are ignored. Each listed case makes exactly one
            // Enter call on the machine.
            switch (panelState)
            {
                case InGamePanelStateType.MapPanelState:
                    EnterMapState();
                    break;

                case InGamePanelStateType.StarBuildingPanelState:
                    EnterStarBuildingState();
                    break;

                case InGamePanelStateType.PuzzlePanelState:
                    EnterPuzzlePanelState();
                    break;
                
                case InGamePanelStateType.LevelPanelState:
                    EnterLevelState();
                    break;

                default:
                    break;
            }
        }

        private void EnterLevelState()
        {
            m_inGamePanelStateMachine.Enter<CommonPanelLevelController>();
        }

        private void EnterMapState()
        {
            m_inGamePanelStateMachine.Enter<MapPanelController>();
        }
        
        private void EnterStarBuildingState()
        {
            m_inGamePanelStateMachine.Enter<StarBuildingPanelController>();
        }

        private void EnterPuzzlePanelState()
        {
            m_inGamePanelStateMachine.Enter<PuzzlePanelController>();
        }

        public void SkipPuzzleButtonAction()
        {
            // Only raises the event; any handling belongs to its subscribers.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipPuzzleButtonAction();
        }
        
        /// <summary>
        /// The create handlers return the new instance to the event's invoker. They use Unity's
        /// Instantiate on this component, and this variant takes position, rotation and parent from
        /// the caller.
        /// </summary>
        private GameObject OnCreateFromPrefab(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Instantiate(prefab, position, rotation, parent);
        }

        private GameObject OnCreateFromPrefabNoParent(GameObject prefab)
        {
            return Instantiate(prefab);
        }
        
        private void OnDestroyObject(GameObject objectToDestroy)
        {
            // Unity's Destroy removes the object at the end of the current frame, not immediately.
            Destroy(objectToDestroy);
        }

        public override void Show()
        {
            base.Show();
            // Map-active is raised on Show only while the map scene is current.
            if (Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene == SceneLoaded.Map)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnMapActive();
            }
        }
    }
}
