/*
 * Registers the application-wide object graph in a Zenject container. This covers core data and
 * storage services, inventory, ads, offers, popup queue items, game sequences, and the mediator
 * and runtime-data pair behind each UI window. InstallBindings is the only entry point: it calls
 * the private Bind helpers in a fixed order, creates three prefab-backed components from Resources
 * (coroutine runner, UI controller, avatar container), and finally runs a list of feature
 * installers against the same container. Most services and all runtime data are AsSingle and
 * shared by every consumer, while sequences and window mediators are AsTransient, and each
 * mediator binding is limited by WhenInjectedInto to its own window type.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.Inventory;
using Assets.Scripts.Services.LoosePriority.Hub;
using Assets.Scripts.Services.LoosePriority.Model;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Model.Profile;
using Assets.Scripts.System.DataBase.Models.History;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Sequences.Advertisement;
using Assets.Scripts.System.Sequences.AnimatedMapCrown;
using Assets.Scripts.System.Sequences.ChapterTutorial;
using Assets.Scripts.System.Sequences.CrownProgressBar;
using Assets.Scripts.System.Sequences.DelaySequence;
using Assets.Scripts.System.Sequences.GameHistory;
using Assets.Scripts.System.Sequences.MapPopupWindows;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelBotPreview;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelBoosters;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelGameEvents;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelTutorial;
using Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelWildCardPreview;
using Assets.Scripts.System.Sequences.RemovedBoosters;
using Assets.Scripts.System.Sequences.StarsOnMap;
using Assets.Scripts.System.SequenceHandlers;
using Assets.Scripts.System.SequenceHandlers.ChapterLoadedSequence;
using Assets.Scripts.System.SequenceHandlers.ForcedHistorySequence;
using Assets.Scripts.System.SequenceHandlers.LevelCompleteSequence;
using Assets.Scripts.System.SequenceHandlers.PreLevelSequence;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Advertisment;
using Assets.Scripts.System.Tools.BundlePurchase.Handler;
using Assets.Scripts.System.Tools.BundlePurchase.Storage;
using Assets.Scripts.System.Tools.CampaignConfig;
using Assets.Scripts.System.Tools.DailyRewardOffer;
using Assets.Scripts.System.Tools.EnergyCountHandler;
using Assets.Scripts.System.Tools.FirstPurchaseOffer;
using Assets.Scripts.System.Tools.FreeCrystalWindow.Installer;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Abstraction;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Implementation;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Implementation;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Handler.Implementation;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.Mediator;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.RuntimeData;
using Assets.Scripts.System.Tools.Popup;
using Assets.Scripts.System.Tools.Purchases.PurchaseService.Installer;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.System.Tools.SubscriptionOffer.Installer;
using Assets.Scripts.System.Tools.TaskManager;
using Assets.Scripts.System.Tools.Waterfall;
using Assets.Scripts.UI.Window.ChooseAvatarWindow;
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow;
using Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow;
using Assets.Scripts.UI.Window.FacebookAttentionWindow;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow;
using Assets.Scripts.UI.Window.GetItemWindow;
using Assets.Scripts.UI.Window.GetRewardWindow;
using Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.Mediator;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData;
using Assets.Scripts.UI.Window.AdsNotReadyPopup.Mediator;
using Assets.Scripts.UI.Window.AdsNotReadyPopup.RuntimeData;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.Mediator;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.RuntimeData;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.Mediator;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.RuntimeData;
using Assets.Scripts.UI.Window.BeginnerOffer;
using Assets.Scripts.UI.Window.BeginnerOffer.Mediator;
using Assets.Scripts.UI.Window.BeginnerOffer.RuntimeData;
using Assets.Scripts.UI.Window.BoosterRemove;
using Assets.Scripts.UI.Window.BoosterRemove.Mediator;
using Assets.Scripts.UI.Window.BoosterRemove.RuntimeData;
using Assets.Scripts.UI.Window.BotBattlePreviewWindow;
using Assets.Scripts.UI.Window.BotBattlePreviewWindow.Mediator;
using Assets.Scripts.UI.Window.BotBattlePreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.BuildInfoWindow.Mediators;
using Assets.Scripts.UI.Window.BuildInfoWindow.Models;
using Assets.Scripts.UI.Window.ChooseAvatarWindow.Mediators;
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Mediator;
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models;
using Assets.Scripts.UI.Window.CreateProfile;
using Assets.Scripts.UI.Window.CreateProfile.Mediator;
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow;
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.Mediator;
using Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Mediator;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Mediator;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.RuntimeData;
using Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Mediator;
using Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.RuntimeData;
using Assets.Scripts.UI.Window.DailyOffer;
using Assets.Scripts.UI.Window.DailyOffer.Mediator;
using Assets.Scripts.UI.Window.DailyOffer.RuntimeData;
using Assets.Scripts.UI.Window.DailyOfferCoreloop;
using Assets.Scripts.UI.Window.DailyOfferCoreloop.Mediator;
using Assets.Scripts.UI.Window.DailyOfferEnd;
using Assets.Scripts.UI.Window.DailyOfferEnd.Mediator;
using Assets.Scripts.UI.Window.DailyOfferEnd.RuntimeData;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.Mediator;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.RuntimeData;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.Mediator;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.RuntimeData;
using Assets.Scripts.UI.Window.EventWindows.NewYear.RuntimeData;
using Assets.Scripts.UI.Window.ExtraEnergyMessage;
using Assets.Scripts.UI.Window.ExtraEnergyMessage.Mediator;
using Assets.Scripts.UI.Window.ExtraEnergyMessage.Models;
using Assets.Scripts.UI.Window.FacebookAttentionWindow.Mediators;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Mediators;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow.Mediators;
using Assets.Scripts.UI.Window.FirstPurchaseOffer;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Mediator;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.RuntimeData;
using Assets.Scripts.UI.Window.FlowerPowerWindow.Mediators;
using Assets.Scripts.UI.Window.FlowerPowerWindow.Models;
using Assets.Scripts.UI.Window.GetItemWindow.Mediator;
using Assets.Scripts.UI.Window.GetItemWindow.RuntimeData;
using Assets.Scripts.UI.Window.GetRewardWindow.Mediator;
using Assets.Scripts.UI.Window.GetRewardWindow.RuntimeData;
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Mediator;
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Models;
using Assets.Scripts.UI.Window.InfoLoopWindow;
using Assets.Scripts.UI.Window.InfoLoopWindow.Mediator;
using Assets.Scripts.UI.Window.InfoLoopWindow.Models;
using Assets.Scripts.UI.Window.IngameMenu.Mediator;
using Assets.Scripts.UI.Window.LCExtraCrystalWindow;
using Assets.Scripts.UI.Window.LCExtraCrystalWindow.Mediator;
using Assets.Scripts.UI.Window.LCExtraStarWindow;
using Assets.Scripts.UI.Window.LCExtraStarWindow.Mediator;
using Assets.Scripts.UI.Window.LevelExitWarningWindow;
using Assets.Scripts.UI.Window.LevelExitWarningWindow.Mediator;
using Assets.Scripts.UI.Window.LevelExitWarningWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelHelpWindow;
using Assets.Scripts.UI.Window.LevelHelpWindow.Mediator;
using Assets.Scripts.UI.Window.LevelHelpWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelPreviewWindow;
using Assets.Scripts.UI.Window.LevelPreviewWindow.Mediator;
using Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.LocationCompleteWindow.Mediator;
using Assets.Scripts.UI.Window.LocationCompleteWindow.RuntimeData;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.Mediator;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.RuntimeData;
using Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.Mediator;
using Assets.Scripts.UI.Window.MainTasksWindow.Mediator;
using Assets.Scripts.UI.Window.MainTasksWindow.RuntimeData;
using Assets.Scripts.UI.Window.MessageWindow;
using Assets.Scripts.UI.Window.MessageWindow.Mediator;
using Assets.Scripts.UI.Window.MessageWindow.Models;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.NoWiFiWindow.Mediator;
using Assets.Scripts.UI.Window.NoWiFiWindow.RuntimeData;
using Assets.Scripts.UI.Window.Options;
using Assets.Scripts.UI.Window.Options.Mediator;
using Assets.Scripts.UI.Window.Options.Models;
using Assets.Scripts.UI.Window.PendingWindow;
using Assets.Scripts.UI.Window.PendingWindow.Mediator;
using Assets.Scripts.UI.Window.PersonalOfferWindow.Mediator;
using Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData;
using Assets.Scripts.UI.Window.PreLevelBoostAquire;
using Assets.Scripts.UI.Window.PreLevelBoostAquire.Mediator;
using Assets.Scripts.UI.Window.PurchaseBoostWindow;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Mediator;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData;
using Assets.Scripts.UI.Window.PuzzleWindow;
using Assets.Scripts.UI.Window.PuzzleWindow.Mediator;
using Assets.Scripts.UI.Window.PuzzleWindow.RuntimeData;
using Assets.Scripts.UI.Window.RateUsWindow;
using Assets.Scripts.UI.Window.RateUsWindow.Mediator;
using Assets.Scripts.UI.Window.RateUsWindow.RuntimeData;
using Assets.Scripts.UI.Window.RewardPopupWindow;
using Assets.Scripts.UI.Window.RewardPopupWindow.Mediator;
using Assets.Scripts.UI.Window.RewardPopupWindow.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClub;
using Assets.Scripts.UI.Window.RoyalClub.Mediator;
using Assets.Scripts.UI.Window.RoyalClub.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubBigShop;
using Assets.Scripts.UI.Window.RoyalClubBigShop.Mediator;
using Assets.Scripts.UI.Window.RoyalClubBigShop.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubCoreloop;
using Assets.Scripts.UI.Window.RoyalClubCoreloop.Mediator;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.Mediator;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubPurchased;
using Assets.Scripts.UI.Window.RoyalClubPurchased.Mediator;
using Assets.Scripts.UI.Window.RoyalClubPurchased.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubSteam;
using Assets.Scripts.UI.Window.RoyalClubSteam.Mediator;
using Assets.Scripts.UI.Window.RoyalClubSteam.RuntimeData;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.RuntimeData;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model;
using Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.ShopWindow.Mediator;
using Assets.Scripts.UI.Window.ShopWindow.RuntimeData;
using Assets.Scripts.UI.Window.SisonWindow;
using Assets.Scripts.UI.Window.SisonWindow.Mediators;
using Assets.Scripts.UI.Window.SisonWindow.Models;
using Assets.Scripts.UI.Window.StoryEndsWindow;
using Assets.Scripts.UI.Window.StoryEndsWindow.Mediator;
using Assets.Scripts.UI.Window.TaroOffer;
using Assets.Scripts.UI.Window.TaroOffer.Mediator;
using Assets.Scripts.UI.Window.TaroOffer.RuntimeData;
using Assets.Scripts.UI.Window.TransactionCancelled;
using Assets.Scripts.UI.Window.TransactionCancelled.Mediator;
using Assets.Scripts.UI.Window.TransactionCancelled.RuntimeData;
using Assets.Scripts.UI.Window.TransactionFailedWindow.Mediator;
using Assets.Scripts.UI.Window.TransactionFailedWindow.RuntimeData;
using Assets.Scripts.UI.Window.WaterFall;
using Assets.Scripts.UI.Window.WaterFall.Mediator;
using Assets.Scripts.UI.Window.WaterFall.RuntimeData;
using Assets.Scripts.UI.Window.WheelOfFortune;
using Assets.Scripts.UI.Window.WheelOfFortune.Mediator;
using Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData;
using Assets.Scripts.UI.Window.YesNoDialog;
using Assets.Scripts.UI.Window.YesNoDialog.Mediator;
using Assets.Scripts.UI.Window.YesNoDialog.Models;
using Assets.Scripts.UI.Window.YesNoDialog.RuntimeData;
using Assets.System.Tools.DoubledSbReward.Installers;
using Scripts.System.Tools.AdsChargesCheck.Installer;
using Scripts.System.Tools.ContentOperations.Installers;
using Scripts.System.Tools.LoadingTips.Installer;
using Scripts.System.Tools.MapEventsPriority.Installers;
using Scripts.System.Tools.NoAds.Installer;
using Scripts.System.Tools.SnakeOfferFeature.Installers;
using Scripts.System.Tools.StarterPack.Installers;
using System.Tools.AdsBurst.Models.AddTime;
using System.Tools.AdsBurst.Models.Doublescore;
using System.Tools.AdsBurst.Models.Magnete;
using System.Tools.AdsBurst.Models.Wildcart;
using System.Tools.BundlePurchase.StaticData;
using System.Tools.CoroutineHandler;
using System.Tools.RuntimeDataHandler;
using UI.Panel.InGamePanel.Components.LevelAdsComponent.Mediators;
using UI.Window.Cups_Event.CupsEventFinalize.Mediator;
using UI.Window.Cups_Event.CupsEventFinalize.RuntimeData;
using UI.Window.Cups_Event.Cups_LeaderboardWindow;
using UI.Window.Cups_Event.Cups_MainWindow;
using UI.Window.EventWindows.NewYear;
using UI.Window.EventWindows.NewYear.Mediator;
using UI.Window.LevelComplete;
using UI.Window.LevelComplete.Mediator;
using UI.Window.LevelComplete.RuntimeData;
using UI.Window.MainTasksWindow;
using UI.Window.OldRoyalClub;
using UI.Window.OldRoyalClub.Mediator;
using UI.Window.OldRoyalClub.RuntimeData;
using Zenject;

/// <summary>
/// Zenject calls InstallBindings when the context holding this MonoInstaller installs. Apart from
/// the three prefab instantiations and the UIController.Initialize call, every statement only
/// declares bindings. Objects behind AsSingle bindings are therefore not built here: Zenject builds
/// them when first resolved, or earlier if it must call an interface they implement, such as
/// IInitializable, during context startup.
/// </summary>
public class ApplicationContainerInstaller : MonoInstaller
{
    /// <summary>
    /// Order matters in three places. The coroutine runner is created before anything else. The
    /// UIController prefab is instantiated only after the core services, UI models, mediators,
    /// factory and offer controllers above it are registered. The feature installers run last, so
    /// their bindings join a container that already holds everything declared in this method.
    /// Reordering the helper calls around the prefab instantiations changes which bindings exist at
    /// the moment each prefab is created and injected.
    /// </summary>
    public override void InstallBindings()
    {
        // The first object this installer creates; it is a component on a prefab instance rather
        // than a plain class, so it is bound as an existing instance.
        BindCoroutineRunner();

        // Plain Bind<T>().AsSingle() registers each type under its own concrete type only.
        // Consumers must ask for EventHolder, DataBaseHolder and so on by class, not by any
        // interface, and all of them receive the same single instance for the container's
        // lifetime.
        Container.Bind<EventHolder>().AsSingle();
        Container.Bind<DataBaseHolder>().AsSingle();
        Container.Bind<HistoryProgress>().AsSingle();
        Container.Bind<ProfilesContainer>().AsSingle();
        Container.Bind<LevelDataController>().AsSingle();
        Container.Bind<FileManager>().AsSingle();
        Container.Bind<FeatureConfigManager>().AsSingle();
        Container.Bind<PopupQueueController>().AsSingle();
        Container.Bind<GlobalConst>().AsSingle();
        Container.Bind<SpriteAtlasLoaderService>().AsSingle();
        // BindInterfacesAndSelfTo registers one shared instance under the concrete type and under
        // every interface it implements. If the class implements IInitializable, ITickable or
        // IDisposable, Zenject also calls those members through the container. Switching such a
        // line to plain Bind would silently drop both the interface lookups and those lifecycle
        // calls.
        Container.BindInterfacesAndSelfTo<GameTaskManager>().AsSingle();
        // Inventory, InventoryStorage and ProfilInventory are three separate singletons, each
        // reachable by its own type and every interface it implements. A field that injects an
        // interface shared by two of them would get more than one match, so such a field needs a
        // list or a type only one of them has.
        Container.BindInterfacesAndSelfTo<Inventory>().AsSingle();
        Container.BindInterfacesAndSelfTo<InventoryStorage>().AsSingle();
        Container.BindInterfacesAndSelfTo<ProfilInventory>().AsSingle();
        // Bound by concrete type only, so any interface this handler implements is not resolvable
        // from the container and receives no lifecycle calls from Zenject.
        Container.Bind<EnergyUpdateCountHandler>().AsSingle();
        Container.BindInterfacesAndSelfTo<ADSController>().AsSingle();
        Container.Bind<CampaignConfigManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameEventsHub>().AsSingle();
        Container.BindInterfacesAndSelfTo<ApplicationTimersHolder>().AsSingle();
        Container.Bind<StoryBackgroundHolder>().AsSingle();
        Container.Bind<AutoUpdatesVersion>().AsSingle();
        // UI runtime data and data models are registered before the mediators and before the
        // UIController prefab. A window's mediator and the code that opens the window then share
        // the same single data object.
        BindUIModels();

        // Mediators are transient and conditional, so each window instance that asks for its
        // mediator gets a fresh one, and only windows of the named type can get it.
        BindUIMediators();
        // Registers the factory for ApplicationController; the controller itself is created only
        // when that factory is used, not during installation.
        BindFactory();

        // Offer, reward and club controllers are registered ahead of the UIController
        // instantiation. Those using BindInterfacesAndSelfTo also take part in Zenject's lifecycle
        // interfaces if they implement them.
        Container.Bind<MotivationADSHolder>().AsSingle();
        Container.BindInterfacesAndSelfTo<PopupShowController>().AsSingle();
        Container.Bind<FirstPurchaseOfferController>().AsSingle();
        Container.BindInterfacesAndSelfTo<WaterfallController>().AsSingle();
        Container.BindInterfacesAndSelfTo<DailyRewardOfferController>().AsSingle();
        Container.BindInterfacesAndSelfTo<CalendarRewardController>().AsSingle();
        Container.BindInterfacesAndSelfTo<TarotProgressController>().AsSingle();
        Container.BindInterfacesAndSelfTo<TarotDeckController>().AsSingle();
        Container.Bind<UrlService>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalClubController>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalCrownsController>().AsSingle();

        // Bundle purchase data, storage and handler are grouped in BindBundlePurchase; see that
        // method for how each is exposed.
        BindBundlePurchase();
        // AssetsProvider and ResourceService are shared singletons reachable through every
        // interface they implement, so code can depend on their interfaces rather than on these
        // classes.
        Container.BindInterfacesAndSelfTo<AssetsProvider>().AsSingle();
        Container.BindInterfacesAndSelfTo<ResourceService>().AsSingle();
        
        // Loads the prefab at this Resources path, instantiates it through the container so its
        // components receive injection, and returns the UIController component found on it. The
        // path must match a prefab under a Resources folder that carries a UIController component.
        var uiController = Container.InstantiatePrefabResourceForComponent<UIController>("Prefabs/UI/UIController");
        // Registers the already-created instance, so every later request for UIController gets
        // this object instead of the container building a new one.
        Container.BindInstance(uiController).AsSingle();
        // Runs after the instance is bound, so by the time the controller's own setup uses the
        // container, UIController itself is already resolvable from it. The models, handlers,
        // services, sequences and popup items bound below are not yet registered when this call
        // runs.
        uiController.Initialize(Container);

        // These groups come after the UIController setup; their bindings are declared here but
        // their singletons are still built only when first resolved.
        BindModels();
        BindHandlers();
        BindServices();
        BindGameSequences();
        BindLoosePriorityService();
        BindMysteryBalloonOffer();
        BindCloudInteractiveOffer();
        BindPopupItems();

        // Created the same way as the UIController. The prefab must sit at this Resources path and
        // carry an AvatarContainer component.
        var avatarController = Container.InstantiatePrefabResourceForComponent<AvatarContainer>("Prefabs/Application/AvatarContainer");
        // BindInstance already fixes a single object, so every request for AvatarContainer
        // receives this instance even without an explicit AsSingle.
        Container.BindInstance(avatarController);
        
        //Installer Area 


        Installer<ContentOperationsServiceInstaller>.Install(Container);
        // Each Installer<T>.Install call builds that installer and runs its InstallBindings
        // against this same container, so its bindings sit beside the ones above. If a nested
        // installer binds a contract that is already bound here, Zenject adds a second match
        // rather than replacing the first. The installers run in the listed order.
        Installer<MapEventsPriorityInstaller>.Install(Container);
        Installer<StarterPackFeatureInstaller>.Install(Container);
        Installer<DoubleSbRewardInstaller>.Install(Container);
        Installer<SnakeOfferFeatureInstaller>.Install(Container);
        Installer<LoadingTipsServiceInstaller>.Install(Container);
        Installer<AdsChargesCheckServiceInstaller>.Install(Container);
        Installer<NoAdsServiceInstaller>.Install(Container);
        Installer<PurchaseServiceInstaller>.Install(Container);
        Installer<SubscriptionOfferInstaller>.Install(Container);
        Installer<FreeCrystalWindowInstaller>.Install(Container);
    }

    /// <summary>
    /// Loads the CoroutineRunner prefab from Resources, instantiates it with injection, and binds
    /// the resulting component so every consumer shares this one runner.
    /// </summary>
    private void BindCoroutineRunner()
    {
        var coroutineRunner = Container.InstantiatePrefabResourceForComponent<CoroutineRunner>("Prefabs/Application/CoroutineRunner");
        Container.BindInstance(coroutineRunner);
    }

    /// <summary>
    /// Level-flow data objects are singletons, so the values one system writes into
    /// LoadLevelDataModel, PreLevelRunTimeData or AfterLevelRunTimeData are seen unchanged by every
    /// other system that injects the same type.
    /// </summary>
    private void BindModels()
    {
        Container.Bind<LoadLevelDataModel>().AsSingle();
        Container.Bind<PreLevelRunTimeData>().AsSingle();
        Container.Bind<AfterLevelRunTimeData>().AsSingle();
        // The four ads burst models are registered under their own types and all their interfaces.
        // A consumer injecting a list of an interface they share receives all four.
        Container.BindInterfacesAndSelfTo<AddTimeAdsBurstMdel>().AsSingle();
        Container.BindInterfacesAndSelfTo<DoubleScorBurstAdsModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<MagneteBurstAdsModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<WildcartBurstAdModel>().AsSingle();
    }

    /// <summary>
    /// RunTimeDataHub and UnlimBoostServicwModel are exposed only by class. The unlimited booster
    /// types below are also exposed through their interfaces.
    /// </summary>
    private void BindHandlers()
    {
        Container.Bind<RunTimeDataHub>().AsSingle();

        Container.Bind<UnlimBoostServicwModel>().AsSingle();

        // UnlimBoostModel and the eight specific booster types are separate singletons. Each is
        // reachable by its own type and by every interface it implements, so a list injection of
        // an interface they share would collect all of them.
        Container.BindInterfacesAndSelfTo<UnlimBoostModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimMaxCombo>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimFrezTime>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimHint>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimDoubleScore>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimWildCard>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimLineHint>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimAddTime>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimMagnet>().AsSingle();
    }

   
    /// <summary>
    /// Sequence types are transient: every injection or resolve gets a new instance, so state held
    /// by one run of a sequence never leaks into the next. The sequence handlers and the hub at the
    /// end are singletons instead and keep their state across uses.
    /// </summary>
    private void BindGameSequences()
    {
        // With AsTransient, two consumers injecting DelayBetweenSequence at the same time get two
        // independent objects. Changing any of these to AsSingle would make them share one
        // instance and its state.
        Container.Bind<DelayBetweenSequence>().AsTransient();
        Container.Bind<PopupQueueSequence>().AsTransient();
        Container.Bind<AnimatedMapCrownSequence>().AsTransient();
        Container.Bind<MapElementStarsSequence>().AsTransient();
        Container.Bind<ChapterTutorialSequence>().AsTransient();
        Container.Bind<CrownCollectActivitySequence>().AsTransient();
        Container.Bind<CrownProgressBarSequence>().AsTransient();
        Container.Bind<FirstAppearCrownCollectSequence>().AsTransient();
        Container.Bind<FirstFillCrownCollectSequence>().AsTransient();
        Container.Bind<GameHistoryEndSequence>().AsTransient();
        Container.Bind<GameHistoryStartSequence>().AsTransient();
        Container.Bind<BotPreviewLevelSequence>().AsTransient();
        // Written with its full namespace because that namespace is not among the using directives
        // at the top of the file.
        Container.Bind<Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelDoubleScore.DoubleScoreWindowSequence>().AsTransient();
        Container.Bind<PreLevelBoostersSequence>().AsTransient();
        Container.Bind<GameEventsLevelSequence>().AsTransient();
        Container.Bind<PreLevelTutorialSequence>().AsTransient();
        Container.Bind<WildCardPreviewSequence>().AsTransient();
        Container.Bind<RemovedBoostersSequence>().AsTransient();
        Container.Bind<InterstitialSequence>().AsTransient();
        // The five sequence handlers are single shared instances bound by class only, so one
        // handler object serves every consumer for the container's lifetime.
        Container.Bind<LevelCompleteSequenceHandler>().AsSingle();
        Container.Bind<FirstEnterLevelCompleteSequenceHandler>().AsSingle();
        Container.Bind<ChapterLoadedSequenceHandler>().AsSingle();
        Container.Bind<ForcedHistorySequenceHandler>().AsSingle();
        Container.Bind<PreLevelSequenceHandler>().AsSingle();
        // The only entry in this method exposed through its interfaces as well as its class, so it
        // is also the only one here that can receive Zenject lifecycle calls.
        Container.BindInterfacesAndSelfTo<InGameSequenceHub>().AsSingle();
    }

    /// <summary>
    /// Booster and ads burst services are shared singletons, registered under their classes and
    /// every interface they implement.
    /// </summary>
    private void BindServices()
    {
        Container.BindInterfacesAndSelfTo<UnlimBoostService>().AsSingle();
        Container.BindInterfacesAndSelfTo<UnlimBoostHub>().AsSingle();
        // Named with its full namespace since System.Tools.AdsBurst.Service is not imported at the
        // top of the file.
        Container.BindInterfacesAndSelfTo<System.Tools.AdsBurst.Service.AdsBurstService>().AsSingle();
    }

    /// <summary>
    /// The five balloon controllers use BindInterfacesTo. Each is reachable only through the
    /// interfaces it implements, and requesting the concrete controller class fails. The handler
    /// also binds its own class, so it can be injected directly.
    /// </summary>
    private void BindMysteryBalloonOffer()
    {
        Container.BindInterfacesTo<MysteryBalloonProgressController>().AsSingle();
        Container.BindInterfacesTo<MysteryBalloonColorController>().AsSingle();
        Container.BindInterfacesTo<MysteryBalloonRewardController>().AsSingle();
        Container.BindInterfacesTo<MysteryBalloonRechargeController>().AsSingle();
        Container.BindInterfacesTo<MysteryBalloonAvailabilityController>().AsSingle();
        // MysteryBalloonHandler is the one type in this group that can be asked for by its class
        // name as well as by its interfaces.
        Container.BindInterfacesAndSelfTo<MysteryBalloonHandler>().AsSingle();
    }

    private void BindCloudInteractiveOffer()
    {
        // Exposes CloudOfferService only as ICloudOfferService. Its own class and any other
        // interfaces it implements are not registered, and Zenject makes no lifecycle calls
        // through them.
        Container.Bind<ICloudOfferService>().To<CloudOfferService>().AsSingle();
    }

    private void BindFactory()
    {
        // Binds the factory type nested in ApplicationController. Objects it creates are built by
        // adding a new ApplicationController component to a fresh GameObject named
        // ApplicationController, with injection applied to that component.
        Container.BindFactory<ApplicationController, ApplicationController.ApplicationControllerFactory>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("ApplicationController").AsSingle();
    }

    /// <summary>
    /// Each mediator binding is AsTransient and guarded by WhenInjectedInto. The mediator is built
    /// fresh for each window instance that asks for it, and a request from any other type finds no
    /// match under that condition. Most use BindInterfacesAndSelfTo, so a window may ask for the
    /// mediator by class or by interface. A few use BindInterfacesTo or
    /// Bind&lt;I&gt;().To&lt;T&gt;(), and those windows must ask by interface.
    /// </summary>
    private void BindUIMediators()
    {
        Container.BindInterfacesAndSelfTo<ExtraStarMediator>().AsTransient()
            .WhenInjectedInto<ExtraStarWindow>();
        Container.BindInterfacesAndSelfTo<CrownCollectionCoreLoopMediator>().AsTransient()
            .WhenInjectedInto<CrownCollectionCoreLoopWindow>();
        Container.BindInterfacesAndSelfTo<PreLevelBoostAcquireMediator>().AsTransient()
            .WhenInjectedInto<PreLevelBoostAcquireWindow>();
        // Written with its full name because only the Mediator sub-namespace of IngameMenu is
        // imported at the top of the file.
        Container.BindInterfacesAndSelfTo<IngameMenuMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.IngameMenu.IngameMenu>();
        Container.BindInterfacesAndSelfTo<LevelExitWarningMediator>().AsTransient()
            .WhenInjectedInto<LevelExitWarningWindow>();
        Container.BindInterfacesAndSelfTo<LevelHelpMediator>().AsTransient()
            .WhenInjectedInto<LevelHelpWindow>();
        Container.BindInterfacesAndSelfTo<BotBattlePreviewMediator>().AsTransient()
            .WhenInjectedInto<BotBattlePreviewWindow>();

        // This and the next binding both target LoselevelWindow. A field in that window asking for
        // an interface both mediators implement would match two bindings, so such a field must be
        // a list or name a type only one of them has.
        Container.BindInterfacesAndSelfTo<RegularLoseLevelMediator>().AsTransient()
            .WhenInjectedInto<LoselevelWindow>();

        Container.BindInterfacesAndSelfTo<ExperimentalAdLoseLevelMediator>().AsTransient()
            .WhenInjectedInto<LoselevelWindow>();

        Container.BindInterfacesAndSelfTo<LevelPreviewMediator>().AsTransient()
            .WhenInjectedInto<LevelPreviewWindow>();
        Container.BindInterfacesAndSelfTo<CycledLevelPreviewMediator>().AsTransient()
            .WhenInjectedInto<CycledLevelPreviewWindow>();
        Container.BindInterfacesAndSelfTo<BoosterRemoveMediator>().AsTransient()
            .WhenInjectedInto<BoosterRemoveWindow>();
        Container.BindInterfacesAndSelfTo<LevelCompleteWindowMediator>().AsTransient()
            .WhenInjectedInto<LevelComplete>();
        Container.BindInterfacesAndSelfTo<LevelCompleteWindowCycledMediator>().AsTransient()
            .WhenInjectedInto<LevelCompleteCycled>();
        // As with the lose-level window, two mediators are offered to ExtraCrystalWindow under the
        // same condition. The window's injected field types decide which one each field receives.
        Container.BindInterfacesAndSelfTo<RegularExtraCrystalMediator>().AsTransient()
            .WhenInjectedInto<ExtraCrystalWindow>();
        Container.BindInterfacesAndSelfTo<SpinedExtraCrystalMediator>().AsTransient()
            .WhenInjectedInto<ExtraCrystalWindow>();
        Container.BindInterfacesAndSelfTo<RewardPopupMediator>().AsTransient()
            .WhenInjectedInto<RewardPopupWindow>();
        Container.BindInterfacesAndSelfTo<BeginnerOfferMediator>().AsTransient()
            .WhenInjectedInto<BeginnerOfferWindow>();
        Container.BindInterfacesAndSelfTo<OrdinarySpecialOfferMediator>().AsTransient()
           .WhenInjectedInto<OrdinarySpecialOfferWindow>();
        Container.BindInterfacesAndSelfTo<SpecialEventOfferMediator>().AsTransient()
            .WhenInjectedInto<SpecialEventOfferWindow>();
        Container.BindInterfacesAndSelfTo<GetRewardMediator>().AsTransient()
            .WhenInjectedInto<GetRewardWindow>();
        Container.BindInterfacesAndSelfTo<WheelOfFortuneMediator>().AsTransient()
            .WhenInjectedInto<WheelOfFortuneWindow>();
        Container.BindInterfacesAndSelfTo<PurchaseBoostMediator>().AsTransient()
            .WhenInjectedInto<PurchaseBoostWindow>();
        Container.BindInterfacesAndSelfTo<GetItemMediator>().AsTransient()
            .WhenInjectedInto<GetItemWindow>();
        Container.BindInterfacesAndSelfTo<ShopMediator>().AsTransient()
            .WhenInjectedInto<ShopWindow>();
        Container.BindInterfacesAndSelfTo<FirstPurchaseOfferMediator>().AsTransient()
            .WhenInjectedInto<FirstPurchaseOfferWindow>();
        // BindInterfacesTo registers only the interfaces of LoseLevelAdPlacementMediator, so
        // LoseLevelAdPlacementWindow must inject it through one of them, not by class. The same
        // holds for NewYearPopupMediator on the next binding.
        Container.BindInterfacesTo<LoseLevelAdPlacementMediator>().AsTransient()
            .WhenInjectedInto<LoseLevelAdPlacementWindow>();
        Container.BindInterfacesTo<NewYearPopupMediator>().AsTransient()
            .WhenInjectedInto<NewYearPopup>();
        Container.BindInterfacesAndSelfTo<RoyalClubWindowMediator>().AsTransient()
            .WhenInjectedInto<RoyalClubWindow>();
        Container.BindInterfacesAndSelfTo<RoyalClubCoreLoopMediator>().AsTransient()
            .WhenInjectedInto<RoyalClubCoreLoopWindow>();
        Container.BindInterfacesAndSelfTo<RoyalClubBigShopMediator>().AsTransient()
            .WhenInjectedInto<RoyalClubBigShopWindow>();
        Container.BindInterfacesAndSelfTo<OldRoyalClubWindowMediator>().AsTransient()
            .WhenInjectedInto<OldRoyalClubWindow>();
        // Bind<I>().To<T>() registers only the one named interface. These three club mediators are
        // reachable through that interface alone, and other interfaces they implement receive no
        // bindings or lifecycle calls.
        Container.Bind<IRoyalClubPurchasedMediator>().To<RoyalClubPurchasedMediator>().AsTransient()
            .WhenInjectedInto<RoyalClubPurchasedWindow>();
            Container.Bind<IRoyalClubPurchaseSteamMediator>().To<RoyalClubPurchaseSteamMediator>().AsTransient()
            .WhenInjectedInto<RoyalClubPurchaseSteamWindow>();
        Container.Bind<IRoyalClubSteamMediator>().To<RoyalClubSteamMediator>().AsTransient()
            .WhenInjectedInto<RoyalClubSteamWindow>();
        Container.BindInterfacesAndSelfTo<MysteryBalloonPopupMediator>().AsTransient()
            .WhenInjectedInto<MysteryBalloonPopup>();
        Container.BindInterfacesAndSelfTo<DailyOfferMediator>().AsTransient()
            .WhenInjectedInto<DailyOfferPopup>();
        Container.BindInterfacesAndSelfTo<DailyOfferCoreLoopMediator>().AsTransient()
            .WhenInjectedInto<DailyOfferCoreLoopWindow>();
        Container.BindInterfacesAndSelfTo<DailyOfferEndMediator>().AsTransient()
            .WhenInjectedInto<DailyOfferEndWindow>();
        Container.BindInterfacesAndSelfTo<TaroOfferPopupMediator>().AsTransient()
            .WhenInjectedInto<TaroOfferPopup>();

        Container.BindInterfacesAndSelfTo<OptionsMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.Options.Options>();
        Container.BindInterfacesAndSelfTo<OptionsProfileMediator>().AsTransient()
            .WhenInjectedInto<OptionsProfile>();
        Container.BindInterfacesAndSelfTo<OptionsCreateProfileMediator>().AsTransient()
            .WhenInjectedInto<CreateProfile>();
        Container.BindInterfacesAndSelfTo<OptionsLangueMediator>().AsTransient()
            .WhenInjectedInto<OptionsLanguage>();

        Container.BindInterfacesAndSelfTo<ChooseAvatarWindowMediator>().AsTransient()
            .WhenInjectedInto<ChooseAvatarWindow>();

        Container.BindInterfacesAndSelfTo<FacebookSyncWindowMediator>().AsTransient()
            .WhenInjectedInto<FacebookSyncWindow>();

        Container.BindInterfacesAndSelfTo<FacebookOverrideSyncWindowMediatorm>().AsTransient()
            .WhenInjectedInto<FacebookOverrideSyncWindow>();

        Container.BindInterfacesAndSelfTo<FacebookAttentionWindowMediator>().AsTransient()
            .WhenInjectedInto<FacebookAttentionWindow>();

        Container.BindInterfacesAndSelfTo<BuildInfoWindowMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.BuildInfoWindow.BuildInfoWindow>();

        Container.BindInterfacesAndSelfTo<FlowerPowerMainWindowMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.FlowerPowerWindow.FlowerPowerMainWindow>();

        Container.BindInterfacesAndSelfTo<FlowerPowerHelpWindowMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.FlowerPowerWindow.FlowerPowerHelpWindow>();

        Container.BindInterfacesAndSelfTo<GoodieBagsMainWindowMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.GoodiesBagsWindow.GoodieBagsMainWindow>();

        Container.BindInterfacesAndSelfTo<GoodieBagsHelpWindowMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.GoodiesBagsWindow.GoodieBagsHelpWindow>();

        Container.BindInterfacesAndSelfTo<SafeMainWindowMediator>().AsTransient()
            .WhenInjectedInto<SafeMainWindow>();

        Container.BindInterfacesAndSelfTo<SafeHelpWindowMediator>().AsTransient()
            .WhenInjectedInto<SafeHelpWindow>();

        Container.BindInterfacesAndSelfTo<SafeCompleteWindowMediator>().AsTransient()
            .WhenInjectedInto<SafeCompleteWindow>();

        Container.BindInterfacesAndSelfTo<CupsMainWindowMediator>().AsTransient()
            .WhenInjectedInto<CupsMainWindow>();

        // The dot before WhenInjectedInto sits at the end of the previous line here, which makes
        // no difference to the chained call.
        Container.BindInterfacesAndSelfTo<CupsLeaderboardWindowMediator>().AsTransient().
            WhenInjectedInto<CupsLeaderboardWindow>();

        Container.BindInterfacesAndSelfTo<CupsCoreloopWindowMediator>().AsTransient().
            WhenInjectedInto<CupsCoreloopWindow>();

        Container.BindInterfacesAndSelfTo<CupsEventFinalizeMediator>().AsTransient().
            WhenInjectedInto<UI.Window.Cups_Event.CupsEventFinalize.CupsEventFinalizeWindow>();

        Container.BindInterfacesAndSelfTo<SafeFillMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.SafeFillWindow>();

        Container.BindInterfacesAndSelfTo<LocationCompleteMediator>().AsTransient()
            .WhenInjectedInto<Assets.Scripts.UI.Window.LocationCompleteWindow.LocationCompleteWindow>();
      
        Container.BindInterfacesAndSelfTo<LeaderboardHelpMediator>().AsTransient()
            .WhenInjectedInto<LeaderboardHelpWindow>();

        Container.BindInterfacesAndSelfTo<StoryEndsMediator>().AsTransient()
            .WhenInjectedInto<StoryEndsWindow>();
        
        Container.BindInterfacesAndSelfTo<MainTasksMediator>().AsTransient()
            .WhenInjectedInto<MainTasksWindow>();

        Container.BindInterfacesAndSelfTo<PuzzleWindowMediator>().AsTransient()
            .WhenInjectedInto<PuzzleWindow>();
        
        Container.BindInterfacesAndSelfTo<YesNoDialogMediator>().AsTransient()
            .WhenInjectedInto<YesNoDialog>();
        
        Container.BindInterfacesAndSelfTo<MessageWindowMediator>().AsTransient()
            .WhenInjectedInto<MessageWindow>();

        Container.BindInterfacesAndSelfTo<ExtraEnergyMessageMediator>().AsTransient()
            .WhenInjectedInto<ExtraEnergyMessage>();

        Container.BindInterfacesAndSelfTo<InfoLoopMediator>().AsTransient()
            .WhenInjectedInto<InfoLoop>();

        Container.BindInterfacesAndSelfTo<InfoLoopStarbuildingMediator>().AsTransient()
            .WhenInjectedInto<InfoLoopStarbuilding>();

        Container.BindInterfacesAndSelfTo<SisonWindowObjectMediator>().AsTransient()
            .WhenInjectedInto<SisonWindowObject>();

        Container.BindInterfacesAndSelfTo<ConfirmMessageWideWindowMediator>().AsTransient()
            .WhenInjectedInto<ConfirmMessageWideWindow>();
        
        Container.BindInterfacesAndSelfTo<AutoUpdateConfirmMediator>().AsTransient()
            .WhenInjectedInto<AutoUpdateConfirmWindow>();
        
        Container.BindInterfacesAndSelfTo<AutoUpdateWarningMediator>().AsTransient()
            .WhenInjectedInto<AutoUpdateWarningWindow>();
        
        Container.BindInterfacesAndSelfTo<AdsTriggerMediator>().AsTransient().WhenInjectedInto<ADSTriggerWindow>();
        Container.BindInterfacesAndSelfTo<NoWiFiMediator>().AsTransient().WhenInjectedInto<NoWiFiWindow>();
        
        Container.BindInterfacesAndSelfTo<PendingWindowMediator>().AsTransient()
           .WhenInjectedInto<PendingWindow>();
        Container.BindInterfacesAndSelfTo<TransactionFailedMediator>().AsTransient()
         .WhenInjectedInto<TransactionFailedWindow>();
        Container.BindInterfacesAndSelfTo<TransactionCancelledMediator>().AsTransient()
        .WhenInjectedInto<TransactionCancelledWindow>();
        Container.BindInterfacesAndSelfTo<DataSourceSelectionMediator>().AsTransient()
        .WhenInjectedInto<UI.Window.DataSourceSelectionWindow.DataSourceSelectionWindow>();
        Container.BindInterfacesAndSelfTo<DataUploadToCloudMediator>().AsTransient()
        .WhenInjectedInto<UI.Window.DataUploadToCloudWindow.DataUploadToCloudWindow>();
        Container.BindInterfacesAndSelfTo<RateUsWindowMediator>().AsTransient()
        .WhenInjectedInto<RateUsWindow>();
        Container.BindInterfacesAndSelfTo<AdsNotReadyMediator>().AsTransient()
        .WhenInjectedInto<AdsNotReadyPopup>();
        // Unlike the other mediators, LevelAdsMediator has no WhenInjectedInto condition. Any
        // consumer can resolve it by class or by interface, and each request gets a new instance.
        Container.BindInterfacesAndSelfTo<LevelAdsMediator>().AsTransient();
        Container.BindInterfacesAndSelfTo<WaterFallPopupMediator>().AsTransient()
        .WhenInjectedInto<WaterFallPopup>();
        // Four different mediators are offered to AdressableProblemsWindow under the same
        // condition. A field asking for an interface all four implement would match four bindings,
        // so the window's field types decide which mediator or list it receives.
        Container.BindInterfacesAndSelfTo<AddressableNoSpaceMediator>().AsTransient()
       .WhenInjectedInto<AdressableProblemsWindow>();
        Container.BindInterfacesAndSelfTo<AddressableNoConnectionMediator>().AsTransient()
       .WhenInjectedInto<AdressableProblemsWindow>();
        Container.BindInterfacesAndSelfTo<AddressableConnectionRequiredMediator>().AsTransient()
            .WhenInjectedInto<AdressableProblemsWindow>();
        Container.BindInterfacesAndSelfTo<AddressableUpdatingMediator>().AsTransient()
            .WhenInjectedInto<AdressableProblemsWindow>();
    }


    /// <summary>
    /// Runtime data and data models for the windows are singletons, registered under their classes
    /// and every interface they implement. Whatever code fills one of these objects and the
    /// transient mediator that later reads it work on the same instance, and values persist between
    /// window openings until something overwrites them.
    /// </summary>
    private void BindUIModels()
    {
        Container.BindInterfacesAndSelfTo<OptionsDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelExitWarningRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelHelpRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BotBattlePreviewRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<LoseLevelRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<RewardPopupRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BeginnerOfferRuntimeData>().AsSingle();

        // Both special offer runtime data types are independent singletons, one per offer window
        // kind.
        Container.BindInterfacesAndSelfTo<OrdinarySpecialOfferRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<SpecialEventOfferRuntimeData>().AsSingle();

        Container.BindInterfacesAndSelfTo<BuildInfoWindowDataModel>().AsSingle();

        Container.BindInterfacesAndSelfTo<GetRewardRuntimeData>().AsSingle();

        Container.BindInterfacesAndSelfTo<WheelOfFortuneRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PurchaseBoostRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<FlowerPowerMainWindowDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<GetItemRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<FlowerPowerHelpWindowDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<ShopRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<LocationCompleteRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PuzzleWindowRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<MainTasksRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<GoodieBagsMainWindowDataModel>().AsSingle();

        Container.BindInterfacesAndSelfTo<GoodieBagsHelpWindowDataModel>().AsSingle();

        Container.BindInterfacesAndSelfTo<SafeMainWindowDataModel>().AsSingle();

        Container.BindInterfacesAndSelfTo<SafeHelpWindowDataModel>().AsSingle();

        Container.BindInterfacesAndSelfTo<SafeCompleteWindowDataModel>().AsSingle();

        Container.BindInterfacesAndSelfTo<YesNoDialogDataModel>().AsSingle();

        Container.BindInterfacesAndSelfTo<SafeFillRuntimeData>().AsSingle();

        Container.BindInterfacesAndSelfTo<MessageWindowDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<AdsTriggerRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<NoWiFiRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<ExtraEnergyMessageDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<TransactionFailedRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<InfoLoopDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<TransactionCancelledRuntimeData>().AsSingle();

        Container.BindInterfacesAndSelfTo<DataUploadToCloudRuntimeData>().AsSingle();

        Container.BindInterfacesAndSelfTo<RateUsWindowRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<SisonWindowObjectDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<ConfirmMessageWideWindowDataModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<AdsNotReadyRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<DataSourceSelectionRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelPreviewWindowRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BoosterRemoveRuntimeData>().AsSingle();
        // LevelCompleteWindowRuntimeData is shared by the regular and cycled level complete
        // mediators only if both inject this type. The binding itself gives every consumer the
        // same instance.
        Container.BindInterfacesAndSelfTo<LevelCompleteWindowRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<AddressableProblemsRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<AutoUpdateWarningRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<AutoUpdateConfirmRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<LoseLevelAdPlacementRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<FirstPurchaseOfferRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<NewYearPopupRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalClubRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<OldRoyalClubRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalClubPurchasedRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<CupsEventLeaderboardRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<CupsEventFinalizedRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<CupsMainWindowRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<MysteryBalloonPopupRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<WaterFallPopupRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<DailyOfferRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<TaroOfferPopupRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalClubBigShopRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<DailyOfferEndRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalClubPurchaseSteamRuntimeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalClubSteamRuntimeData>().AsSingle();
    }
    /// <summary>
    /// Groups the bundle purchase types. They are called from InstallBindings before AssetsProvider
    /// and the UIController prefab are set up.
    /// </summary>
    private void BindBundlePurchase()
    {
        // Static bundle data is bound by class only, while storage and handler are also exposed
        // through their interfaces and so can receive Zenject lifecycle calls.
        Container.Bind<PurchaseBundleStaticData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PurchaseBundleStorage>().AsSingle();
        Container.BindInterfacesAndSelfTo<PurchaseBundleHandler>().AsSingle();
    }
    /// <summary>
    /// Each event type has its own loose-priority model singleton, requested by class only. The hub
    /// is also registered under its interfaces.
    /// </summary>
    private void BindLoosePriorityService()
    {
        Container.Bind<BagsEventLoosePriorityModel>().AsSingle();
        Container.Bind<FlowersEventLoosePriorityModel>().AsSingle();
        Container.Bind<PotionTimeLoosePriorityModel>().AsSingle();
        Container.Bind<SpellSpiritLoosePriorityModel>().AsSingle();
        Container.Bind<TreasurePathLoosePriorityModel>().AsSingle();
        Container.Bind<CupsLoosePriorityModel>().AsSingle();
        // LoosePriorityHub is a single shared instance, reachable by class and by every interface
        // it implements.
        Container.BindInterfacesAndSelfTo<LoosePriorityHub>().AsSingle();
    }

    /// <summary>
    /// Popup items are singletons registered under their classes and every interface they
    /// implement. A consumer injecting a list of an interface they share receives one instance of
    /// each item bound here, plus any matching items bound by the feature installers run at the end
    /// of InstallBindings.
    /// </summary>
    private void BindPopupItems()
    {
        Container.BindInterfacesAndSelfTo<BeginnerOfferPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<CrystalPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<CupsEndPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<CupsFinalizeCountdownPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<CupsPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<DailyRewardOfferPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<EnergyPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<FirstPurchaseOfferPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<NewYearPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<PersonalOfferPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<RateUsPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<RoyalClubPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<SafePopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<WaterfallPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<WOFPopupItem>().AsSingle();
        // The starter pack, snake offer and subscription offer items are bound here, while their
        // feature installers run later in InstallBindings. Those installers therefore see these
        // item bindings already present in the container.
        Container.BindInterfacesAndSelfTo<StarterPackPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<SnakeOfferPopupItem>().AsSingle();
        Container.BindInterfacesAndSelfTo<SubscriptionOfferPopupItem>().AsSingle();
    }
}
