/*
 * Gathers the data objects of many UI windows and features into a single holder. Each object is
 * passed in through the constructor, kept in a readonly field and handed back unchanged by a
 * get-only property. The class has no logic of its own: no validation, no creation and no
 * defaults. Whatever the constructing code supplies is exactly what every reader of the same hub
 * receives. A consumer holding the hub reads one property to reach the data for a given window.
 * Because the fields are set only during construction, the hub's contents are fixed for its
 * lifetime, and any state that changes must live inside the stored objects.
 */
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using Assets.Scripts.System.Tools.FreeCrystalWindow.UI.RuntimeData;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData;
using Assets.Scripts.UI.Window.AdsNotReadyPopup.RuntimeData;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.RuntimeData;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.RuntimeData;
using Assets.Scripts.UI.Window.BeginnerOffer.RuntimeData;
using Assets.Scripts.UI.Window.BoosterRemove.RuntimeData;
using Assets.Scripts.UI.Window.BotBattlePreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.BuildInfoWindow.Models;
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.RuntimeData;
using Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.RuntimeData;
using Assets.Scripts.UI.Window.DailyOffer.RuntimeData;
using Assets.Scripts.UI.Window.DailyOfferEnd.RuntimeData;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.RuntimeData;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.RuntimeData;
using Assets.Scripts.UI.Window.EventWindows.NewYear.RuntimeData;
using Assets.Scripts.UI.Window.ExtraEnergyMessage.Models;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.RuntimeData;
using Assets.Scripts.UI.Window.FlowerPowerWindow.Models;
using Assets.Scripts.UI.Window.GetItemWindow.RuntimeData;
using Assets.Scripts.UI.Window.GetRewardWindow.RuntimeData;
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Models;
using Assets.Scripts.UI.Window.InfoLoopWindow.Models;
using Assets.Scripts.UI.Window.LevelExitWarningWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelHelpWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.LocationCompleteWindow.RuntimeData;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.RuntimeData;
using Assets.Scripts.UI.Window.MainTasksWindow.RuntimeData;
using Assets.Scripts.UI.Window.MessageWindow.Models;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.NoWiFiWindow.RuntimeData;
using Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData;
using Assets.Scripts.UI.Window.PuzzleWindow.RuntimeData;
using Assets.Scripts.UI.Window.RateUsWindow.RuntimeData;
using Assets.Scripts.UI.Window.RewardPopupWindow.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClub.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubBigShop.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubPurchased.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubSteam.RuntimeData;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.RuntimeData;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model;
using Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model;
using Assets.Scripts.UI.Window.ShopWindow.RuntimeData;
using Assets.Scripts.UI.Window.SisonWindow.Models;
using Assets.Scripts.UI.Window.TaroOffer.RuntimeData;
using Assets.Scripts.UI.Window.TransactionCancelled.RuntimeData;
using Assets.Scripts.UI.Window.TransactionFailedWindow.RuntimeData;
using Assets.Scripts.UI.Window.WaterFall.RuntimeData;
using Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData;
using Assets.Scripts.UI.Window.YesNoDialog.Models;
using Assets.Scripts.UI.Window.YesNoDialog.RuntimeData;
using Scripts.System.Tools.SnakeOfferFeature.UI.Popup.RuntimeData;
using Scripts.System.Tools.StarterPack.UI.DiscardPopup.RuntimeData;
using Scripts.System.Tools.StarterPack.UI.MainPopup.RuntimeData;
using UI.Window.Cups_Event.CupsEventFinalize.RuntimeData;
using UI.Window.LevelComplete.RuntimeData;
using UI.Window.OldRoyalClub.RuntimeData;

