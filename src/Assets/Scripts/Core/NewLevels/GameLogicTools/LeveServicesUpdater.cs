/*
 * Owns the per-level gameplay services and drives them each frame from one place. Each service is
 * built on demand by its injected Zenject factory. Level setup code calls the Init methods for the
 * features a level uses; each one creates a service, and some also pass it level data or call its
 * own initializer. Tick forwards the frame to whichever of its ticked services exist, in a fixed
 * order, so a feature whose Init was never called is skipped. Dispose releases the created
 * services at teardown.
 */
using System;
using Assets.Scripts.Core.NewLevels.LevelADS;
using Assets.Scripts.System.DataBase.Models.Level;
using Core.NewLevels.GameLogictTools;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    /// <summary>
    /// When bound through its interfaces, Zenject calls Tick once per frame and calls Dispose when
    /// the owning context is destroyed.
    /// </summary>
    public class LeveServicesUpdater : ITickable , IDisposable
    {
        /// <summary>
        /// Each service field starts null and is set only by its Init method. Each paired factory
        /// field is set once in the constructor and is what that Init method calls.
        /// </summary>
        private LevelIsMovingService m_levelIsMovingService;
        private LevelIsMovingService.FactoryMovingService m_factoryMovingService;

        private LevelDrugService m_levelDrugService;
        private LevelDrugService.FactoryDrugItemService m_factoryDrugItemService;

        private LevelBombService m_levelBombService;
        private LevelBombService.FactoryLevelBombService m_factoryLevelBombService;

        private LevelTransformService m_levelTransformService;
        private LevelTransformService.FactoryTransformService m_factoryTransformService;

        private BotLogicService m_botLogicService;
        private BotLogicService.FactoryBotLogicService m_factoryBotLogicService;

        private LevelMemoriesService m_levelMemoriesService;
        private LevelMemoriesService.FactoryLevelMemoriesService m_factoryLevelMemoriesService;

        
        private CardSpotService m_cardSpotService;
        private CardSpotService.FactoryCardSpotService m_factoryCardSpotService;

        private CardSpotAnimationServic m_cardSpotAnimationServic;
        private CardSpotAnimationServic.FactoryCardSpotAnimationServic m_factoryCardSpotAnimationServic;

        private TrainMovinService m_trainMovinService;
        /// <summary>
        /// The associative series service is created and disposed here, but Tick does not call it.
        /// </summary>
        private AssociativeSeriesService m_associativeSeriesService;
        private AssociativeSeriesService.FactoryAssociativeSeriesService m_factoryAssociativeSeriesService;
        private TrainMovinService.FactoryTrainMovinService m_factoryTrainMovingService;

        private MagneteService m_magneteService;
        private MagneteService.FactoryMagneteService m_factoryMagneteService;



        private LevelAdsService m_levelAdsServic;
        private LevelAdsService.FactoryAdsService m_factoryLevelAdsService;

        /// <summary>
        /// Only stores the factories. No service exists until its Init method runs, so Tick does
        /// nothing for a feature until then.
        /// </summary>
        public LeveServicesUpdater(LevelIsMovingService.FactoryMovingService factoryMovingService, LevelDrugService.FactoryDrugItemService factoryDrugItemService,
           LevelBombService.FactoryLevelBombService factoryLevelBombService, LevelTransformService.FactoryTransformService factoryTransformService,
           BotLogicService.FactoryBotLogicService factoryBotLogicService, LevelMemoriesService.FactoryLevelMemoriesService factoryLevelMemoriesService,
           CardSpotService.FactoryCardSpotService factoryCardSpotService, CardSpotAnimationServic.FactoryCardSpotAnimationServic factoryCardSpotAnimationServic, TrainMovinService.FactoryTrainMovinService factoryTrainMovinService,
           MagneteService.FactoryMagneteService factoryMagneteService, AssociativeSeriesService.FactoryAssociativeSeriesService factoryAssociativeSeriesService,
           LevelAdsService.FactoryAdsService factoryLevelAdsService)
        {
            m_factoryMovingService = factoryMovingService;
            m_factoryDrugItemService = factoryDrugItemService;
            m_factoryLevelBombService = factoryLevelBombService;
            m_factoryTransformService = factoryTransformService;
            m_factoryBotLogicService = factoryBotLogicService;
            m_factoryLevelMemoriesService = factoryLevelMemoriesService;
            m_factoryCardSpotService = factoryCardSpotService;
            m_factoryCardSpotAnimationServic = factoryCardSpotAnimationServic;
            m_factoryTrainMovingService = factoryTrainMovinService;
            m_factoryMagneteService = factoryMagneteService;
            m_factoryAssociativeSeriesService = factoryAssociativeSeriesService;
            m_factoryLevelAdsService = factoryLevelAdsService;
        }

        /// <summary>
        /// The null checks make features optional: a level that never called InitBombService keeps
        /// a null m_levelBombService, so the bomb step is skipped. The order below is the order in
        /// which services update within a frame.
        /// </summary>
        public void Tick()
        {
            if (m_levelIsMovingService != null)
            {
                m_levelIsMovingService.Tick();
            }
            if (m_levelDrugService != null)
            {
                m_levelDrugService.Tick();
            }

            if (m_levelBombService != null)
            {
                m_levelBombService.Tick();
            }

            if (m_levelTransformService != null)
            {
                m_levelTransformService.Tick();
            }

            if (m_botLogicService != null)
            {
                m_botLogicService.Tick();
            }

            if (m_levelMemoriesService != null)
            {
                m_levelMemoriesService.Tick();
            }

            if (m_cardSpotService != null)
            {
                m_cardSpotService.Tick();
            }

            if (m_cardSpotAnimationServic != null)
            {
                m_cardSpotAnimationServic.Tick();
            }

            if (m_trainMovinService != null)
            {
                m_trainMovinService.Tick();
            }

            if (m_magneteService != null)
            {
                m_magneteService.Tick();
            }

            if (m_levelAdsServic != null)
            {
                m_levelAdsServic.Tick();
            }
        }

        /// <summary>
        /// Replaces the field with a newly created service on each call.
        /// </summary>
        public void InitIsMovingService()
        {
            m_levelIsMovingService = m_factoryMovingService.Create();
        }

        /// <summary>
        /// Unlike the other Init methods, this one reuses an existing drug service and only runs
        /// Initialize again. Calling it twice gives one instance that has been initialized twice.
        /// </summary>
        public void InitDrugItemService()
        {
            if (m_levelDrugService == null)
            {
                m_levelDrugService = m_factoryDrugItemService.Create();
            }

            m_levelDrugService.Initialize();


        }

        public void InitBombService()
        {
            m_levelBombService = m_factoryLevelBombService.Create();
        }

        public void InitLevelTransfornService()
        {
            m_levelTransformService = m_factoryTransformService.Create();
        }

        /// <summary>
        /// The bot service is created first and then given the level model, so it has its level
        /// data before its first Tick.
        /// </summary>
        public void InitBotService(LevelModel levelModel)
        {
            m_botLogicService = m_factoryBotLogicService.Create();
            m_botLogicService.InitBot(levelModel);
        }

        /// <summary>
        /// Tells the memories service how many layers the level has, then makes the last layer
        /// active. Example: a LayerWidth with 4 entries gives 4 layers and active layer index 3.
        /// With 0 entries, the guard skips SetActiveLayer, which would otherwise receive -1.
        /// </summary>
        public void InitLevelMemoriesService(LevelModel levelModel)
        {
            m_levelMemoriesService = m_factoryLevelMemoriesService.Create();
            m_levelMemoriesService.SetLayersCount(levelModel.LayerWidth.Count);
            if (levelModel.LayerWidth.Count > 0)
            {
                m_levelMemoriesService.SetActiveLayer(levelModel.LayerWidth.Count - 1);
            }
        }

        /// <summary>
        /// The card spot service and its animation service are created together. Tick then updates
        /// the spot service before the animation service.
        /// </summary>
        public void InitCardSpotServices()
        {
            m_cardSpotService = m_factoryCardSpotService.Create();
            m_cardSpotAnimationServic = m_factoryCardSpotAnimationServic.Create();
        }

        /// <summary>
        /// Uses the same create-then-init order as the bot service, so the train service receives
        /// the level model before it is ticked.
        /// </summary>
        public void InitTrainMovingService(LevelModel levelModel)
        {
            m_trainMovinService = m_factoryTrainMovingService.Create();
            m_trainMovinService.Init(levelModel);
        }

        public void InitAssociativeSeriesServic()
        {
            m_associativeSeriesService = m_factoryAssociativeSeriesService.Create();
            m_associativeSeriesService.Initialize();
        }


        public void InitMagneteService()
        {
            m_magneteService = m_factoryMagneteService.Create();
            m_magneteService.Initialize();

        }


        public void InitLevelAdsService()
        {
            m_levelAdsServic = m_factoryLevelAdsService.Create();
            m_levelAdsServic.Init();
        }

        /// <summary>
        /// Disposes each created service; the null checks skip services whose Init was never
        /// called. The first nine fields are set back to null after disposal, which also stops Tick
        /// from updating them. The magnet, associative series and ads fields keep their references.
        /// </summary>
        public void Dispose()
        {
            if (m_levelIsMovingService != null)
            {
                m_levelIsMovingService.Dispose();
                m_levelIsMovingService = null;
            }
            if (m_levelDrugService != null)
            {
                m_levelDrugService.Dispose();
                m_levelDrugService = null;
            }

            if (m_levelBombService != null)
            {
                m_levelBombService.Dispose();
                m_levelBombService = null;
            }

            if (m_levelTransformService != null)
            {
                m_levelTransformService.Dispose();
                m_levelTransformService = null;
            }

            if (m_botLogicService != null)
            {
                m_botLogicService.Dispose();
                m_botLogicService = null;
            }

            if (m_levelMemoriesService != null)
            {
                m_levelMemoriesService.Dispose();
                m_levelMemoriesService = null;
            }

            if (m_cardSpotService != null)
            {
                m_cardSpotService.Dispose();
                m_cardSpotService = null;
            }

            if (m_cardSpotAnimationServic != null)
            {
                m_cardSpotAnimationServic.Dispose();
                m_cardSpotAnimationServic = null;
            }

            if (m_trainMovinService != null)
            {
                m_trainMovinService.Dispose();
                m_trainMovinService = null;
            }

            if (m_magneteService != null)
            {
                m_magneteService.Dispose();
            }
            
            if (m_associativeSeriesService != null)
            {
                m_associativeSeriesService.Dispose();
            }

            if (m_levelAdsServic != null)
            {
                m_levelAdsServic.Dispos();
            }
        }
    }
}
