/*
 * Drives the purchase window for one consumable level booster. Initialize reads the booster kind
 * from shared runtime data, sets the localized help text, builds a list of pack offers, spawns one
 * landing element per offer and then pauses the game. Each offer carries a crystal purchase
 * callback. The single-unit offer can also carry a watch-ad callback when ad monetization is on
 * and the eligibility checks pass. Purchases debit crystals and raise the stored boost count,
 * while ad rewards add unlimited boosts and start a placement cooldown; both show a reward popup
 * whose callback is OnCloseButtonClick, which unpauses the game and asks for the window to close.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Model;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData;
using Assets.Scripts.UI.Window.ShopWindow.BoosterElement;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Controller
{
    public class PurchaseConsumableBoostController : AbstractPurchaseBoosterController
    {
        private readonly IPurchaseBoostViewModel m_viewModel;
        private readonly EventHolder m_eventHolder;
        private readonly PurchaseBoostRuntimeData m_runtimeData;
        /// <summary>
        /// Offer models in display order. The Build methods fill it during Initialize, and
        /// SpawnCurrentOffers creates one element per entry, passing each entry's index along.
        /// </summary>
        private readonly List<BoosterLandingModel> m_currentBoostersList = new List<BoosterLandingModel>();
        /// <summary>
        /// Elements instantiated from the prefab. Show and Close work on this list, and Close
        /// empties it after closing every element.
        /// </summary>
        private readonly List<BoosterLandingElement> m_offerElements = new List<BoosterLandingElement>();
        /// <summary>
        /// Injected config manager, used by the eligibility and monetization checks; the other
        /// config reads in this class go through ApplicationContainer.Instance instead.
        /// </summary>
        private readonly FeatureConfigManager m_featureConfigManager;

        /// <summary>
        /// Set from runtime data in CheckCurrentBooster; the help text, the choice of Build method
        /// and every spawned element depend on it.
        /// </summary>
        private ConsumableLevelBoostType m_currentBoosterType;
        /// <summary>
        /// Set by whichever Build method runs and handed to every spawned element. For booster
        /// kinds the switch in BuildCurrentModels does not handle, it keeps its default value.
        /// </summary>
        private MotivationTriggerType m_currentMotivationTiggerType;

        /// <summary>
        /// The view model and event holder go to the base constructor and are also kept here for
        /// the private helpers.
        /// </summary>
        public PurchaseConsumableBoostController(
            IPurchaseBoostViewModel viewModel,
            EventHolder eventHolder,
            PurchaseBoostRuntimeData runtimeData,
            FeatureConfigManager featureConfigManager) : base(viewModel, eventHolder)
        {
            m_viewModel = viewModel;
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
            m_featureConfigManager = featureConfigManager;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Order matters here. The booster type must be resolved before the help text and the
            // models are built. The models must exist before elements are spawned, and
            // SpawnCurrentOffers also reads the trigger type that the Build method sets.
            CheckCurrentBooster();
            SetHelpText();
            BuildCurrentModels();
            SpawnCurrentOffers();
            // Pauses the game once the offers are in place; the matching unpause is issued only in
            // OnCloseButtonClick.
            m_eventHolder.OnSetGamePaused(true,false);
        }

        public override void Show()
        {
          // Only reveals elements that are already spawned, so it does nothing before Initialize
          // has run or after Close has emptied the list.
          ShowCurrentOffers();
        }

        public override void Close()
        {
            // Elements are closed and dropped from the list; the game is not unpaused here.
            ClearCurrentOffers();
        }

        private void SpawnCurrentOffers()
        {
            m_offerElements.Clear();

            // One element is made per model, so the element count always equals the model count,
            // for example three with the experiment on.
            for (int i = 0; i < m_currentBoostersList.Count; i++)
            {
                BoosterLandingModel model = m_currentBoostersList[i];

                // Each instance is parented under PrefabParent and appended as its last child, so
                // on-screen sibling order follows model order.
                BoosterLandingElement instance = UnityEngine.Object.Instantiate<BoosterLandingElement>(
                    m_viewModel.ElementPrefab,
                    m_viewModel.PrefabParent);

                // The loop index tells each element its position among the offers, with 0 being
                // the single-unit pack.
                instance.Construct(m_currentBoosterType, m_currentMotivationTiggerType, model, i);
                m_offerElements.Add(instance);
            }
        }
        
        private void ShowCurrentOffers()
        {
            foreach (BoosterLandingElement element in m_offerElements)
            {
                element.Show();
            }
        }
        
        private void ClearCurrentOffers()
        {
            foreach (BoosterLandingElement element in m_offerElements)
            {
                element.Close();
            }

            m_offerElements.Clear();
        }

        public override void OnCloseButtonClick()
        {
            // Unpausing comes first, so the game resumes even when there is no window reference to
            // close.
            m_eventHolder.OnSetGamePaused(false,false);

            // Guards against a missing view model or window; in that case only the unpause
            // happens.
            if (m_viewModel != null && m_viewModel.ThisWindow != null)
            {
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            }
        }

        private void CheckCurrentBooster()
        {
            // Plain cast of the stored index. An index with no matching enum member still casts;
            // BuildCurrentModels then adds no offers and ToString yields the number, so the help
            // key is built from digits.
            m_currentBoosterType = (ConsumableLevelBoostType)m_runtimeData.BoosterIndex;
        }

        private void SetHelpText()
        {
            if (m_currentBoosterType == ConsumableLevelBoostType.FreezeTime)
            {
                float freezeTime = 0f;

                // With the booster settings experiment on, the duration comes from feature config;
                // otherwise the global constant is used.
                if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    freezeTime = ApplicationContainer.Instance.FeatureConfigManager.Config.TimeFreezeDurationValue;
                else
                    freezeTime = ApplicationContainer.Instance.GlobalConst.FREEZINGTIME_BOOST_DURATION;

                // The key is built from the enum name, giving
                // Help/boost_FreezeTime_alternative_descryption. Its template is then formatted
                // with the duration as argument 0.
                string freezeTimeHelpTemplate = LocalizationManager.GetTranslation(
                    "Help/boost_"
                    + m_currentBoosterType.ToString()
                    + "_alternative_descryption");

                // Math.Floor drops the fraction, so a duration of 7.8 seconds is shown as 7.
                m_viewModel.BoosterHelpText.text = string.Format(freezeTimeHelpTemplate, Math.Floor(freezeTime));
            }
            else
            {
                // Every other booster kind uses the plain description key, with no number
                // inserted.
                m_viewModel.BoosterHelpText.text = LocalizationManager.GetTranslation("Help/boost_" + m_currentBoosterType.ToString() + "_descryption");
            }
        }

        private void BuildCurrentModels()
        {
            // Kinds not listed here fall through with nothing built, which leaves the window with
            // no offers.
            switch (m_currentBoosterType)
            {
                case ConsumableLevelBoostType.FreezeTime:
                    BuildFreezeTimeModels();
                    break;
                case ConsumableLevelBoostType.LineHint:
                    BuildLineHintModels();
                    break;
                case ConsumableLevelBoostType.Hint:
                    BuildHintModels();
                    break;
            }
        }

        private void BuildHintModels()
        {
            // Key prefix for the localized pack name; joined with the enum name it becomes
            // common/boost_Hint.
            string descriptionTemplate = "common/boost_";
            Sprite tempSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME);
            string bustNameTranslate = LocalizationManager.GetTranslation(
                descriptionTemplate + ConsumableLevelBoostType.Hint.ToString());
            // Recorded before any model is built, so SpawnCurrentOffers can pass it to every hint
            // element.
            m_currentMotivationTiggerType = MotivationTriggerType.RewardHint;
            bool isBoosterSettingsExperimentActive = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;

            // Unlike the LineHint and FreezeTime builders, eligibility is checked here only after
            // monetization is confirmed. The offers that result are the same either way.
            if (IsLevelBoosterMonetizationActive())
            {
                bool isAdEligible = IsAdRewardEligible(ConsumableLevelBoostType.Hint);

                if (isAdEligible)
                {
                    // Only the single-unit pack gets the watch-ad callback. Its price and purchase
                    // callback stay in place, so crystals can still be spent on it.
                    BuildSingleModel(tempSprite, bustNameTranslate, 1,
                        ApplicationContainer.Instance.GlobalConst.HINT_1X_PRICE,
                        () => PurchaseConsumableBoost(ConsumableLevelBoostType.Hint, tempSprite, 1, ApplicationContainer.Instance.GlobalConst.HINT_1X_PRICE),
                        canPurchase: true,
                        onWatchAdAction: () => OnAdButtonClick(MotivationTriggerType.RewardHint),
                        availableWithAds: true);
                }
                else
                {
                    BuildSingleModel(tempSprite, bustNameTranslate, 1,
                        ApplicationContainer.Instance.GlobalConst.HINT_1X_PRICE,
                        () => PurchaseConsumableBoost(ConsumableLevelBoostType.Hint, tempSprite, 1, ApplicationContainer.Instance.GlobalConst.HINT_1X_PRICE));
                }
            }
            else
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 1,
                    ApplicationContainer.Instance.GlobalConst.HINT_1X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.Hint, tempSprite, 1, ApplicationContainer.Instance.GlobalConst.HINT_1X_PRICE));
            }

        // Pack sizes depend on the experiment flag read above: on gives 1, 3 and 5, off gives 1, 5
        // and 10. The 5-pack is always offered.
        if(isBoosterSettingsExperimentActive)
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 3,
                    ApplicationContainer.Instance.GlobalConst.HINT_3X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.Hint, tempSprite, 3, ApplicationContainer.Instance.GlobalConst.HINT_3X_PRICE));
            }

            // The lambda reads the price from GlobalConst again when clicked; this is separate
            // from the price value stored in the model.
            BuildSingleModel(tempSprite, bustNameTranslate, 5,
                ApplicationContainer.Instance.GlobalConst.HINT_5X_PRICE,
                () => PurchaseConsumableBoost(ConsumableLevelBoostType.Hint, tempSprite, 5, ApplicationContainer.Instance.GlobalConst.HINT_5X_PRICE));

            if (!isBoosterSettingsExperimentActive)
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 10,
                    ApplicationContainer.Instance.GlobalConst.HINT_10X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.Hint, tempSprite, 10, ApplicationContainer.Instance.GlobalConst.HINT_10X_PRICE));
            }
        }

        private void BuildLineHintModels()
        {
            string descriptionTemplate = "common/boost_";
            // Uses the trigger value as it is spelled in the enum; it must match the one passed to
            // OnAdButtonClick below.
            m_currentMotivationTiggerType = MotivationTriggerType.RevardLinehint;
            Sprite tempSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME);
            string bustNameTranslate = LocalizationManager.GetTranslation(
                descriptionTemplate + ConsumableLevelBoostType.LineHint.ToString());
            bool isBoosterSettingsExperimentActive = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;

            // Eligibility is evaluated first and then combined with the monetization flag; both
            // must hold for the ad option to appear.
            bool isAdEligible = IsAdRewardEligible(ConsumableLevelBoostType.LineHint);

            if (isAdEligible && IsLevelBoosterMonetizationActive())
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 1,
                    ApplicationContainer.Instance.GlobalConst.LINEHINT_1X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.LineHint, tempSprite, 1, ApplicationContainer.Instance.GlobalConst.LINEHINT_1X_PRICE),
                    canPurchase: true,
                    onWatchAdAction: () => OnAdButtonClick(MotivationTriggerType.RevardLinehint),
                    availableWithAds: true);
            }
            else
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 1,
                    ApplicationContainer.Instance.GlobalConst.LINEHINT_1X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.LineHint, tempSprite, 1, ApplicationContainer.Instance.GlobalConst.LINEHINT_1X_PRICE));

            }

            // Same experiment rule as the hint packs: 3-pack with the flag on, 10-pack with it
            // off.
            if (isBoosterSettingsExperimentActive)
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 3,
                   ApplicationContainer.Instance.GlobalConst.LINEHINT_3X_PRICE,
                   () => PurchaseConsumableBoost(ConsumableLevelBoostType.LineHint, tempSprite, 3, ApplicationContainer.Instance.GlobalConst.LINEHINT_3X_PRICE));
            }
            BuildSingleModel(tempSprite, bustNameTranslate, 5,
                     ApplicationContainer.Instance.GlobalConst.LINEHINT_5X_PRICE,
                     () => PurchaseConsumableBoost(ConsumableLevelBoostType.LineHint, tempSprite, 5, ApplicationContainer.Instance.GlobalConst.LINEHINT_5X_PRICE));

            if (!isBoosterSettingsExperimentActive)
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 10,
                     ApplicationContainer.Instance.GlobalConst.LINEHINT_10X_PRICE,
                     () => PurchaseConsumableBoost(ConsumableLevelBoostType.LineHint, tempSprite, 10, ApplicationContainer.Instance.GlobalConst.LINEHINT_10X_PRICE));
            }

        }

        private void BuildFreezeTimeModels()
        {
        string descriptionTemplate = "common/boost_";
            // Recorded before building, so every freeze-time element receives this trigger type.
            m_currentMotivationTiggerType = MotivationTriggerType.RewardFreeze;
            Sprite tempSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME);
            string bustNameTranslate = LocalizationManager.GetTranslation(
                descriptionTemplate + ConsumableLevelBoostType.FreezeTime.ToString());
            bool isBoosterSettingsExperimentActive = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive;

            // Eligibility and monetization must both hold before the single-unit pack gets the ad
            // option.
            bool isAdEligible = IsAdRewardEligible(ConsumableLevelBoostType.FreezeTime);

            if (isAdEligible && IsLevelBoosterMonetizationActive())
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 1,
                    ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_1X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.FreezeTime, tempSprite, 1, ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_1X_PRICE),
                    canPurchase: true,
                    onWatchAdAction: () => OnAdButtonClick(MotivationTriggerType.RewardFreeze),
                    availableWithAds: true);
            }
            else
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 1,
                    ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_1X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.FreezeTime, tempSprite, 1, ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_1X_PRICE));
            }

            // Experiment on adds a 3-pack and drops the 10-pack, matching the other two builders.
            if (isBoosterSettingsExperimentActive)
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 3,
                    ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_3X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.FreezeTime, tempSprite, 3, ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_3X_PRICE));
            }

            BuildSingleModel(tempSprite, bustNameTranslate, 5,
                ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_5X_PRICE,
                () => PurchaseConsumableBoost(ConsumableLevelBoostType.FreezeTime, tempSprite, 5, ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_5X_PRICE));

            if (!isBoosterSettingsExperimentActive)
            {
                BuildSingleModel(tempSprite, bustNameTranslate, 10,
                    ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_10X_PRICE,
                    () => PurchaseConsumableBoost(ConsumableLevelBoostType.FreezeTime, tempSprite, 10, ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_10X_PRICE));
            }
        }

        /// <summary>
        /// Wraps the arguments into one model and appends it, so call order in the Build methods is
        /// the display order. The default arguments give a crystal-only offer with no ad option.
        /// </summary>
        private void BuildSingleModel(Sprite image, string name, int count, double price, Action onPurchaseAction, bool canPurchase = true, Action onWatchAdAction = null, bool availableWithAds = false)
        {
            BoosterLandingModel model = new BoosterLandingModel(image, name, count, price, onPurchaseAction, canPurchase, onWatchAdAction, availableWithAds);
            m_currentBoostersList.Add(model);
        }

        private void OnAdButtonClick()
        {
            bool isAvailable = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerAvailable(MotivationTriggerType.RewardHint);
            if (!isAvailable)
            {
                ShowNoAdsMessage();
                
            }
        }

        private void OnAdButtonClick(MotivationTriggerType adType)
        {
            // An ad counts as available when the event holder reports no active cooldown for this
            // placement.
            bool isAvailable = !m_eventHolder.OnHasActivePlacementCoolDown(adType);

            Action adCompleteAction = GetCorrectAdCompleteAction(adType);
            // When a cooldown is active, the no-ads message is shown instead.
            if (!isAvailable)
            {
                ShowNoAdsMessage();
            }
        }

        /// <summary>
        /// Maps a trigger type to its reward handler and returns null for any other type. The
        /// advertisement analytics event is sent on every call, before the lookup and whatever the
        /// type.
        /// </summary>
        private Action GetCorrectAdCompleteAction(MotivationTriggerType adType)
        {
            ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("level", "add booster", "finished");
            switch (adType)
            {
                case MotivationTriggerType.RewardHint:

                    return () => OnHintAdWatched();

                case MotivationTriggerType.RewardFreeze:

                    return () => OnTimeFreezeAdWatched();

                case MotivationTriggerType.RevardLinehint:

                    return () => OnLineHintAdWatched();
            }

            return null;
        }

        private void ActivateLevelBoosterAdCooldown(MotivationTriggerType placementType)
        {
            // The cooldown length is read from feature config in seconds and registered per
            // placement through the event holder.
            float cooldownDuration = ApplicationContainer.Instance.FeatureConfigManager.Config.GameTimeAdCooldownInSeconds;
            m_eventHolder.OnAddLevelBoosterAdPlacement(placementType, cooldownDuration);
        }

        /// <summary>
        /// Grants the configured number of unlimited hints, refreshes the level booster view and
        /// starts the hint cooldown. It then shows a reward popup whose count matches the grant,
        /// with OnCloseButtonClick as the popup's callback.
        /// </summary>
        private void OnHintAdWatched()
        {
            Sprite tempSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME);
            // The same config count drives both the grant and the number shown in the popup, so
            // the two cannot differ.
            int rewardAmount = ApplicationContainer.Instance.FeatureConfigManager.Config.BoostRewardCountPerAd;
            ApplicationContainer.Instance.UnlimBoostHub.AddUnlimBoost<IUnlimHint>(rewardAmount);
            m_eventHolder.OnUpdateLevelUnlimBoostersView();

            ActivateLevelBoosterAdCooldown(MotivationTriggerType.RewardHint);

            ItemRewardModel rewardModel = new ItemRewardModel(tempSprite, rewardAmount.ToString());
            ApplicationContainer.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, OnCloseButtonClick);
        }

        /// <summary>
        /// Same steps as OnHintAdWatched, for the time-freeze boost and its placement cooldown.
        /// </summary>
        private void OnTimeFreezeAdWatched()
        {
            Sprite tempSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME);
            int rewardAmount = ApplicationContainer.Instance.FeatureConfigManager.Config.BoostRewardCountPerAd;
            ApplicationContainer.Instance.UnlimBoostHub.AddUnlimBoost<IUnlimFrezTime>(rewardAmount);
            m_eventHolder.OnUpdateLevelUnlimBoostersView();

            ActivateLevelBoosterAdCooldown(MotivationTriggerType.RewardFreeze);

            ItemRewardModel rewardModel = new ItemRewardModel(tempSprite, rewardAmount.ToString());
            ApplicationContainer.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, OnCloseButtonClick);
        }

        /// <summary>
        /// Same steps as OnHintAdWatched, for the line-hint boost and its placement cooldown.
        /// </summary>
        private void OnLineHintAdWatched()
        {
            Sprite tempSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME);
            int rewardAmount = ApplicationContainer.Instance.FeatureConfigManager.Config.BoostRewardCountPerAd;
            ApplicationContainer.Instance.UnlimBoostHub.AddUnlimBoost<IUnlimLineHint>(rewardAmount);
            m_eventHolder.OnUpdateLevelUnlimBoostersView();

            ActivateLevelBoosterAdCooldown(MotivationTriggerType.RevardLinehint);

            ItemRewardModel rewardModel = new ItemRewardModel(tempSprite, rewardAmount.ToString());
            ApplicationContainer.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, OnCloseButtonClick);
        }

        private void PurchaseConsumableBoost(ConsumableLevelBoostType type, Sprite sprite, int count, int price)
        {
            // The result of DebitCrystal decides the path. On success the stored count is raised;
            // on failure nothing is granted and the shop opens.
            bool isEnoughCrystals = ApplicationContainer.Instance.DataBaseHolder.Profiles.DebitCrystal(price);

            if (isEnoughCrystals)
            {
                // Read-modify-write of the stored count: holding 2 and buying a 5-pack stores 7.
                ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(type, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(type) + count);

                ItemRewardModel rewardModel = new ItemRewardModel(sprite, count.ToString());
                ApplicationContainer.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
                // OnCloseButtonClick is the popup's callback, so when it runs the game resumes and
                // the window close is requested.
                ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, OnCloseButtonClick);

                // Raised after the count is stored, so listeners that re-read inventory see the
                // new value.
                m_eventHolder.OnInventoryCounterChanged();
            }
            else
            {
                // Opens the shop on the crystal tab. This window stays open and the game stays
                // paused.
                m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab);
            }
        }

        private void AdRewardConsumableBoost()
        {
            ConsumableLevelBoostType tempType = ConsumableLevelBoostType.Hint;
            Sprite tempSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME);
            int tempCount = 1;

            ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("level", "add booster", "finished");         

            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(tempType, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(tempType) + tempCount);


            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
            
            ItemRewardModel rewardModel = new ItemRewardModel(tempSprite, tempCount.ToString());
            ApplicationContainer.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, OnCloseButtonClick);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private bool IsLevelBoosterMonetizationActive()
        {
            // Reads through the injected manager rather than ApplicationContainer.Instance.
            return m_featureConfigManager.Config.IsLevelBoosterAdsMonetizationActive;
        }

        private bool IsAdRewardEligible(ConsumableLevelBoostType boostType)
        {
            // All inputs are read before any check, so each getter runs even when the booster type
            // is rejected.
            bool isAllowedBoosterType = m_featureConfigManager.Config.BoostersAvailableForAdWatch.Contains(boostType);
            bool isPayingUserOnSessionStart = ApplicationContainer.Instance.PurchaseController.IsPayingUserOnSessionStart;
            // When this config flag is true, the paying-user rule below never blocks.
            bool isPayingUserExcluded = m_featureConfigManager.Config.LevelBoosterAdAvailableForPayingUsers;
            bool hasRoyalClubPassOrSubscriptionOrCrowns = ApplicationContainer.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();
            // The level is compared one past the configured index: with
            // StartLevelIndexForLevelBoosterAd set to 4, levels 5 and up qualify.
            bool isLevelStartIndexReached = m_runtimeData.LevelNumber >= m_featureConfigManager.Config.StartLevelIndexForLevelBoosterAd + 1;

            if (!isAllowedBoosterType)
            {
                return false;
            }

            // A player who was paying at session start is refused only when the flag is false and
            // the RoyalClubController check also returns false. If either holds, the player goes
            // on to the level check.
            bool isPayingUserCase = isPayingUserOnSessionStart && !isPayingUserExcluded && !hasRoyalClubPassOrSubscriptionOrCrowns;
            if (isPayingUserCase)
            {
                return false;
            }

            return isLevelStartIndexReached;
        }
    }
}