namespace System.Tools.RuntimeDataHandler
{
    /// <summary>
    /// Adding data for a new window takes four matching edits here: a field, a property, a
    /// constructor parameter and an assignment. Every place that constructs the hub must also
    /// supply the new argument, because the constructor has no optional parameters and there is no
    /// other way to set a field. Removing one entry likewise changes the constructor signature for
    /// all of its callers.
    /// </summary>
    public class RunTimeDataHub
    {
        /// <summary>
        /// Every field is readonly and is assigned only in the constructor, so none can be replaced
        /// afterwards. Code that read a property earlier and code that reads it later get the same
        /// stored value. The field types mix "RuntimeData" and "DataModel" naming, but the hub
        /// treats both kinds identically.
        /// </summary>
        private readonly PreLevelRunTimeData m_preLevelRunTimeData;
        private readonly AfterLevelRunTimeData m_afterLevelRunTimeData;
        private readonly LevelExitWarningRuntimeData m_levelExitRuntimeData;
        private readonly LevelHelpRuntimeData m_levelHelpRuntimeData;
        private readonly BotBattlePreviewRuntimeData m_botBattlePreviewRuntimeData;
        private readonly LoseLevelRuntimeData m_loseLevelRuntimeData;
        private readonly RewardPopupRuntimeData m_rewardPopupRuntimeData;
        private readonly BeginnerOfferRuntimeData m_beginnerOfferRuntimeData;
        private readonly OrdinarySpecialOfferRuntimeData m_ordinarySpecialOfferRuntimeData;
        private readonly SpecialEventOfferRuntimeData m_specialEventOfferRuntimeData;
        /// <summary>
        /// The build-info entry is one of the "DataModel" types. Apart from the name, it is stored
        /// and exposed the same way as the "RuntimeData" types around it.
        /// </summary>
        private readonly BuildInfoWindowDataModel m_buildInfoWindowDataModel;
        private readonly GetRewardRuntimeData m_getRewardRuntimeData;
        private readonly WheelOfFortuneRuntimeData m_wheelOfFortuneRuntimeData;
        private readonly PurchaseBoostRuntimeData m_purchaseBoostRuntimeData;
        private readonly FlowerPowerMainWindowDataModel m_flowerPowerMainWindowDataModel;
        private readonly GetItemRuntimeData m_getItemRuntimeData;
        private readonly FlowerPowerHelpWindowDataModel m_flowerPowerHelpWindowDataModel;
        private readonly LocationCompleteRuntimeData m_locationCompleteRuntimeData;
        private readonly PuzzleWindowRuntimeData m_puzzleWindowRuntimeData;
        private readonly MainTasksRuntimeData m_mainTasksRuntimeData;
        private readonly ShopRuntimeData m_shopRuntimeData;
        private readonly GoodieBagsMainWindowDataModel m_goodieBagsMainWindowDataModel;
        private readonly GoodieBagsHelpWindowDataModel m_goodieBagsHelpWindowDataModel;
        private readonly SafeMainWindowDataModel m_safeMainWindowDataModel;
        private readonly SafeHelpWindowDataModel m_safeHelpWindowDataModel;
        private readonly SafeCompleteWindowDataModel m_safeCompleteWindowDataModel;
        private readonly YesNoDialogDataModel m_yesNoDialogDataModel;
        private readonly SafeFillRuntimeData m_safeFillRuntimeData;
        /// <summary>
        /// The message-window entry comes from a "Models" namespace, while the message-window
        /// "RuntimeData" namespace is also imported. Only this model type is held here for that
        /// window.
        /// </summary>
        private readonly MessageWindowDataModel m_messageWindowDataModel;
        private readonly AdsTriggerRuntimeData m_adsTriggerRuntimeData;
        private readonly NoWiFiRuntimeData m_noWiFiRuntimeData;
        private readonly AdsNotReadyRuntimeData m_adsNotReadyRuntimeData;
        private readonly ExtraEnergyMessageDataModel m_extraEnergyMessageDataModel;
        private readonly TransactionFailedRuntimeData m_transactionFailedRuntimeData;
        private readonly InfoLoopDataModel m_infoLoopDataModel;
        private readonly TransactionCancelledRuntimeData m_transactionCancelledRuntimeData;
        private readonly DataSourceSelectionRuntimeData m_dataSourceSelectionRuntimeData;
        private readonly DataUploadToCloudRuntimeData m_dataUploadToCloudRuntimeData;
        private readonly RateUsWindowRuntimeData m_rateUsWindowRuntimeData;
        private readonly SisonWindowObjectDataModel m_sisonWindowObjectDataModel;
        private readonly LevelPreviewWindowRuntimeData m_levelPreviewWindowRuntimeData;
        private readonly ConfirmMessageWideWindowDataModel m_confirmMessageWideWindowDataModel;
        private readonly BoosterRemoveRuntimeData m_boosterRemoveRuntimeData;
        private readonly LevelCompleteWindowRuntimeData m_levelCompleteRuntimeData;
        /// <summary>
        /// This field name drops the "Data" suffix that its type and its property carry. Search by
        /// type rather than by field name when tracing where it is set.
        /// </summary>
        private readonly AddressableProblemsRuntimeData m_addressableProblemsRuntime;
        private readonly AutoUpdateWarningRuntimeData m_autoUpdateWarningRuntimeData;
        private readonly AutoUpdateConfirmRuntimeData m_autoUpdateConfirmRuntimeData;
        private readonly LoseLevelAdPlacementRuntimeData m_loseLevelAdPlacementRuntimeData;
        private readonly NewYearPopupRuntimeData m_newYearPopupRuntimeData;
        private readonly RoyalClubRuntimeData m_royalClubRuntimeData;
        private readonly OldRoyalClubRuntimeData m_oldRoyalClubRuntimeData;
        private readonly RoyalClubPurchasedRuntimeData m_royalClubPurchasedRuntimeData;
        private readonly FirstPurchaseOfferRuntimeData m_firstPurchaseOfferRuntimeData;
        /// <summary>
        /// This field is named "...LeaderboardData", its constructor parameter
        /// "cupsEventLeaderboardRuntimeData" and its property "CupsLeaderboardRuntimeData". All
        /// three refer to the same stored value.
        /// </summary>
        private readonly CupsEventLeaderboardRuntimeData m_cupsEventLeaderboardData;
        private readonly CupsEventFinalizedRuntimeData m_cupsEventFinalizedRuntimeData;
        private readonly CupsMainWindowRuntimeData m_cupsMainWindowRuntimeData;
        private readonly WaterFallPopupRuntimeData m_waterFallRuntimeData;
        private readonly DailyOfferRuntimeData m_dailyOfferRuntimeData;
        private readonly TaroOfferPopupRuntimeData m_taroOfferRuntimeData;
        private readonly RoyalClubBigShopRuntimeData m_royalClubBigShopRuntimeData;
        private readonly StarterPackRuntimeData m_starterPackRuntimeData;
        private readonly DiscardStarterPackRuntimeData m_discardStarterPackRuntimeData;
        private readonly SnakeOfferPopupRuntimeData m_snakeOfferRuntimeData;
        private readonly DailyOfferEndRuntimeData m_dailyOfferEndRuntimeData;
        /// <summary>
        /// Unlike every other field, this one uses an underscore prefix instead of "m_". A search
        /// for the "m_" prefix will skip it.
        /// </summary>
        private readonly FreeCrystalRuntimeData _freeCrystalRuntimeData;
        /// <summary>
        /// The type says "PurchaseSteam" while the field, parameter and property say
        /// "PurchasedSteam". Searching for one spelling misses the other.
        /// </summary>
        private readonly RoyalClubPurchaseSteamRuntimeData m_royalClubPurchasedSteamRuntimeData;
        private readonly RoyalClubSteamRuntimeData m_royalClubSteamRuntimeData;
        /// <summary>
        /// Each property is an expression-bodied getter that returns its field directly. There is
        /// no setter, no lazy creation and no null check, so a caller gets exactly what the
        /// constructor stored. Where the type allows null and null was passed, the property yields
        /// null and the failure appears only where the value is used.
        /// </summary>
        public CupsEventLeaderboardRuntimeData CupsLeaderboardRuntimeData => m_cupsEventLeaderboardData;

