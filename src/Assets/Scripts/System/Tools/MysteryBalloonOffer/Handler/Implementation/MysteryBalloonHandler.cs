/*
 * Decides when a mystery balloon popup is shown, hidden or closed, reacting to scene loads,
 * tutorial events and the recharge controller's schedule end. Initialize must run first: it reads
 * the XML config, hands it to the controllers, then subscribes to events, which Dispose removes
 * again. Every trigger funnels into TryShowOffer, which asks the availability controller for the
 * balloon type valid on the current scene and records it as active. It then fills the shared popup
 * runtime data and either unhides a cached popup for that type or instantiates a new one. Popups
 * are cached per type, so a hidden one is resumed rather than recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.RuntimeData;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using CancellationToken = System.Threading.CancellationToken;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Handler.Implementation
{
    public sealed class MysteryBalloonHandler : IDisposable
    {
        private const string CONFIG_NAME = "mystery_balloon_offer";
        private const float OFFER_SECONDS_DELAY = 0f;
        
        private readonly IMysteryBalloonColorController m_colorController;
        private readonly IMysteryBalloonRewardController m_rewardController;
        private readonly IMysteryBalloonRechargeController m_rechargeController;
        private readonly IMysteryBalloonProgressController m_progressController;
        private readonly IMysteryBalloonAvailabilityController m_availabilityController;
        
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly FileManager m_fileManager;
        private readonly EventHolder m_eventHolder;
        private readonly DiContainer m_diContainer;
        private readonly GlobalConst m_globalConst;
        private readonly MysteryBalloonPopupRuntimeData m_mysteryBalloonPopupRuntimeData;
        
        private MysteryBalloonConfigurationData m_configuration;
        /// <summary>
        /// None means no balloon counts as showing; PauseBalloon and CloseCurrentBalloon reset it
        /// to None, which lets a later TryShowOffer show the same type again.
        /// </summary>
        private MysteryBalloonType m_currentlyActiveBalloon;
        
        /// <summary>
        /// At most one popup per balloon type. Entries stay while a popup is hidden, so
        /// DelayOfferShow can unhide it instead of instantiating another; only CloseCurrentBalloon
        /// removes them.
        /// </summary>
        private readonly Dictionary<MysteryBalloonType, MysteryBalloonPopup> m_activeBalloons = new ();
        /// <summary>
        /// Starting one of these tutorials does not hide the offer; it becomes a reason to try
        /// showing it instead.
        /// </summary>
        private IReadOnlyList<string> m_tutorialNamesToIgnore;
        
        public MysteryBalloonType CurrentActiveBaloon => m_currentlyActiveBalloon;
        
        public MysteryBalloonHandler(
            IMysteryBalloonColorController colorController,
            IMysteryBalloonRewardController rewardController,
            IMysteryBalloonRechargeController rechargeController,
            IMysteryBalloonProgressController progressController,
            IMysteryBalloonAvailabilityController availabilityController,
            FeatureConfigManager featureConfigManager,
            FileManager fileManager,
            EventHolder eventHolder,
            DiContainer diContainer,
            MysteryBalloonPopupRuntimeData mysteryBalloonPopupRuntimeData,
            GlobalConst globalConst)
        {
            m_colorController = colorController;
            m_rewardController = rewardController;
            m_rechargeController = rechargeController;
            m_progressController = progressController;
            m_availabilityController = availabilityController;
            m_featureConfigManager = featureConfigManager;
            m_fileManager = fileManager;
            m_eventHolder = eventHolder;
            m_diContainer = diContainer;
            m_globalConst = globalConst;
            m_mysteryBalloonPopupRuntimeData = mysteryBalloonPopupRuntimeData;
        }
        
        public void Initialize()
        {
            m_tutorialNamesToIgnore = new List<string>()
            {
                m_globalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE
            };
            
            // Configuration must be loaded before the controllers, because three of them receive
            // m_configuration. Events are registered last, so no handler runs against an
            // unconfigured controller.
            InitializeConfiguration();
            InitializeControllers();
            RegisterEvents();
        }

        public void CloseBalloon()
        {
            CloseCurrentBalloon();
        }

        /// <summary>
        /// Starts recharging whichever type is active. The OnScheduleFinished subscription later
        /// calls TryShowOffer again.
        /// </summary>
        public void TriggerBalloonRecharge()
        {
            m_rechargeController.StartRecharging(m_currentlyActiveBalloon);
        }

        /// <summary>
        /// Generates a new reward before applying it and opening the claim window. The popup
        /// mediator calls this after it calls TriggerBalloonRecharge.
        /// </summary>
        public void TriggerBalloonReward()
        {
            m_rewardController.GenerateNextReward();
            m_rewardController.ApplyCurrentReward();
            m_rewardController.TriggerRewardClaimWindow();
        }

        public void Dispose()
        {
            m_progressController.Dispose();
            DeRegisterEvents();
        }

        /// <summary>
        /// Only plays the hide animation. The popup stays cached in m_activeBalloons, so a later
        /// show resumes it.
        /// </summary>
        private void HideCurrentlyActiveOffer()
        {
            PauseBalloon();
        }
        
        /// <summary>
        /// Starting an ignored tutorial re-evaluates the offer; starting any other tutorial hides
        /// it.
        /// </summary>
        private void OnTutorialStartTrigger(string tutorialName)
        {
            if (m_tutorialNamesToIgnore.Contains(tutorialName))
            {
                TryShowOffer();
                return;
            }
            
            HideCurrentlyActiveOffer();
        }

        private void RegisterEvents()
        {
            m_rechargeController.OnScheduleFinished += TryShowOffer;
            SceneManager.sceneLoaded += OnSceneLoaded;
            
            m_eventHolder.OnFinishedTutorialEvent += TryShowOffer;
            m_eventHolder.OnStartedTutorialEvent += OnTutorialStartTrigger;
            m_eventHolder.OnSwitchObjectsForTutorialEvent += OnTutorialNextStepTrigger;
            m_eventHolder.OnShowTutorialEvent += OnShowTutorialEvent;
        }

        /// <summary>
        /// Every tutorial step switch re-evaluates the offer, whatever its arguments.
        /// </summary>
        private void OnTutorialNextStepTrigger(string name, int index, bool isActive)
        {
            TryShowOffer();
        }

        /// <summary>
        /// The offer may show only while the wait-for-complete-puzzle tutorial is the active one;
        /// any other shown tutorial hides it.
        /// </summary>
        private void OnShowTutorialEvent(TutorialData obj)
        {
            TutorialController controller = Singleton<ApplicationContainer>.Instance.TutorialController;
            if (controller.IsActive && 
                controller.CurrentTutorialName == m_globalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE)
            {
                TryShowOffer();
                return;
            }
            
            HideCurrentlyActiveOffer();
        }

        /// <summary>
        /// Mirrors RegisterEvents one for one. SceneManager.sceneLoaded is static, so a handler
        /// left attached there would keep this instance reachable after Dispose.
        /// </summary>
        private void DeRegisterEvents()
        {
            m_rechargeController.OnScheduleFinished -= TryShowOffer;
            SceneManager.sceneLoaded -= OnSceneLoaded;

            m_eventHolder.OnFinishedTutorialEvent -= TryShowOffer;
            m_eventHolder.OnStartedTutorialEvent -= OnTutorialStartTrigger;
            m_eventHolder.OnShowTutorialEvent -= OnShowTutorialEvent;
            m_eventHolder.OnSwitchObjectsForTutorialEvent -= OnTutorialNextStepTrigger;
        }
        
        /// <summary>
        /// Does nothing until the application container and its controller exist. Otherwise it
        /// always hides first, then schedules a show only on the puzzle and star-building scenes;
        /// any other scene leaves the offer hidden.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (Singleton<ApplicationContainer>.Instance == null ||
                Singleton<ApplicationContainer>.Instance.ApplicationController == null)
            {
                return;
            }
            
            HideCurrentlyActiveOffer();
            
            SceneLoaded scencLoaded = Singleton<ApplicationContainer>.Instance.ApplicationController
                .CurrentScene;
            if (scencLoaded == SceneLoaded.Pazle ||
                scencLoaded == SceneLoaded.StarBuilding)
            {
                StartShowSequence().Forget();
            }
        }
        
        private async UniTask StartShowSequence()
        {
            // The value is in milliseconds: 800 gives a 0.8 s wait after the scene load before
            // TryShowOffer runs.
            int startSeconds = 800;
            TimeSpan waitTime = TimeSpan.FromMilliseconds(startSeconds);
            
            await UniTask.Delay(waitTime);
            TryShowOffer();
        }
        
        private void TryShowOffer()
        {
            // When the offer is unavailable, the active type and any visible popup are left as
            // they are.
            if (!m_availabilityController.IsOfferAvailable())
            {
                return;
            }
            
            MysteryBalloonType mysteryBalloonType = m_availabilityController.GetValidOfferOnThisScene();
            // Switching types, for example from a visible PuzzleBalloon to StarBuildingBalloon,
            // hides the old popup first. That popup stays cached under its own type.
            if (m_currentlyActiveBalloon != MysteryBalloonType.None && 
                m_currentlyActiveBalloon != mysteryBalloonType)
            {
                HideCurrentlyActiveOffer();
            }
            
            // A recharging type is never shown. The return happens before the active type is set,
            // so the recharge-finished callback can show it later.
            if (m_rechargeController.IsCurrentBalloonRecharging(mysteryBalloonType))
            {
                return;
            }
            
            // A type that is already active is not shown twice. Any repeated trigger on the same
            // scene returns here.
            if (m_currentlyActiveBalloon == mysteryBalloonType)
            {
                return;
            }
            
            // Set before the asynchronous show starts, so triggers arriving during the awaits
            // return at the check above instead of starting a second show.
            m_currentlyActiveBalloon = mysteryBalloonType;
            DelayOfferShow().Forget();
        }

        private async UniTask DelayOfferShow()
        {
            // Prepares the next colour before fetching its sprite. The runtime data is filled
            // before any popup is created, because the popup mediator reads the sprites, speed and
            // spawn position from it when it initializes.
            m_colorController.PrepareNextColor();
            m_mysteryBalloonPopupRuntimeData.BalloonSpritePayload = await m_colorController.GetNextBalloonSprite();
            m_mysteryBalloonPopupRuntimeData.BalloonSpeed = GetCurrentBalloonSpeed();
            m_mysteryBalloonPopupRuntimeData.NextSpawnPosition = m_colorController.GetNextSpawnPosition();
            
            int startTs = 0;
            TimeSpan waitTime = TimeSpan.FromSeconds(startTs);

            await UniTask.Delay(waitTime);
            // A cached popup for the type is unhidden. Otherwise a new one is instantiated, and
            // the Add in CreateNewBalloon cannot meet a duplicate key.
            if (m_activeBalloons.ContainsKey(m_currentlyActiveBalloon))
            {
                ResumeBalloon();
                return;
            }
            
            CreateNewBalloon();
        }
        
        /// <summary>
        /// Linear scan; the first matching entry wins. The mediator multiplies the result by
        /// NumberOfMoves to get the path duration, so a missing entry yields a zero-length
        /// animation.
        /// </summary>
        private float GetCurrentBalloonSpeed()
        {
            foreach (MysteryBalloonData balloonData in m_configuration.AvailableBalloons)
            {
                if (balloonData.BalloonType == m_currentlyActiveBalloon)
                {
                    return balloonData.BalloonSpeed;
                }
            }

            return 0;
        }

        #region Init
        
        private void InitializeConfiguration()
        {
            string configFilePath = m_featureConfigManager.GetFileXmlPath(CONFIG_NAME, false);
            m_configuration = m_fileManager.ReadXMLMysteryBalloonOffer(configFilePath);
        }
        
        private void InitializeControllers()
        {
            m_rewardController.Initialize(m_configuration);
            m_rechargeController.Initialize(m_configuration);
            m_progressController.Initialize();
            m_availabilityController.Initialize(m_configuration);
        }

        #endregion

        #region UI Cycle

        /// <summary>
        /// Availability is checked again because it may have changed during the awaits in
        /// DelayOfferShow. A failed check clears the active type, so a later trigger can retry.
        /// </summary>
        private void CreateNewBalloon()
        {
            if (!m_availabilityController.IsOfferAvailable())
            {
                m_currentlyActiveBalloon = MysteryBalloonType.None;
                return;
            }
            
            string path = m_globalConst.UIMysteryBalloonPopupPath;
            // Instantiated through the DI container, so the popup's dependencies are injected. It
            // is parented under the UI controller's Effects layer.
            MysteryBalloonPopup mysteryBalloonPopup = m_diContainer.InstantiatePrefabResourceForComponent<MysteryBalloonPopup>(path, Singleton<ApplicationContainer>.Instance.UIController.Effects);
            
            mysteryBalloonPopup.Initialize();
            // Dictionary.Add throws on an existing key. Callers reach this only after
            // DelayOfferShow found no entry for the type.
            m_activeBalloons.Add(m_currentlyActiveBalloon, mysteryBalloonPopup);
        }
        
        /// <summary>
        /// Permanently removes the active popup and clears the active type. After this, the next
        /// show for the type builds a fresh popup.
        /// </summary>
        private void CloseCurrentBalloon()
        {
            if (!m_activeBalloons.TryGetValue(m_currentlyActiveBalloon, out MysteryBalloonPopup mysteryBalloonPopup))
            {
                return;
            }

            // A popup whose Unity object was destroyed compares equal to null. Its entry is still
            // removed, so it is not resumed later.
            if (mysteryBalloonPopup == null)
            {
                m_activeBalloons.Remove(m_currentlyActiveBalloon);
                m_currentlyActiveBalloon = MysteryBalloonType.None;
                return;
            }
            
            mysteryBalloonPopup.Dispose();
            mysteryBalloonPopup.Close();

            m_activeBalloons.Remove(m_currentlyActiveBalloon);
            m_currentlyActiveBalloon = MysteryBalloonType.None;
        }
        
        /// <summary>
        /// The indexer throws if no entry exists; the only caller checks ContainsKey first. A popup
        /// that is already visible is left untouched.
        /// </summary>
        private void ResumeBalloon()
        {
            if (!m_availabilityController.IsOfferAvailable())
            {
                m_currentlyActiveBalloon = MysteryBalloonType.None;
                return;
            }
            
            MysteryBalloonPopup mysteryBalloonPopup = m_activeBalloons[m_currentlyActiveBalloon];
            if (!mysteryBalloonPopup.IsHidden)
            {
                return;
            }

            mysteryBalloonPopup.TriggerUnHideAnimation();
        }

        /// <summary>
        /// The active type is reset only when a hide animation actually starts. With no cached
        /// popup, or one already hidden, the active type stays as it is.
        /// </summary>
        private void PauseBalloon()
        {
            if (!m_activeBalloons.TryGetValue(m_currentlyActiveBalloon, out MysteryBalloonPopup mysteryBalloonPopup))
            {
                return;
            }
            
            if (mysteryBalloonPopup.IsHidden)
            {
                return;
            }

            mysteryBalloonPopup.TriggerHideAnimation();
            m_currentlyActiveBalloon = MysteryBalloonType.None;
        }
        #endregion
    }
}
