/*
 * Drives a pre-level window that offers one kind of booster in several pack sizes for crystals,
 * with an optional rewarded-ad choice on the single pack. Initialize first derives the level's
 * commercial flag and the requested booster type from the runtime data. It then writes the help
 * text, builds an ordered list of offer models and instantiates one view element per model; Show
 * and Close only show or tear down those elements. Each offer's purchase callback debits crystals,
 * adds to the stored boost count and shows a reward popup whose callback reopens the level preview
 * and closes this window. Whether the single pack gets an ad button depends on remote feature
 * config, the player's paying and club status, and the commercial flag. Methods marked Obsolete
 * hold an alternative rule set, built on level progress and the booster-settings experiment, that
 * Initialize does not call.
 */
using System.Collections.Generic;
using System.Tools.AdsBurst.Models.AddTime;
using System.Tools.AdsBurst.Models.Doublescore;
using System.Tools.AdsBurst.Models.Magnete;
using System.Tools.AdsBurst.Models.Wildcart;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Model;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.ShopWindow.BoosterElement;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Controller
{
    /// <summary>
    /// Keeps the booster type and motivation trigger as per-window state. Both are written during
    /// Initialize and read when elements are spawned, so they must stay unchanged between
    /// BuildCurrentModels and SpawnCurrentOffers.
    /// </summary>
    public class PurchaseNonConsumableBoostController : AbstractPurchaseBoosterController
    {
        /// <summary>
        /// Offer models in display order. BuildSingleModel is the only writer and only appends, so
        /// the order of the builder's calls fixes each offer's position and the index its element
        /// receives. Nothing in this class removes entries, so each Initialize call on the same
        /// instance appends another full set.
        /// </summary>
        private readonly List<BoosterLandingModel> m_currentBoostersList = new List<BoosterLandingModel>();
        /// <summary>
        /// Supplies the element prefab, the parent for spawned elements, the help text field and
        /// the window reference passed when closing.
        /// </summary>
        private readonly IPurchaseBoostViewModel m_viewModel;
        /// <summary>
        /// Also handed to the base constructor; kept here for the level preview and window close
        /// calls in OnCloseButtonClick.
        /// </summary>
        private readonly EventHolder m_eventHolder;
        /// <summary>
        /// Live view elements, one per model with the same index; filled by SpawnCurrentOffers and
        /// emptied by ClearCurrentOffers after each element is closed.
        /// </summary>
        private readonly List<BoosterLandingElement> m_offerElements = new List<BoosterLandingElement>();
        /// <summary>
        /// Per-window input: the level number and level model, the requested booster index and the
        /// stored indices of boosters pre-selected for the level preview.
        /// </summary>
        private readonly PurchaseBoostRuntimeData m_runtimeData;

        /// <summary>
        /// Injected config, read by the ad eligibility checks and by the start-level comparisons in
        /// the obsolete builders.
        /// </summary>
        private readonly FeatureConfigManager m_featureConfigManager;

        /// <summary>
        /// Cast from the runtime booster index in CheckCurrentBooster; it picks the help text key
        /// and which builder BuildCurrentModels runs.
        /// </summary>
        private NonConsumableLevelBoostType m_currentBoosterType;
        /// <summary>
        /// Set by whichever builder runs and passed to every spawned element. If the booster type
        /// matches no builder it keeps its default value.
        /// </summary>
        private MotivationTriggerType m_currentMotivationTiggerType;
        /// <summary>
        /// True for any level whose difficulty is not Easy. It is read by the ad eligibility
        /// checks, so it must be set before the models are built.
        /// </summary>
        private bool m_isCommercialLevel;

        /// <summary>
        /// Only stores dependencies. No model, help text or element exists until Initialize runs.
        /// </summary>
        public PurchaseNonConsumableBoostController(IPurchaseBoostViewModel viewModel, EventHolder eventHolder,
            PurchaseBoostRuntimeData runtimeData, FeatureConfigManager featureConfigManager) : base(viewModel,
            eventHolder)
        {
            m_viewModel = viewModel;
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
            m_featureConfigManager = featureConfigManager;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Order matters here. The commercial flag must be set before the builder calls
            // IsAdMonetizationEligible, SetHelpText and the builder both need the booster type,
            // and SpawnCurrentOffers needs the finished model list plus the trigger type the
            // builder writes.
            CheckForCommercialLevel();
            CheckCurrentBooster();
            SetHelpText();
            BuildCurrentModels();
            // Spawning instantiates and constructs the elements; their Show calls wait for this
            // controller's Show.
            SpawnCurrentOffers();
        }

        public override void Show()
        {
            // Acts only on elements spawned by Initialize; before Initialize the list is empty and
            // nothing happens.
            ShowCurrentOffers();
        }

        public override void Close()
        {
            // Closes and forgets the elements but leaves the model list as it is.
            ClearCurrentOffers();
        }

        private void SpawnCurrentOffers()
        {
            // Clearing first keeps the element list one-to-one with the models; earlier elements
            // are dropped from the list without being closed here.
            m_offerElements.Clear();
            for (var i = 0; i < m_currentBoostersList.Count; i++)
            {
                var boosterModel = m_currentBoostersList[i];
                // Each clone is parented under the view model's container, so its sibling order
                // follows the model list order.
                var itemElement = Object.Instantiate(m_viewModel.ElementPrefab, m_viewModel.PrefabParent);
                // The index is the model's position: with the current builders 0 is the single
                // pack, 1 the five-pack and 2 the ten-pack.
                itemElement.Construct(m_currentBoosterType, m_currentMotivationTiggerType, boosterModel, i);
                m_offerElements.Add(itemElement);
            }
        }

        private void ShowCurrentOffers()
        {
            // Forwards Show to every element in spawn order.
            foreach (var boosterLandingElement in m_offerElements) boosterLandingElement.Show();
        }

        private void ClearCurrentOffers()
        {
            // Every element gets Close before the list is emptied, so none stays referenced by
            // this controller.
            foreach (var boosterLandingElement in m_offerElements) boosterLandingElement.Close();
            m_offerElements.Clear();
        }

        /// <summary>
        /// Also passed as the callback of every reward popup this class opens, so a crystal
        /// purchase or an ad reward ends the same way as pressing close: back to the level preview.
        /// </summary>
        public override void OnCloseButtonClick()
        {
            // Rebuilds the pre-selected list from the stored indices so the preview reopens with
            // the same pre-selected boosters this window was given.
            var boostPreSelectedInfList = GetPreSelectedBoosters();
            // The preview is requested before this window is closed through the event holder; the
            // remaining argument is passed as given.
            m_eventHolder.ShowLevelPreview(m_runtimeData.LevelModel, boostPreSelectedInfList, -1);
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        private List<NonConsumableLevelBoostType> GetPreSelectedBoosters()
        {
            var boostPreSelectedInfList = new List<NonConsumableLevelBoostType>();
            // An empty index list gives an empty result. Each int is cast straight to the enum, so
            // 0 maps to the member whose value is 0, and an int with no member still casts without
            // error.
            for (var i = 0; i < m_runtimeData.PreSelectedBoostersIndex.Count; i++)
            {
                var boostType = (NonConsumableLevelBoostType) m_runtimeData.PreSelectedBoostersIndex[i];
                boostPreSelectedInfList.Add(boostType);
            }

            return boostPreSelectedInfList;
        }

        private void SetHelpText()
        {
            // Magnet and AddTime need a number in their text and take the format branch; every
            // other type uses a plain key built from the enum name, for example
            // Help/boost_DoubleScore_descryption.
            if (m_currentBoosterType != NonConsumableLevelBoostType.Magnet &&
                m_currentBoosterType != NonConsumableLevelBoostType.AddTime)
            {
                var translation = LocalizationManager.GetTranslation("Help/boost_" + m_currentBoosterType + "_descryption");
                m_viewModel.BoosterHelpText.text = translation;
            }
            else
            {
                // Stays 0 until the AddTime branch assigns it; the Magnet path never reads it.
                var addTime = 0;
                // The booster-settings experiment flag picks the alternative Magnet text and the
                // source of the AddTime number.
                var isBoosterAlternateText =
                    ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;

                if (m_currentBoosterType == NonConsumableLevelBoostType.Magnet)
                {
                    // With the experiment on, the alternative Magnet text receives
                    // MagnetPairCountValue as its format argument; with it off, the plain key is
                    // used with no formatting.
                    if (isBoosterAlternateText)
                    {
                        var translation =
                            LocalizationManager.GetTranslation("Help/boost_" + m_currentBoosterType +
                                                               "_alternative_descryption");
                        m_viewModel.BoosterHelpText.text = string.Format(translation,
                            ApplicationContainer.Instance.FeatureConfigManager.Config.MagnetPairCountValue);
                    }
                    else
                    {
                        var translation = LocalizationManager.GetTranslation("Help/boost_" + m_currentBoosterType +
                                                                             "_descryption");
                        m_viewModel.BoosterHelpText.text = translation;
                    }
                }
                else
                {
                    // Inside this branch the type can only be AddTime, because Magnet was handled
                    // above, so this test always passes.
                    if (m_currentBoosterType == NonConsumableLevelBoostType.AddTime)
                        if (isBoosterAlternateText)
                            addTime = (int) ApplicationContainer.Instance.FeatureConfigManager.Config
                                .PocketWatchAddTimeValue;
                        else
                            addTime = (int) ApplicationContainer.Instance.GlobalConst.ADD_TIME;

                    // AddTime always uses the alternative key, formatted with whichever value the
                    // experiment flag chose.
                    var translation = LocalizationManager.GetTranslation("Help/boost_" + m_currentBoosterType +
                                                                         "_alternative_descryption");
                    m_viewModel.BoosterHelpText.text = string.Format(translation, addTime);
                }
            }
        }

        private void CheckCurrentBooster()
        {
            // No range check: an index with no matching member passes through, yields a numeric
            // help key and makes BuildCurrentModels build nothing.
            m_currentBoosterType = (NonConsumableLevelBoostType) m_runtimeData.BoosterIndex;
        }

        /// <summary>
        /// A level counts as commercial for any difficulty other than Easy. This flag decides ad
        /// eligibility on commercial levels.
        /// </summary>
        private void CheckForCommercialLevel()
        {
            // The level model is looked up again by the runtime level number rather than taken
            // from the runtime LevelModel.
            var levelDifficulty = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                .GetLevelModel(m_runtimeData.LevelNumber)
                .CurrentLevelDifficulty;
            m_isCommercialLevel = levelDifficulty != LevelDifficulty.Easy;
        }

        private void BuildCurrentModels()
        {
            // Only these four types produce offers. Any other type leaves the model list empty, so
            // no elements spawn and the trigger type keeps its default.
            switch (m_currentBoosterType)
            {
                case NonConsumableLevelBoostType.DoubleScore:
                    BuildDoubleScoreModels();
                    break;
                case NonConsumableLevelBoostType.AddTime:
                    BuildAddTimeModels();
                    break;
                case NonConsumableLevelBoostType.Magnet:
                    BuildMagnetModels();
                    break;
                case NonConsumableLevelBoostType.TrippleWildcard:
                    BuildWildCardModels();
                    break;
            }
        }

        /// <summary>
        /// Builds three offers in fixed order: the single pack, which gets an ad button only when
        /// IsAdMonetizationEligible holds, then the five- and ten-packs, which never carry one.
        /// Sprite and name are shared by all three, and each callback captures its own count and
        /// price constant.
        /// </summary>
        private void BuildDoubleScoreModels()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            // The icon is looked up by name in the booster sprite atlas; the same Sprite is
            // captured by the callbacks and later shown in the reward popup.
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
            // Name key is common/boost_ plus the enum member name, for example
            // common/boost_DoubleScore.
            var nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.DoubleScore.ToString());

            // Set here because only the builder knows which booster it handles; SpawnCurrentOffers
            // reads it afterwards.
            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartDoubleScore;

            // Both branches give the single pack the same purchase callback; eligibility only
            // decides whether the ad action and the availableWithAds flag are added.
            if (!IsAdMonetizationEligible())
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .DOUBLE_SCORE_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .DOUBLE_SCORE_1X_PRICE);
                });
            }
            else
            {
                // canPurchase true, OnAdsDoubleScoreButtonClick as the watch-ad action and
                // availableWithAds true mark this offer as obtainable both for crystals and by ad.
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .DOUBLE_SCORE_1X_PRICE,
                    () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .DOUBLE_SCORE_1X_PRICE);
                    }, true, OnAdsDoubleScoreButtonClick, true);
            }

            // Price constants are widened to the double parameter here but passed as int to
            // PurchaseNonConsumableBoost, so the shown price and the debited amount come from the
            // same constant.
            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .DOUBLE_SCORE_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .DOUBLE_SCORE_5X_PRICE);
            }, true);

            BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                .DOUBLE_SCORE_10X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .DOUBLE_SCORE_10X_PRICE);
            }, true);
        }

        /// <summary>
        /// Same three-offer layout as the double-score builder, using the AddTime icon, trigger, ad
        /// handler and ADD_TIME price constants.
        /// </summary>
        private void BuildAddTimeModels()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            // Written before the offers are built; the spawned elements read it afterwards.
            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartAddTime;
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME);
            var nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.AddTime.ToString());


            // Only the single pack depends on eligibility; the five- and ten-packs below are
            // purchase only.
            if (!IsAdMonetizationEligible())
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_1X_PRICE);
                });
            }
            else
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_1X_PRICE);
                }, true, OnAdsAddTimeButtonClick, true);
            }

            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .ADD_TIME_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_5X_PRICE);
            }, true);

            BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                .ADD_TIME_10X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_10X_PRICE);
            }, true);
        }

        /// <summary>
        /// Same three-offer layout, using the Magnet icon, trigger, ad handler and MAGNET price
        /// constants.
        /// </summary>
        private void BuildMagnetModels()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartMagnete;
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME);
            var nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.Magnet.ToString());

            // Eligibility decides only whether the single pack carries OnAdsMagneteButtonClick.
            if (!IsAdMonetizationEligible())
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_1X_PRICE);
                });
            }
            else
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_1X_PRICE);
                }, true, OnAdsMagneteButtonClick, true);
            }

            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .MAGNET_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_5X_PRICE);
            }, true);

            BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                .MAGNET_10X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_10X_PRICE);
            }, true);
        }

        /// <summary>
        /// Same three-offer layout, using the wildcard icon, trigger, ad handler and WILD_CARD
        /// price constants; the name key uses the TrippleWildcard member name.
        /// </summary>
        private void BuildWildCardModels()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartWildcart;
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME);
            var nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.TrippleWildcard.ToString());


            // Eligibility decides only whether the single pack carries OnAdsWildCartButtonClick.
            if (!IsAdMonetizationEligible())
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_1X_PRICE,
                    () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE);
                    });
            }
            else
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_1X_PRICE,
                    () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE);
                    }, true, OnAdsWildCartButtonClick, true);
            }

            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .WILD_CARD_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .WILD_CARD_5X_PRICE);
            }, true);

            BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                .WILD_CARD_10X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .WILD_CARD_10X_PRICE);
            }, true);
        }

        /// <summary>
        /// Wraps the arguments into a BoosterLandingModel and appends it, so call order is display
        /// order. The defaults describe a plain purchasable offer with no callbacks and no ad
        /// availability; callers that want an ad button pass an ad action together with
        /// availableWithAds true.
        /// </summary>
        private void BuildSingleModel(Sprite image, string name, int count, double price,
            global::System.Action onPurchaseAction = null, bool canPurchase = true, global::System.Action onWatchAdAction = null,
            bool availableWithAds = false)
        {
            var boosterLandingModel = new BoosterLandingModel(image, name, count, price, onPurchaseAction, canPurchase,
                onWatchAdAction, availableWithAds);
            m_currentBoostersList.Add(boosterLandingModel);
        }

        /// <summary>
        /// Crystal purchase flow for one offer: debit, grant, show the reward, refresh counters, or
        /// send the player to the crystal shop when the debit fails.
        /// </summary>
        private void PurchaseNonConsumableBoost(NonConsumableLevelBoostType type, Sprite sprite, int count, int price)
        {
            // Nothing is granted unless DebitCrystal reports success, so a failed debit leaves the
            // boost count untouched.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.DebitCrystal(price))
            {
                // Adds to the stored count rather than replacing it: with 2 owned, buying the
                // five-pack stores 7. The third argument is passed as 0.
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(type,
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(type) + count, 0);

                // The popup text is the pack size, for example "5", next to the booster icon.
                var rewardModel = new ItemRewardModel(sprite, count.ToString());
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
                // OnCloseButtonClick is handed over as the popup's callback, which leads back to
                // the level preview and closes this window.
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased,
                    OnCloseButtonClick);
                // Raised after the count is stored, so listeners read the new value.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            }
            else
            {
                // On a failed debit the shop opens on the crystal tab; this method does not close
                // the purchase window.
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowShopWindow(
                    ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false, null, true);
            }
        }

        /// <summary>
        /// Each ad button handler only checks whether its motivation trigger is available and shows
        /// the no-ads message when it is not; when it is available the handler does nothing
        /// further.
        /// </summary>
        private void OnAdsDoubleScoreButtonClick()
        {
            if (!Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(
                MotivationTriggerType.LevelStartDoubleScore))
                ShowNoAdsMessage();
        }

        /// <summary>
        /// Same check for the AddTime trigger.
        /// </summary>
        private void OnAdsAddTimeButtonClick()
        {
            if (!Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(
                MotivationTriggerType.LevelStartAddTime))
                ShowNoAdsMessage();
        }

        /// <summary>
        /// Same check for the wildcard trigger.
        /// </summary>
        private void OnAdsWildCartButtonClick()
        {
            if (!Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(
                MotivationTriggerType.LevelStartWildcart))
                ShowNoAdsMessage();
        }

        /// <summary>
        /// Same check for the Magnet trigger.
        /// </summary>
        private void OnAdsMagneteButtonClick()
        {
            if (!Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(
                MotivationTriggerType.LevelStartMagnete))
                ShowNoAdsMessage();
        }

        /// <summary>
        /// Grants the double-score ad reward: logs the finished ad event, turns on the double-score
        /// ads burst and shows a reward popup of one. Unlike the crystal path it does not change
        /// the stored boost count.
        /// </summary>
        private void AdRewardAdsDoublScorBoost()
        {
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
            // Fixed at 1 whatever pack the ad was shown for; it only becomes the popup text.
            var translatedCount = 1;
            // Logged with status finished, pairing with the started event from
            // ReportDoubleScoreAdStarted.
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing", "add x2 score", "finished");
            // The burst is selected by its model interface type, so each booster switches on its
            // own burst.
            Singleton<ApplicationContainer>.Instance.AdsBurstService.SetActiveAdsBurst<IDoubleBurstAdsModel>(true);
            var rewardModel = new ItemRewardModel(tempSprite, translatedCount.ToString());

            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            // Ends like a purchase: the popup's callback returns to the level preview and closes
            // this window.
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased,
                OnCloseButtonClick);
        }

        /// <summary>
        /// AddTime variant of the ad reward: finished event, AddTime burst, popup of one, no change
        /// to the stored count.
        /// </summary>
        private void AdRewardAdsAddTimeBoost()
        {
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME);
            var translatedCount = 1;
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing", "add pocket watch", "finished");
            Singleton<ApplicationContainer>.Instance.AdsBurstService.SetActiveAdsBurst<IAddTimeAdsBurstModel>(true);
            var rewardModel = new ItemRewardModel(tempSprite, translatedCount.ToString());

            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased,
                OnCloseButtonClick);
        }

        /// <summary>
        /// Wildcard variant of the ad reward, with the same steps and the wildcard burst.
        /// </summary>
        private void AdRewardAdsWildCartBoost()
        {
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME);
            var translatedCount = 1;
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing", "add wild card", "finished");
            Singleton<ApplicationContainer>.Instance.AdsBurstService.SetActiveAdsBurst<IWildcartBurstAdsModel>(true);
            var rewardModel = new ItemRewardModel(tempSprite, translatedCount.ToString());

            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased,
                OnCloseButtonClick);
        }

        /// <summary>
        /// Magnet variant of the ad reward, with the same steps and the Magnet burst.
        /// </summary>
        private void AdRewardAdsMagnetBoost()
        {
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME);
            var translatedCount = 1;
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing",
                "add magnete", "finished");
            Singleton<ApplicationContainer>.Instance.AdsBurstService.SetActiveAdsBurst<IMagneteBurstAdsModel>(true);
            var rewardModel = new ItemRewardModel(tempSprite, translatedCount.ToString());

            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased,
                OnCloseButtonClick);
        }

        /// <summary>
        /// Logs the flag on every call, so each eligibility check writes one debug line before
        /// returning the config value.
        /// </summary>
        private bool IsAdMonetizationActive()
        {
            Debug.Log(
                $"!!! is ad M active: {m_featureConfigManager.Config.IsPreLevelBoosterAdsMonetizationActive}");
            return m_featureConfigManager.Config.IsPreLevelBoosterAdsMonetizationActive;
        }

        /// <summary>
        /// Decides whether the single pack gets an ad button. False when the feature is off, or
        /// when the player was paying at session start, paying users are excluded by config and
        /// RoyalClubController reports no purchase, subscription or crowns. Otherwise Easy levels
        /// qualify and other levels follow PreLevelBoosterAdAvailableForCommercialLevel; for
        /// example a non-paying player on a non-Easy level with that option off gets false.
        /// </summary>
        private bool IsAdMonetizationEligible()
        {
            if (!IsAdMonetizationActive()) return false;

            var result = false;

            var isPayingUser = Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart;
            var isPayingUserEligible = m_featureConfigManager.Config.PreLevelBoosterAdAvailableForPayingUsers;
            var isRoyalUser = Singleton<ApplicationContainer>.Instance.RoyalClubController
                .IsOfferPurchasedOrSubscribedOrHasCrowns();

            // A paying player still passes when config allows paying users or when the club check
            // succeeds.
            if (isPayingUser && !isPayingUserEligible && !isRoyalUser)
            {
                return false;
            }

            var isAdEligiblePerLevelType = m_featureConfigManager.Config.PreLevelBoosterAdAvailableForCommercialLevel;

            // Relies on CheckForCommercialLevel having run first; otherwise the flag reads as its
            // default false and every level is handled as Easy.
            if (!m_isCommercialLevel)
                result = true;
            else result = isAdEligiblePerLevelType;

            return result;
        }

        /// <summary>
        /// Progress-based eligibility used only by the obsolete builders. Unlike
        /// IsAdMonetizationEligible it does not check whether the feature is active, so those
        /// callers test IsAdMonetizationActive first.
        /// </summary>
        [global::System.Obsolete]
        private bool IsAdMonetizationEligibleObsolete()
        {
            var result = false;
            var isEligibleForAdMonetization = false;
            var currentLevelCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();

            // When completed levels equal the start index, the level being opened decides: with
            // start index 10 and 10 done, levels 10 and 11 qualify and level 9 does not. Otherwise
            // completed levels must exceed the index, so 11 done qualifies and 9 done does not.
            if (currentLevelCount == m_featureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd)
            {
                isEligibleForAdMonetization =
                    m_runtimeData.LevelNumber >= m_featureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd;
            }
            else
            {
                isEligibleForAdMonetization = currentLevelCount >
                                              m_featureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd;
            }

            var isPayingUser = Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart;
            var isPayingUserEligible = m_featureConfigManager.Config.PreLevelBoosterAdAvailableForPayingUsers;
            var isRoyalUser = Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            // Same paying gate as IsAdMonetizationEligible, applied after the progress check.
            if (isPayingUser && !isPayingUserEligible && !isRoyalUser)
            {
                return false;
            }

            // Failing on progress still returns true on Easy levels, so past the paying gate an
            // Easy level qualifies at any progress.
            if (isEligibleForAdMonetization) result = true;
            else result = !m_isCommercialLevel;

            return result;
        }

        [global::System.Obsolete]
        private void BuildDoubleScoreModelsObsolete()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
            var nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.DoubleScore.ToString());

            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartDoubleScore;
            // Read once and reused both for the single-pack branches and for choosing the larger
            // packs.
            var isBoosterAlternateText =
                Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;


            if (IsAdMonetizationActive())
            {
                if (IsAdMonetizationEligibleObsolete())
                {
                    // Both experiment branches build the same offer, so the flag does not change
                    // the single pack here.
                    if (isBoosterAlternateText)
                    {
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .DOUBLE_SCORE_1X_PRICE,
                            () =>
                            {
                                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                    .DOUBLE_SCORE_1X_PRICE);
                            }, true, OnAdsDoubleScoreButtonClick, true);
                    }
                    else
                    {
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .DOUBLE_SCORE_1X_PRICE,
                            () =>
                            {
                                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                    .DOUBLE_SCORE_1X_PRICE);
                            }, true, OnAdsDoubleScoreButtonClick, true);
                    }
                }
                else if (!m_isCommercialLevel && m_runtimeData.LevelNumber <
                    m_featureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd)
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .DOUBLE_SCORE_1X_PRICE,
                        () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .DOUBLE_SCORE_1X_PRICE);
                        }, true, OnAdsDoubleScoreButtonClick, true);
                }
                else
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .DOUBLE_SCORE_1X_PRICE,
                        () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .DOUBLE_SCORE_1X_PRICE);
                        }, true);
                }
            }
            else if (!m_isCommercialLevel)
            {
                if (isBoosterAlternateText)
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .DOUBLE_SCORE_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .DOUBLE_SCORE_1X_PRICE);
                    }, true, OnAdsDoubleScoreButtonClick, true);
                }
                else
                {
                    // With the experiment off, players who were paying at session start get no ad
                    // button on Easy levels; everyone else gets one.
                    if (Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart)
                    {
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .DOUBLE_SCORE_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .DOUBLE_SCORE_1X_PRICE);
                        }, true);
                    }
                    else
                    {
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .DOUBLE_SCORE_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .DOUBLE_SCORE_1X_PRICE);
                        }, true, OnAdsDoubleScoreButtonClick, true);
                    }
                }
            }
            else
            {
                // Commercial levels with ad monetization inactive get a purchase-only single pack.
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .DOUBLE_SCORE_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .DOUBLE_SCORE_1X_PRICE);
                }, true);
            }

            // The experiment swaps the ten-pack for a three-pack: on gives packs of 1, 3 and 5,
            // off gives 1, 5 and 10.
            if (isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .DOUBLE_SCORE_3X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .DOUBLE_SCORE_3X_PRICE);
                }, true);

            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .DOUBLE_SCORE_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .DOUBLE_SCORE_5X_PRICE);
            }, true);

            // The ten-pack is built only when the experiment is off.
            if (!isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .DOUBLE_SCORE_10X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.DoubleScore, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .DOUBLE_SCORE_10X_PRICE);
                }, true);
        }

        /// <summary>
        /// Same decision tree and pack rules as the double-score obsolete builder, with the AddTime
        /// icon, trigger, ad handler and price constants.
        /// </summary>
        [global::System.Obsolete]
        private void BuildAddTimeModelsObsolete()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartAddTime;
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME);
            var nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.AddTime.ToString());
            var isBoosterAlternateText =
                Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;

            if (IsAdMonetizationActive())
            {
                // Both experiment branches below build the same ad-enabled single pack.
                if (IsAdMonetizationEligibleObsolete())
                {
                    if (isBoosterAlternateText)
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .ADD_TIME_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .ADD_TIME_1X_PRICE);
                        }, true, OnAdsAddTimeButtonClick, true);
                    else
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .ADD_TIME_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .ADD_TIME_1X_PRICE);
                        }, true, OnAdsAddTimeButtonClick, true);
                }
                else if (!m_isCommercialLevel && m_runtimeData.LevelNumber <
                    m_featureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd)
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .ADD_TIME_1X_PRICE);
                    }, true, OnAdsAddTimeButtonClick, true);
                }
                else
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .ADD_TIME_1X_PRICE);
                    }, true);
                }
            }
            else if (!m_isCommercialLevel)
            {
                if (isBoosterAlternateText)
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .ADD_TIME_1X_PRICE);
                    }, true, OnAdsAddTimeButtonClick, true);
                else
                {
                    // With the experiment off, only players who were not paying at session start
                    // get the ad button here.
                    if (Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart)
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .ADD_TIME_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .ADD_TIME_1X_PRICE);
                        }, true);
                    else
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .ADD_TIME_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .ADD_TIME_1X_PRICE);
                        }, true, OnAdsAddTimeButtonClick, true);
                }
            }
            else
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_1X_PRICE);
                }, true);
            }

            // Experiment on adds the three-pack and, further down, drops the ten-pack.
            if (isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_3X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_3X_PRICE);
                }, true);

            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .ADD_TIME_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_5X_PRICE);
            }, true);

            if (!isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .ADD_TIME_10X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.AddTime, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .ADD_TIME_10X_PRICE);
                }, true);
        }

        /// <summary>
        /// Same decision tree and pack rules as the double-score obsolete builder, with the Magnet
        /// icon, trigger, ad handler and price constants.
        /// </summary>
        [global::System.Obsolete]
        private void BuildMagnetModelsObsolete()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartMagnete;
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME);
            var nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.Magnet.ToString());

            var isBoosterAlternateText =
                Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;

            if (IsAdMonetizationActive())
            {
                if (IsAdMonetizationEligibleObsolete())
                {
                    // Both experiment branches below build the same ad-enabled single pack.
                    if (isBoosterAlternateText)
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .MAGNET_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .MAGNET_1X_PRICE);
                        }, true, OnAdsMagneteButtonClick, true);
                    else
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .MAGNET_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .MAGNET_1X_PRICE);
                        }, true, OnAdsMagneteButtonClick, true);
                }
                else if (!m_isCommercialLevel && m_runtimeData.LevelNumber <
                    m_featureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd)
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .MAGNET_1X_PRICE);
                    }, true, OnAdsMagneteButtonClick, true);
                }
                else
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .MAGNET_1X_PRICE);
                    }, true);
                }
            }
            else if (!m_isCommercialLevel)
            {
                if (isBoosterAlternateText)
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .MAGNET_1X_PRICE);
                    }, true, OnAdsMagneteButtonClick, true);
                else
                {
                    // With the experiment off, only players who were not paying at session start
                    // get the ad button here.
                    if (Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart)
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .MAGNET_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .MAGNET_1X_PRICE);
                        }, true);
                    else
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .MAGNET_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .MAGNET_1X_PRICE);
                        }, true, OnAdsMagneteButtonClick, true);
                }
            }
            else
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_1X_PRICE);
                }, true);
            }

            // Experiment on adds the three-pack and, further down, drops the ten-pack.
            if (isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_3X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_3X_PRICE);
                }, true);

            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .MAGNET_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_5X_PRICE);
            }, true);

            if (!isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .MAGNET_10X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.Magnet, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .MAGNET_10X_PRICE);
                }, true);
        }

        /// <summary>
        /// Same decision tree and pack rules as the other obsolete builders; it differs in its name
        /// text, which takes an _alternative suffix while the experiment is active.
        /// </summary>
        [global::System.Obsolete]
        private void BuildWildCardModelsObsolete()
        {
            const string boosterLocalizationPrefix = "common/boost_";
            m_currentMotivationTiggerType = MotivationTriggerType.LevelStartWildcart;
            var tempSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME);
            string nameText;
            // The enum is concatenated directly; string concatenation calls ToString, so the key
            // has the same common/boost_TrippleWildcard form used elsewhere.
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config
                .IsBoosterSettingsExperimentActive)
                nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.TrippleWildcard +
                                                              "_alternative");
            else
                nameText = LocalizationManager.GetTranslation(boosterLocalizationPrefix +
                                                              NonConsumableLevelBoostType.TrippleWildcard);
            // Reads the same experiment flag again for the branches below.
            var isBoosterAlternateText =
                Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;

            if (IsAdMonetizationActive())
            {
                if (IsAdMonetizationEligibleObsolete())
                {
                    // Both experiment branches below build the same ad-enabled single pack.
                    if (isBoosterAlternateText)
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .WILD_CARD_1X_PRICE);
                        }, true, OnAdsWildCartButtonClick, true);
                    else
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .WILD_CARD_1X_PRICE);
                        }, true, OnAdsWildCartButtonClick, true);
                }
                else if (!m_isCommercialLevel && m_runtimeData.LevelNumber <
                    m_featureConfigManager.Config.StartLevelIndexForPreLevelBoosterAd)
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE);
                    }, true, OnAdsWildCartButtonClick, true);
                }
                else
                {
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE);
                    }, true);
                }
            }
            else if (!m_isCommercialLevel)
            {
                if (isBoosterAlternateText)
                    BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_1X_PRICE, () =>
                    {
                        PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE);
                    }, true, OnAdsWildCartButtonClick, true);
                else
                {
                    // With the experiment off, only players who were not paying at session start
                    // get the ad button here.
                    if (Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart)
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .WILD_CARD_1X_PRICE);
                        }, true);
                    else
                        BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                            .WILD_CARD_1X_PRICE, () =>
                        {
                            PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                                .WILD_CARD_1X_PRICE);
                        }, true, OnAdsWildCartButtonClick, true);
                }
            }
            else
            {
                BuildSingleModel(tempSprite, nameText, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .WILD_CARD_1X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 1, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_1X_PRICE);
                }, true);
            }

            // Experiment on adds the three-pack and, further down, drops the ten-pack.
            if (isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .WILD_CARD_3X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 3, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_3X_PRICE);
                }, true);

            BuildSingleModel(tempSprite, nameText, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                .WILD_CARD_5X_PRICE, () =>
            {
                PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 5, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .WILD_CARD_5X_PRICE);
            }, true);

            if (!isBoosterAlternateText)
                BuildSingleModel(tempSprite, nameText, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                    .WILD_CARD_10X_PRICE, () =>
                {
                    PurchaseNonConsumableBoost(NonConsumableLevelBoostType.TrippleWildcard, tempSprite, 10, Singleton<ApplicationContainer>.Instance.GlobalConst
                        .WILD_CARD_10X_PRICE);
                }, true);
        }

        /// <summary>
        /// Static analytics hooks that log the started status of each booster's pre-level ad; they
        /// use no instance state. Each pairs with the finished event logged by the matching
        /// AdReward method.
        /// </summary>
        internal static void ReportDoubleScoreAdStarted()
        {
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing", "add x2 score", "started");
        }

        internal static void ReportAddTimeAdStarted()
        {
            // Uses the same category and label as AdRewardAdsAddTimeBoost, so started and finished
            // events match up.
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing", "add pocket watch", "started");
        }

        internal static void ReportWildCardAdStarted()
        {
            // Uses the same category and label as AdRewardAdsWildCartBoost.
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing", "add wild card", "started");
        }

        internal static void ReportMagnetAdStarted()
        {
            // Uses the same category and label as AdRewardAdsMagnetBoost.
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement(
                "pre level landing", "add magnete", "started");
        }
    }
}