        public CupsEventFinalizedRuntimeData CupsEventFinalizedRuntimeData => m_cupsEventFinalizedRuntimeData;

        public CupsMainWindowRuntimeData CupsMainWindowRuntimeData => m_cupsMainWindowRuntimeData;

        /// <summary>
        /// Most property names equal their type names, so a caller writes hub.TypeName to reach an
        /// entry. The exceptions include CupsLeaderboardRuntimeData above, LevelExitRuntimeData,
        /// SnakeOfferRuntimeData and RoyalClubPurchasedSteamRuntimeData, whose names differ from
        /// their types.
        /// </summary>
        public PreLevelRunTimeData PreLevelRunTimeData => m_preLevelRunTimeData;

        public AfterLevelRunTimeData AfterLevelRunTimeData => m_afterLevelRunTimeData;

        /// <summary>
        /// The property is named LevelExitRuntimeData, but its type is LevelExitWarningRuntimeData
        /// and its constructor parameter is levelExitWarningRuntimeData.
        /// </summary>
        public LevelExitWarningRuntimeData LevelExitRuntimeData => m_levelExitRuntimeData;

        public LevelHelpRuntimeData LevelHelpRuntimeData => m_levelHelpRuntimeData;

        public BotBattlePreviewRuntimeData BotBattlePreviewRuntimeData => m_botBattlePreviewRuntimeData;

