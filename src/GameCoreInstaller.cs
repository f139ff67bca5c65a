/*
 * Wires the core level scene into Zenject. Level services and data models are bound as shared
 * singletons, prefab factories spawn level objects under one parent transform, plain factories
 * create per-level services, and a run order is set for a chain of services. Each prefab factory
 * loads its prefab from a Resources path on every Create call and returns the named component on
 * the new instance. InstallExecutionOrder runs last and sets relative ordering for six of the
 * services bound above.
 */
using Assets.Scripts.Core.NewLevels;
using Assets.Scripts.Core.NewLevels.Builders.BaseBuilder;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.LevelADS;
using Assets.Scripts.Core.NewLevels.LevelADS.Models;
using Assets.Scripts.Core.NewLevels.Models;
using Core.NewLevels.GameLogictTools;
using UnityEngine;
using Zenject;

public class GameCoreInstaller : MonoInstaller
{
    /// <summary>
    /// Set in the inspector. Every prefab factory here except the cargo carriage one parents its
    /// instances to this transform.
    /// </summary>
    [SerializeField]
    private Transform m_itemParent;
    
    public override void InstallBindings()
    {
        Container.Bind<LevelTypeService>().AsSingle();
        // BindInterfacesAndSelfTo registers the class and each interface it implements against one
        // shared instance. Zenject can then resolve it by either, and can drive it through
        // lifecycle interfaces such as ITickable if it implements them.
        Container.BindInterfacesAndSelfTo<LevelBuilder>().AsSingle();
        Container.Bind<ResourceLevelService>().AsSingle();
        // AsTransient gives each injection point its own new LevelItemDataModel, unlike the
        // singletons around it.
        Container.Bind<LevelItemDataModel>().AsTransient();
        Container.Bind<LevelDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelAdsModel>().AsSingle();
        
        // Each Create call instantiates the LevelItem prefab from Resources, renames the object
        // "LevelItem" and parents it to m_itemParent.
        Container
            .BindFactory<LevelItem, LevelItem.FactoryItem>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/LevelItem")
            .WithGameObjectName("LevelItem")
            .UnderTransform(m_itemParent);
        Container
            .BindFactory<LevelItemBombs, LevelItemBombs.FactoryItemBombs>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/LevelItemBomb")
            .WithGameObjectName("LevelItemBomb")
            .UnderTransform(m_itemParent);
        Container
            .BindFactory<LevelItemLeaf,LevelItemLeaf.FactoryItemLeaf>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/LevelItemLeaf")
            .WithGameObjectName("LevelItemLeaf")
            .UnderTransform(m_itemParent);
        Container
            .BindFactory<LevelItemTransform,LevelItemTransform.FactoryItemTransform>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/LevelItemTransform")
            .WithGameObjectName("LeveItemTransform")
            .UnderTransform(m_itemParent);
        Container
            .BindFactory<LevelBotPointer,LevelBotPointer.FactoryBotPointer>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/BotPointer")
            .WithGameObjectName("BotPointer")
            .UnderTransform(m_itemParent);
        // The trailing AsTransient sets the scope of the factory binding itself. Each Create still
        // spawns a fresh hint circle.
        Container
            .BindFactory<HintCircleItem, HintCircleItem.FactoryHintCircleItem>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/HintCircleSpine")
            .WithGameObjectName("HintCircle")
            .UnderTransform(m_itemParent)
            .AsTransient();
        Container
            .BindFactory<HintLineItem, HintLineItem.FactoryHintLineItem>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/HintLine")
            .WithGameObjectName("HintLine")
            .UnderTransform(m_itemParent);
        Container
            .BindFactory<Card, Card.FactoryItemCard>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/Card")
            .WithGameObjectName("Card")
            .UnderTransform(m_itemParent);
        Container
            .BindFactory<MemoriesCard, MemoriesCard.FactoryItemMemoriesCard>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/MemoriesCard")
            .WithGameObjectName("MemoriesCard")
            .UnderTransform(m_itemParent);
        Container
            .BindFactory<TrainMovinService, TrainMovinService.FactoryTrainMovinService>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/TrainParent")
            .WithGameObjectName("TrainParent")
            .UnderTransform(m_itemParent);
        // This factory sets no parent, so carriages are not placed under m_itemParent like the
        // other spawned objects.
        Container
            .BindFactory<TrainCarriage, TrainCarriage.FactoryTrainCarriage>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/CargoCarriage")
            .WithGameObjectName("CargoCarriage");
        Container
            .BindFactory<AssociativeSeriesService, AssociativeSeriesService.FactoryAssociativeSeriesService>()
            .FromComponentInNewPrefabResource("Prefabs/Levels/Associative_SeriesTriple_Parent")
            .WithGameObjectName("Associative_SeriesTriple_Parent")
            .UnderTransform(m_itemParent);
        // These factories have no From clause, so they build their product through the container
        // instead of from a prefab. AsSingle shares one factory instance per type.
        Container.BindFactory<LevelIsMovingService, LevelIsMovingService.FactoryMovingService>().AsSingle();
        Container.BindFactory<LevelDrugService, LevelDrugService.FactoryDrugItemService>().AsSingle();
        Container.BindFactory<LevelBombService, LevelBombService.FactoryLevelBombService>().AsSingle();
        Container.BindFactory<LevelTransformService, LevelTransformService.FactoryTransformService>().AsSingle();
        Container.BindFactory<BotLogicService, BotLogicService.FactoryBotLogicService>().AsSingle();
        Container.BindFactory<LevelMemoriesService, LevelMemoriesService.FactoryLevelMemoriesService>().AsSingle();
        Container.BindFactory<CardSpotService, CardSpotService.FactoryCardSpotService>().AsSingle();
        Container.BindFactory<CardSpotAnimationServic, CardSpotAnimationServic.FactoryCardSpotAnimationServic>().AsSingle();
        Container.BindFactory<MagneteService, MagneteService.FactoryMagneteService>().AsSingle();
        Container.BindFactory<LevelAdsService, LevelAdsService.FactoryAdsService>().AsSingle();
        
        // Shared state models get one instance each for the scene context, so services that inject
        // the same model see the same data.
        Container.Bind<ActiveBombModel>().AsSingle();
        Container.Bind<LevelBorderDataModel>().AsSingle();
        Container.Bind<ItemGridService>().AsSingle();
        Container.Bind<RandomPosForItemService>().AsSingle();
        Container.Bind<RandomRotateItemService>().AsSingle();
        Container.Bind<ActiveItemDataModel>().AsSingle();
        Container.Bind<ActiveCardDataModel>().AsSingle();
        Container.Bind<DrugItemsDatModel>().AsSingle();
        Container.Bind<BotDataModel>().AsSingle();
        Container.Bind<CardStackDataModel>().AsSingle();
        Container.Bind<CardSpotAnimationModel>().AsSingle();
        Container.Bind<CardSpotServiceModel>().AsSingle();
        Container.Bind<AssociativSeriesDataModel>().AsSingle();
        

        Container.Bind<ClickItemService>().AsSingle();
        Container.Bind<ClickCardService>().AsSingle();
        Container.BindInterfacesAndSelfTo<ShakeItemService>().AsSingle();
        Container.BindInterfacesAndSelfTo<CheckMatchItemService>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelComboTimer>().AsSingle();
        Container.BindInterfacesAndSelfTo<TutorialLevelHandler>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelBoostService>().AsSingle();

        Container.Bind<MatchItemsDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchItemService>().AsSingle();

        Container.BindInterfacesAndSelfTo<LevelTimerService>().AsSingle();

        Container.BindInterfacesAndSelfTo<LevelCompleteService>().AsSingle();

        Container.BindInterfacesAndSelfTo<CalculateScoreService>().AsSingle();

        Container.BindInterfacesAndSelfTo<LeveServicesUpdater>().AsSingle();

        Container.Bind<WordSiluetLevelService>().AsSingle();
        Container.Bind<CellService>().AsSingle();

        Container.Bind<LevelItemScaleService>().AsSingle();
        
        Container.BindInterfacesAndSelfTo<RestoreLevelService>().AsSingle();
        
        Container.BindInterfacesAndSelfTo<LevelAdCooldownService>().AsSingle();

        InstallExecutionOrder();
    }

    /// <summary>
    /// BindExecutionOrder sets the order in which Zenject calls Initialize, Tick, LateTick,
    /// FixedTick and Dispose on these types, for whichever of those interfaces each one implements.
    /// Lower values run first, and types that are not listed default to 0. So CheckMatchItemService
    /// (-100) runs before LevelBoostService (-96), then ShakeItemService (-95), LevelComboTimer
    /// (-90), CalculateScoreService (-80) and LevelCompleteService (-70). All six run before any
    /// service left at 0.
    /// </summary>
    private void InstallExecutionOrder()
    {
        Container.BindExecutionOrder<CheckMatchItemService>( -100 );
        Container.BindExecutionOrder<LevelBoostService>( -96 );
        Container.BindExecutionOrder<ShakeItemService>( -95 );
        Container.BindExecutionOrder<LevelComboTimer>( -90 );
        Container.BindExecutionOrder<CalculateScoreService>( -80 );
        Container.BindExecutionOrder<LevelCompleteService>( -70 );
    }
}