        public LoseLevelRuntimeData LoseLevelRuntimeData => m_loseLevelRuntimeData;

        public RewardPopupRuntimeData RewardPopupRuntimeData => m_rewardPopupRuntimeData;

        public BeginnerOfferRuntimeData BeginnerOfferRuntimeData => m_beginnerOfferRuntimeData;

        public OrdinarySpecialOfferRuntimeData OrdinarySpecialOfferRuntimeData => m_ordinarySpecialOfferRuntimeData;

        public SpecialEventOfferRuntimeData SpecialEventOfferRuntimeData => m_specialEventOfferRuntimeData;

        public BuildInfoWindowDataModel BuildInfoWindowDataModel => m_buildInfoWindowDataModel;

        public GetRewardRuntimeData GetRewardRuntimeData => m_getRewardRuntimeData;

        public WheelOfFortuneRuntimeData WheelOfFortuneRuntimeData => m_wheelOfFortuneRuntimeData;

        public PurchaseBoostRuntimeData PurchaseBoostRuntimeData => m_purchaseBoostRuntimeData;

        public FlowerPowerMainWindowDataModel FlowerPowerMainWindowDataModel => m_flowerPowerMainWindowDataModel;

        public GetItemRuntimeData GetItemRuntimeData => m_getItemRuntimeData;

        public FlowerPowerHelpWindowDataModel FlowerPowerHelpWindowDataModel => m_flowerPowerHelpWindowDataModel;

        /// <summary>
        /// The properties are listed in a different order from the fields; for example, Shop comes
        /// before LocationComplete here but after MainTasks among the fields. Declaration order has
        /// no effect on behaviour.
        /// </summary>
        public ShopRuntimeData ShopRuntimeData => m_shopRuntimeData;

        public LocationCompleteRuntimeData LocationCompleteRuntimeData => m_locationCompleteRuntimeData;

        public PuzzleWindowRuntimeData PuzzleWindowRuntimeData => m_puzzleWindowRuntimeData;

        public MainTasksRuntimeData MainTasksRuntimeData => m_mainTasksRuntimeData;

        public GoodieBagsMainWindowDataModel GoodieBagsMainWindowDataModel => m_goodieBagsMainWindowDataModel;

        public GoodieBagsHelpWindowDataModel GoodieBagsHelpWindowDataModel => m_goodieBagsHelpWindowDataModel;

        public SafeMainWindowDataModel SafeMainWindowDataModel => m_safeMainWindowDataModel;

        public SafeHelpWindowDataModel SafeHelpWindowDataModel => m_safeHelpWindowDataModel;

        public SafeCompleteWindowDataModel SafeCompleteWindowDataModel => m_safeCompleteWindowDataModel;

        public YesNoDialogDataModel YesNoDialogDataModel => m_yesNoDialogDataModel;

        /// <summary>
        /// The safe-fill entry sits in the same group as the Safe window models, but it is a
        /// "RuntimeData" type from the level-complete namespace rather than a model from a
        /// Safe_Event namespace.
        /// </summary>
        public SafeFillRuntimeData SafeFillRuntimeData => m_safeFillRuntimeData;

        public MessageWindowDataModel MessageWindowDataModel => m_messageWindowDataModel;

        public AdsTriggerRuntimeData AdsTriggerRuntimeData => m_adsTriggerRuntimeData;

        public NoWiFiRuntimeData NoWiFiRuntimeData => m_noWiFiRuntimeData;

        public AdsNotReadyRuntimeData AdsNotReadyRuntimeData => m_adsNotReadyRuntimeData;

        public ExtraEnergyMessageDataModel ExtraEnergyMessageDataModel => m_extraEnergyMessageDataModel;

        public TransactionFailedRuntimeData TransactionFailedRuntimeData => m_transactionFailedRuntimeData;

        public InfoLoopDataModel InfoLoopDataModel => m_infoLoopDataModel;

        public TransactionCancelledRuntimeData TransactionCancelledRuntimeData => m_transactionCancelledRuntimeData;

        public DataSourceSelectionRuntimeData DataSourceSelectionRuntimeData => m_dataSourceSelectionRuntimeData;

        public DataUploadToCloudRuntimeData DataUploadToCloudRuntimeData => m_dataUploadToCloudRuntimeData;

        public RateUsWindowRuntimeData RateUsWindowRuntimeData => m_rateUsWindowRuntimeData;

        public SisonWindowObjectDataModel SisonWindowObjectDataModel => m_sisonWindowObjectDataModel;

        public LevelPreviewWindowRuntimeData LevelPreviewWindowRuntimeData => m_levelPreviewWindowRuntimeData;

        public BoosterRemoveRuntimeData BoosterRemoveRuntimeData => m_boosterRemoveRuntimeData;

        /// <summary>
        /// The getter is split across two lines only for length. It behaves the same as the
        /// one-line properties.
        /// </summary>
        public ConfirmMessageWideWindowDataModel ConfirmMessageWideWindowDataModel =>
            m_confirmMessageWideWindowDataModel;

        public LevelCompleteWindowRuntimeData LevelCompleteWindowRuntimeData => m_levelCompleteRuntimeData;

        public AddressableProblemsRuntimeData AddressableProblemsRuntimeData => m_addressableProblemsRuntime;

        public AutoUpdateWarningRuntimeData AutoUpdateWarningRuntimeData => m_autoUpdateWarningRuntimeData;

        public AutoUpdateConfirmRuntimeData AutoUpdateConfirmRuntimeData => m_autoUpdateConfirmRuntimeData;

        /// <summary>
        /// The lose-level ad placement entry is kept separately from LoseLevelRuntimeData. Each
        /// window reads its own property, and neither entry is derived from the other.
        /// </summary>
        public LoseLevelAdPlacementRuntimeData LoseLevelAdPlacementRuntimeData => m_loseLevelAdPlacementRuntimeData;

        public NewYearPopupRuntimeData NewYearPopupRuntimeData => m_newYearPopupRuntimeData;

        public RoyalClubRuntimeData RoyalClubRuntimeData => m_royalClubRuntimeData;

        public OldRoyalClubRuntimeData OldRoyalClubRuntimeData => m_oldRoyalClubRuntimeData;

        public RoyalClubPurchasedRuntimeData RoyalClubPurchasedRuntimeData => m_royalClubPurchasedRuntimeData;
        /// <summary>
        /// This property's name spells "Purchased" while its type spells "Purchase". Use the type
        /// name when looking for the class it returns.
        /// </summary>
        public RoyalClubPurchaseSteamRuntimeData RoyalClubPurchasedSteamRuntimeData => m_royalClubPurchasedSteamRuntimeData;

        public RoyalClubSteamRuntimeData RoyalClubSteamRuntimeData => m_royalClubSteamRuntimeData;

        public FirstPurchaseOfferRuntimeData FirstPurchaseOfferRuntimeData => m_firstPurchaseOfferRuntimeData;

        public WaterFallPopupRuntimeData WaterFallPopupRuntimeData => m_waterFallRuntimeData;

        public DailyOfferRuntimeData DailyOfferRuntimeData => m_dailyOfferRuntimeData;

        public TaroOfferPopupRuntimeData TaroOfferPopupRuntimeData => m_taroOfferRuntimeData;

        public RoyalClubBigShopRuntimeData RoyalClubBigShopRuntimeData => m_royalClubBigShopRuntimeData;

        public StarterPackRuntimeData StarterPackRuntimeData => m_starterPackRuntimeData;

        public DiscardStarterPackRuntimeData DiscardStarterPackRuntimeData => m_discardStarterPackRuntimeData;

        /// <summary>
        /// The property drops "Popup" from its type name SnakeOfferPopupRuntimeData. The backing
        /// field and the property share that shorter form.
        /// </summary>
        public SnakeOfferPopupRuntimeData SnakeOfferRuntimeData => m_snakeOfferRuntimeData;

        public DailyOfferEndRuntimeData DailyOfferEndRuntimeData => m_dailyOfferEndRuntimeData;

        /// <summary>
        /// This is the only property backed by the underscore-prefixed field.
        /// </summary>
        public FreeCrystalRuntimeData FreeCrystalRuntimeData => _freeCrystalRuntimeData;

        /// <summary>
        /// Every parameter has its own declared type, so an argument of an unrelated type placed in
        /// the wrong position is rejected at compile time. Parameter order does not follow field
        /// order, so positional callers must follow this list. For example, getItemRuntimeData and
        /// shopRuntimeData come before the flower-power models here, although the fields declare
        /// them in a different order. The final parameter starts with a leading comma; this is only
        /// formatting.
        /// </summary>
        public RunTimeDataHub(
            PreLevelRunTimeData preLevelRunTimeData,
            AfterLevelRunTimeData afterLevelRunTimeData,
            LevelExitWarningRuntimeData levelExitWarningRuntimeData,
            LevelHelpRuntimeData levelHelpRuntimeData,
            BotBattlePreviewRuntimeData botBattlePreviewRuntimeData,
            LoseLevelRuntimeData loseLevelRuntimeData,
            RewardPopupRuntimeData rewardPopupRuntimeData,
            BeginnerOfferRuntimeData beginnerOfferRuntimeData,
            OrdinarySpecialOfferRuntimeData ordinarySpecialOfferRuntimeData,
            SpecialEventOfferRuntimeData specialEventOfferRuntimeData,
            BuildInfoWindowDataModel buildInfoWindowDataModel,
            GetRewardRuntimeData getRewardRuntimeData,
            WheelOfFortuneRuntimeData wheelOfFortuneRuntimeData,
            PurchaseBoostRuntimeData purchaseBoostRuntimeData,
            GetItemRuntimeData getItemRuntimeData,
            ShopRuntimeData shopRuntimeData,
            FlowerPowerMainWindowDataModel flowerPowerMainWindowDataModel,
            FlowerPowerHelpWindowDataModel flowerPowerHelpWindowDataModel,
            LocationCompleteRuntimeData locationCompleteRuntimeData,
            PuzzleWindowRuntimeData puzzleWindowRuntimeData,
            MainTasksRuntimeData mainTasksRuntimeData,
            GoodieBagsMainWindowDataModel goodieBagsMainWindowDataModel,
            GoodieBagsHelpWindowDataModel goodieBagsHelpWindowDataModel,
            SafeMainWindowDataModel safeMainWindowDataModel,
            SafeHelpWindowDataModel safeHelpWindowDataModel,
            SafeCompleteWindowDataModel safeCompleteWindowDataModel,
            YesNoDialogDataModel yesNoDialogDataModel,
            SafeFillRuntimeData safeFillRuntimeData,
            MessageWindowDataModel messageWindowDataModel,
            AdsTriggerRuntimeData adsTriggerRuntimeData,
            NoWiFiRuntimeData noWiFiRuntimeData,
            AdsNotReadyRuntimeData adsNotReadyRuntimeData,
            ExtraEnergyMessageDataModel extraEnergyMessageDataModel,
            TransactionFailedRuntimeData transactionFailedRuntimeData,
            InfoLoopDataModel infoLoopDataModel,
            TransactionCancelledRuntimeData transactionCancelledRuntimeData,
            DataSourceSelectionRuntimeData dataSourceSelectionRuntimeData,
            DataUploadToCloudRuntimeData dataUploadToCloudRuntimeData,
            RateUsWindowRuntimeData rateUsWindowRuntimeData,
            SisonWindowObjectDataModel sisonWindowObjectDataModel,
            LevelPreviewWindowRuntimeData levelPreviewWindowRuntimeData,
            ConfirmMessageWideWindowDataModel confirmMessageWideWindowDataModel,
            BoosterRemoveRuntimeData boosterRemoveRuntimeData,
            LevelCompleteWindowRuntimeData levelCompleteRuntimeData,
            AddressableProblemsRuntimeData addressableProblemsRuntime,
            AutoUpdateWarningRuntimeData autoUpdateWarningRuntimeData,
            AutoUpdateConfirmRuntimeData autoUpdateConfirmRuntimeData,
            LoseLevelAdPlacementRuntimeData loseLevelAdPlacementRuntimeData,
            NewYearPopupRuntimeData newYearPopupRuntimeData,
            RoyalClubRuntimeData royalClubRuntimeData,
            OldRoyalClubRuntimeData oldRoyalClubRuntimeData,
            RoyalClubPurchasedRuntimeData royalClubPurchasedRuntimeData,
            FirstPurchaseOfferRuntimeData firstPurchaseOfferRuntimeData,
            CupsEventLeaderboardRuntimeData cupsEventLeaderboardRuntimeData,
            CupsEventFinalizedRuntimeData cupsEventFinalizedRuntimeData,
            CupsMainWindowRuntimeData cupsMainWindowRuntimeData,
            WaterFallPopupRuntimeData waterFallPopupRuntimeData,
            DailyOfferRuntimeData dailyOfferRuntimeData,
            TaroOfferPopupRuntimeData taroOfferRuntimeData,
            RoyalClubBigShopRuntimeData royalClubBigShopRuntimeData,
            StarterPackRuntimeData starterPackRuntimeData,
            DiscardStarterPackRuntimeData discardStarterPackRuntimeData,
            SnakeOfferPopupRuntimeData snakeOfferPopupRuntimeData,
            DailyOfferEndRuntimeData dailyOfferEndRuntimeData,
            FreeCrystalRuntimeData freeCrystalRuntimeData,
            RoyalClubPurchaseSteamRuntimeData royalClubPurchasedSteamRuntimeData
            ,RoyalClubSteamRuntimeData royalClubSteamRuntimeData)
        {
            // Each argument is stored in its field with no checks or transformation. The
            // assignments are independent of each other, so their order does not matter, and
            // nothing is read back during construction.
            m_preLevelRunTimeData = preLevelRunTimeData;
            m_afterLevelRunTimeData = afterLevelRunTimeData;
            // The parameter levelExitWarningRuntimeData lands in m_levelExitRuntimeData. Later it
            // is read through the LevelExitRuntimeData property.
            m_levelExitRuntimeData = levelExitWarningRuntimeData;
            m_levelHelpRuntimeData = levelHelpRuntimeData;
            m_botBattlePreviewRuntimeData = botBattlePreviewRuntimeData;
            m_loseLevelRuntimeData = loseLevelRuntimeData;
            m_rewardPopupRuntimeData = rewardPopupRuntimeData;
            m_beginnerOfferRuntimeData = beginnerOfferRuntimeData;
            m_ordinarySpecialOfferRuntimeData = ordinarySpecialOfferRuntimeData;
            m_specialEventOfferRuntimeData = specialEventOfferRuntimeData;
            m_buildInfoWindowDataModel = buildInfoWindowDataModel;
            m_getRewardRuntimeData = getRewardRuntimeData;
            m_wheelOfFortuneRuntimeData = wheelOfFortuneRuntimeData;
            m_purchaseBoostRuntimeData = purchaseBoostRuntimeData;
            // Here the flower-power main model is assigned between the purchase-boost and get-item
            // entries, which matches field order rather than parameter order. Either order gives
            // the same result because no assignment depends on another.
            m_flowerPowerMainWindowDataModel = flowerPowerMainWindowDataModel;
            m_getItemRuntimeData = getItemRuntimeData;
            m_flowerPowerHelpWindowDataModel = flowerPowerHelpWindowDataModel;
            m_locationCompleteRuntimeData = locationCompleteRuntimeData;
            m_puzzleWindowRuntimeData = puzzleWindowRuntimeData;
            m_mainTasksRuntimeData = mainTasksRuntimeData;
            m_shopRuntimeData = shopRuntimeData;
            m_goodieBagsMainWindowDataModel = goodieBagsMainWindowDataModel;
            m_goodieBagsHelpWindowDataModel = goodieBagsHelpWindowDataModel;
            m_safeMainWindowDataModel = safeMainWindowDataModel;
            m_safeHelpWindowDataModel = safeHelpWindowDataModel;
            m_safeCompleteWindowDataModel = safeCompleteWindowDataModel;
            // The yes/no dialog entry uses the "DataModel" type from the YesNoDialog Models
            // namespace. The same window's "RuntimeData" namespace is imported, but nothing from
            // it is stored in this class.
            m_yesNoDialogDataModel = yesNoDialogDataModel;
            m_safeFillRuntimeData = safeFillRuntimeData;
            m_messageWindowDataModel = messageWindowDataModel;
            m_safeFillRuntimeData = safeFillRuntimeData;
            m_adsTriggerRuntimeData = adsTriggerRuntimeData;
            m_noWiFiRuntimeData = noWiFiRuntimeData;
            m_adsNotReadyRuntimeData = adsNotReadyRuntimeData;
            m_extraEnergyMessageDataModel = extraEnergyMessageDataModel;
            m_transactionFailedRuntimeData = transactionFailedRuntimeData;
            m_infoLoopDataModel = infoLoopDataModel;
            m_transactionCancelledRuntimeData = transactionCancelledRuntimeData;
            m_dataSourceSelectionRuntimeData = dataSourceSelectionRuntimeData;
            m_dataUploadToCloudRuntimeData = dataUploadToCloudRuntimeData;
            m_rateUsWindowRuntimeData = rateUsWindowRuntimeData;
            // The Sison model is stored under the same name as its type. Its property exposes it
            // without renaming.
            m_sisonWindowObjectDataModel = sisonWindowObjectDataModel;
            m_levelPreviewWindowRuntimeData = levelPreviewWindowRuntimeData;
            m_confirmMessageWideWindowDataModel = confirmMessageWideWindowDataModel;
            m_boosterRemoveRuntimeData = boosterRemoveRuntimeData;
            // The parameter levelCompleteRuntimeData fills m_levelCompleteRuntimeData. The
            // property that returns it is named after the type, LevelCompleteWindowRuntimeData,
            // not after the field.
            m_levelCompleteRuntimeData = levelCompleteRuntimeData;
            // The parameter and field both end in "Runtime" without "Data". The property that
            // returns this value is AddressableProblemsRuntimeData.
            m_addressableProblemsRuntime = addressableProblemsRuntime;
            m_autoUpdateWarningRuntimeData = autoUpdateWarningRuntimeData;
            m_autoUpdateConfirmRuntimeData = autoUpdateConfirmRuntimeData;
            m_loseLevelAdPlacementRuntimeData = loseLevelAdPlacementRuntimeData;
            m_newYearPopupRuntimeData = newYearPopupRuntimeData;
            m_royalClubRuntimeData = royalClubRuntimeData;
            m_oldRoyalClubRuntimeData = oldRoyalClubRuntimeData;
            m_royalClubPurchasedRuntimeData = royalClubPurchasedRuntimeData;
            m_firstPurchaseOfferRuntimeData = firstPurchaseOfferRuntimeData;
            // The parameter name carries "RuntimeData" and the field name does not. The
            // CupsLeaderboardRuntimeData property returns what is stored here.
            m_cupsEventLeaderboardData = cupsEventLeaderboardRuntimeData;
            m_cupsEventFinalizedRuntimeData = cupsEventFinalizedRuntimeData;
            m_cupsMainWindowRuntimeData = cupsMainWindowRuntimeData;
            // The parameter waterFallPopupRuntimeData is stored in m_waterFallRuntimeData. It is
            // read back through WaterFallPopupRuntimeData.
            m_waterFallRuntimeData = waterFallPopupRuntimeData;
            m_dailyOfferRuntimeData = dailyOfferRuntimeData;
            m_taroOfferRuntimeData = taroOfferRuntimeData;
            m_royalClubBigShopRuntimeData = royalClubBigShopRuntimeData;
            m_starterPackRuntimeData = starterPackRuntimeData;
            m_discardStarterPackRuntimeData = discardStarterPackRuntimeData;
            // The parameter snakeOfferPopupRuntimeData is stored in m_snakeOfferRuntimeData. It is
            // read back through SnakeOfferRuntimeData.
            m_snakeOfferRuntimeData = snakeOfferPopupRuntimeData;
            m_dailyOfferEndRuntimeData = dailyOfferEndRuntimeData;
            // The free-crystal argument goes into the one underscore-prefixed field. It is the
            // only assignment that does not target an "m_" name.
            _freeCrystalRuntimeData = freeCrystalRuntimeData;
            // The last two arguments are the Steam variants of the Royal Club data. They are
            // stored like every other entry, with nothing that chooses between them and the
            // non-Steam Royal Club entries. Any selection between the variants is left to the code
            // that reads the properties.
            m_royalClubPurchasedSteamRuntimeData = royalClubPurchasedSteamRuntimeData;
            m_royalClubSteamRuntimeData = royalClubSteamRuntimeData;
        }
    }
}
