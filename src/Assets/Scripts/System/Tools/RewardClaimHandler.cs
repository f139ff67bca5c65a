/*
 * Collects reward entries, each an icon sprite paired with a display string, into a private list
 * and then hands that list to one of two reward windows on the application's EventHolder. Callers
 * register entries in one of two ways. They can pass a reward type plus text directly, or a shop
 * element type, which RegisterNewShopReward expands into one or more entries. Those counts come
 * from GlobalConst, the first-purchase controller, the feature config or localization. Each typed
 * registration gets its icon from GetRewardSprite, which picks one of three sprite atlases on the
 * UIController. DisplayRewards must come after the registrations; it shows the pending batch, then
 * empties the list and clears the bundle flag so the next batch starts fresh.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// Holds one pending batch of rewards at a time, so registrations from different flows made
    /// before a DisplayRewards call all end up in the same window.
    /// </summary>
    public class RewardClaimHandler
    {
        /// <summary>
        /// Pending entries in registration order, filled by both RegisterNewReward overloads and by
        /// RegisterNewShopReward. It is emptied only at the end of a DisplayRewards call that found
        /// at least one entry.
        /// </summary>
        private List<ItemRewardModel> m_rewardModelsList = new List<ItemRewardModel>();
        /// <summary>
        /// Sprite passed as the pack's main image to ShowGetItemWindow. It is read only on the
        /// bundle branch of DisplayRewards and is not touched by the reset there, so its value
        /// carries over from one batch to the next.
        /// </summary>
        private Sprite m_packMainSprite;
        
        /// <summary>
        /// Chooses the window in DisplayRewards: true selects ShowGetItemWindow with the main
        /// sprite, false selects ShowGetRewardWindow. It starts false, and DisplayRewards sets it
        /// back to false after showing a batch.
        /// </summary>
        private bool m_isBundlePack;

        /// <summary>
        /// Appends a prebuilt model without any sprite lookup, so the caller supplies both icon and
        /// text.
        /// </summary>
        public void RegisterNewReward(ItemRewardModel rewardModel)
        {
            // Duplicates are kept as separate entries, and entries pile up until a DisplayRewards
            // call with a non-empty list clears them.
            m_rewardModelsList.Add(rewardModel);
        }

        /// <summary>
        /// Builds a model from the icon GetRewardSprite returns for the type plus the caller's
        /// text, then appends it. A type with no sprite mapping logs an error and still produces an
        /// entry, with a null sprite. For example, RegisterNewReward(ItemRewardType.Hint, "x 3")
        /// stores the hint icon with the text x 3.
        /// </summary>
        public void RegisterNewReward(ItemRewardType rewardType, string rewardText)
        {
            ItemRewardModel itemRewardModel = new ItemRewardModel(GetRewardSprite(rewardType), rewardText);
            m_rewardModelsList.Add(itemRewardModel);
        }

        /// <summary>
        /// Shows the pending batch and then resets state. With an empty list it returns at once: no
        /// window opens, onComplete is not invoked here, and m_isBundlePack keeps its value for the
        /// next batch. onComplete is optional and is forwarded unchanged to whichever window is
        /// chosen.
        /// </summary>
        public void DisplayRewards(RewardClaimType rewardClaimType, Action onComplete = null)
        {
            if (m_rewardModelsList == null || m_rewardModelsList.Count <= 0)
                return;

            if (m_isBundlePack)
            {
                // The list object itself is passed, not a copy, and it is cleared right after this
                // call returns. A window that keeps the reference instead of copying its contents
                // would therefore see it empty.
                ApplicationContainer.Instance
                    .EventHolder
                    .ShowGetItemWindow(m_rewardModelsList, rewardClaimType, m_packMainSprite, onComplete);
            }
            else
            {
                // This window takes no main sprite, so m_packMainSprite plays no part on this
                // path.
                ApplicationContainer.Instance
                    .EventHolder
                    .ShowGetRewardWindow(m_rewardModelsList, rewardClaimType, onComplete);
            }

            // Clearing after the window call makes the next batch start empty. Without it, the
            // next DisplayRewards would show this batch's entries again along with the new ones.
            m_rewardModelsList.Clear();
            // Reset so that a later batch goes to ShowGetRewardWindow unless the flag is set again
            // before display.
            m_isBundlePack = false;
        }

        /// <summary>
        /// Turns one shop element into reward entries and appends them without displaying anything,
        /// so DisplayRewards must follow. WheelOfFortune, Small_EnergyPack_2 to 4, the two Expand
        /// tabs, DummyElement and any unlisted value register nothing. isDouble is read only by the
        /// FreeEnergy case; every other case ignores it.
        /// </summary>
        public void RegisterNewShopReward(ShopWindowElementType shopWindowElementType, bool isDouble = false)
        {
            // Within a multi-entry case, the order of the RegisterNewReward calls is the order the
            // entries take in the list handed to the window.
            switch (shopWindowElementType)
            {
                #region Trash

                // The fixed-quantity boosters use literal labels rather than GlobalConst counts.
                // Small_3X_Hint becomes one Hint entry labelled x 3, and the Small_5X and
                // Small_10X variants likewise give x 5 and x 10.
                case ShopWindowElementType.Small_3X_Hint:
                {
                    RegisterNewReward(ItemRewardType.Hint, "x 3");
                    break;
                }
                case ShopWindowElementType.Small_5X_Hint:
                {
                    RegisterNewReward(ItemRewardType.Hint, "x 5");
                    break;
                }
                // The single-item elements use the same reward type, and so the same icon, as
                // their multi-item siblings; only the label x 1 differs.
                case ShopWindowElementType.OneHint:
                {
                    RegisterNewReward(ItemRewardType.Hint, "x 1");
                    break;
                }
                case ShopWindowElementType.Small_3X_LineHint:
                {
                    RegisterNewReward(ItemRewardType.LineHint, "x 3");
                    break;
                }
                case ShopWindowElementType.Small_5X_LineHint:
                {
                    RegisterNewReward(ItemRewardType.LineHint, "x 5");
                    break;
                }
                case ShopWindowElementType.OneLineHint:
                {
                    RegisterNewReward(ItemRewardType.LineHint, "x 1");
                    break;
                }
                case ShopWindowElementType.Small_5X_MaxCombo:
                {
                    RegisterNewReward(ItemRewardType.MaxCombo, "x 5");
                    break;
                }
                case ShopWindowElementType.Small_3X_TimeFreeze:
                {
                    RegisterNewReward(ItemRewardType.TimeFreeze, "x 3");
                    break;
                }
                case ShopWindowElementType.Small_5X_TimeFreeze:
                {
                    RegisterNewReward(ItemRewardType.TimeFreeze, "x 5");
                    break;
                }
                case ShopWindowElementType.OneFreezeTime:
                {
                    RegisterNewReward(ItemRewardType.TimeFreeze, "x 1");
                    break;
                }
                // The Wildcard shop elements map to ItemRewardType.WildCard; the two enums spell
                // the word with different casing, so a text search has to cover both spellings.
                case ShopWindowElementType.Small_3X_Wildcard:
                {
                    RegisterNewReward(ItemRewardType.WildCard, "x 3");
                    break;
                }
                case ShopWindowElementType.Small_5X_Wildcard:
                {
                    RegisterNewReward(ItemRewardType.WildCard, "x 5");
                    break;
                }
                // The ten-count elements follow the same pattern with the label x 10, for example
                // Small_10X_Hint gives one Hint entry reading x 10.
                case ShopWindowElementType.Small_10X_Hint:
                {
                    RegisterNewReward(ItemRewardType.Hint, "x 10");
                    break;
                }
                case ShopWindowElementType.Small_10X_LineHint:
                {
                    RegisterNewReward(ItemRewardType.LineHint, "x 10");
                    break;
                }
                case ShopWindowElementType.Small_10X_MaxCombo:
                {
                    RegisterNewReward(ItemRewardType.MaxCombo, "x 10");
                    break;
                }
                case ShopWindowElementType.Small_10X_TimeFreeze:
                {
                    RegisterNewReward(ItemRewardType.TimeFreeze, "x 10");
                    break;
                }
                case ShopWindowElementType.Small_10X_Wildcard:
                {
                    RegisterNewReward(ItemRewardType.WildCard, "x 10");
                    break;
                }
                case ShopWindowElementType.Small_3X_DoubleScore:
                {
                    RegisterNewReward(ItemRewardType.DoubleScore, "x 3");
                    break;
                }
                case ShopWindowElementType.Small_5X_DoubleScore:
                {
                    RegisterNewReward(ItemRewardType.DoubleScore, "x 5");
                    break;
                }
                case ShopWindowElementType.Small_10X_DoubleScore:
                {
                    RegisterNewReward(ItemRewardType.DoubleScore, "x 10");
                    break;
                }
                case ShopWindowElementType.Small_3X_AddTime:
                {
                    RegisterNewReward(ItemRewardType.AddTime, "x 3");
                    break;
                }
                case ShopWindowElementType.Small_5X_AddTime:
                {
                    RegisterNewReward(ItemRewardType.AddTime, "x 5");
                    break;
                }
                case ShopWindowElementType.Small_10X_AddTime:
                {
                    RegisterNewReward(ItemRewardType.AddTime, "x 10");
                    break;
                }
                case ShopWindowElementType.Small_3X_Magnet:
                {
                    RegisterNewReward(ItemRewardType.Magnet, "x 3");
                    break;
                }
                case ShopWindowElementType.Small_5X_Magnet:
                {
                    RegisterNewReward(ItemRewardType.Magnet, "x 5");
                    break;
                }
                case ShopWindowElementType.Small_10X_Magnet:
                {
                    RegisterNewReward(ItemRewardType.Magnet, "x 10");
                    break;
                }

                #endregion

                // Crystal pack counts come from GlobalConst and go through
                // FirstPurchaseOfferController.MultiplyCountIfNeeded with
                // FirstPurchaseOfferType.Crystals. The label is that return value after ToString,
                // a bare number without the x prefix the boosters use; a returned 500 is labelled
                // 500.
                case ShopWindowElementType.Small_CrystalPack_1:
                {
                    // ToString runs on the controller's return value at registration time, so a
                    // later change in the controller's state does not alter an entry already in
                    // the list.
                    RegisterNewReward(ItemRewardType.CrystalPack_1,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_1_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // Each crystal pack number pairs its own GlobalConst count with the CrystalPack
                // icon of the same number; pack 2 uses CRYSTALPACK_2_COUNT and the CrystalPack_2
                // sprite.
                case ShopWindowElementType.Small_CrystalPack_2:
                {
                    RegisterNewReward(ItemRewardType.CrystalPack_2,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_2_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                case ShopWindowElementType.Small_CrystalPack_3:
                {
                    RegisterNewReward(ItemRewardType.CrystalPack_3,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_3_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                case ShopWindowElementType.Small_CrystalPack_4:
                {
                    RegisterNewReward(ItemRewardType.CrystalPack_4,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_4_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                case ShopWindowElementType.Small_CrystalPack_5:
                {
                    RegisterNewReward(ItemRewardType.CrystalPack_5,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_5_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                case ShopWindowElementType.Small_CrystalPack_6:
                {
                    RegisterNewReward(ItemRewardType.CrystalPack_6,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_6_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // The label is the text LocalizationManager.GetTranslation returns for the term at
                // registration time, not a count. A language change after this call does not
                // change the stored entry.
                case ShopWindowElementType.UnlimitEnergy:
                {
                    string rewardText = LocalizationManager.GetTranslation("common/unlimited_Energy_24");
                    RegisterNewReward(ItemRewardType.UnlimitedEnergy, rewardText);
                    break;
                }
                // OneMaxcombo and the following One* elements sit outside the region above but
                // follow the same single-item pattern with the label x 1.
                case ShopWindowElementType.OneMaxcombo:
                {
                    RegisterNewReward(ItemRewardType.MaxCombo, "x 1");
                    break;
                }
                // OneTrippleWild registers a single WildCard entry, so it shows the same icon as
                // every other wildcard reward.
                case ShopWindowElementType.OneTrippleWild:
                {
                    RegisterNewReward(ItemRewardType.WildCard, "x 1");
                    break;
                }
                case ShopWindowElementType.OneDoubleScore:
                {
                    RegisterNewReward(ItemRewardType.DoubleScore, "x 1");
                    break;
                }
                case ShopWindowElementType.OneAddTime:
                {
                    RegisterNewReward(ItemRewardType.AddTime, "x 1");
                    break;
                }
                case ShopWindowElementType.OneMagnet:
                {
                    RegisterNewReward(ItemRewardType.Magnet, "x 1");
                    break;
                }
                // Small_EnergyPack_1 is the only energy-pack element that registers anything: the
                // EnergyPack_1 icon with x 1. The other three register nothing further down.
                case ShopWindowElementType.Small_EnergyPack_1:
                {
                    RegisterNewReward(ItemRewardType.EnergyPack_1, "x 1");
                    break;
                }
                // The jackpot appears as a plain Crystal entry with its GlobalConst amount; it
                // does not go through the first-purchase controller.
                case ShopWindowElementType.WOFJackpot:
                {
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.GlobalConst.WOF_JACKPOT_CRYSTAL_REWARD.ToString());
                    break;
                }
                // The alchemist pack expands to eight entries. Every count, boosters and energy
                // alike, goes through MultiplyCountIfNeeded with FirstPurchaseOfferType.Crystals.
                // The two energy entries use the EnergyPack_3 and EnergyPack_4 icons with their
                // counts as labels.
                case ShopWindowElementType.AlchemistPack:
                {
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_HINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_TIMEFREEZE_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_LINEHINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_ADDTIME_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_MAGNET_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_WILDCARD_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.EnergyPack_3,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_ENERGY_3_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.EnergyPack_4,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.ALCHEMIST_PACK_ENERGY_4_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // These cases register nothing. If they are the only registrations before
                // DisplayRewards, the empty-list check there returns and no window opens.
                case ShopWindowElementType.WheelOfFortune:

                    break;
                case ShopWindowElementType.Small_EnergyPack_2:

                    break;
                case ShopWindowElementType.Small_EnergyPack_3:

                    break;
                case ShopWindowElementType.Small_EnergyPack_4:

                    break;
                case ShopWindowElementType.Small_ExpandBoostTab:

                    break;
                case ShopWindowElementType.Small_ExpandCrystalTab:

                    break;
                case ShopWindowElementType.DummyElement:

                    break;
                // The boost bundle's six counts are read straight from GlobalConst and do not go
                // through the first-purchase controller, unlike the named packs further down.
                case ShopWindowElementType.BoostBundle:
                {
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.GlobalConst.BOOSTBUNDLE_CONTENT_HINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.GlobalConst.BOOSTBUNDLE_CONTENT_TIMEFREEZE_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.GlobalConst.BOOSTBUNDLE_CONTENT_LINEHINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.GlobalConst.BOOSTBUNDLE_CONTENT_ADD_TIME_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.GlobalConst.BOOSTBUNDLE_CONTENT_MAGNET_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.GlobalConst.BOOSTBUNDLE_CONTENT_WILDCARD_COUNT.ToString());
                    break;
                }
                // The beginner offer reads the feature flag once per count and takes either the
                // alternative or the standard GlobalConst value for each. With the flag on, all
                // eight counts come from the ALTERNATIVE constants; with it off, none do.
                case ShopWindowElementType.CrystalExclusiveOffer_Newbie:
                {
                    var crystalCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_CRYSTAL_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_CRYSTAL_COUNT;
                    
                    var addTimeCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_ADDTIME_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ADDTIME_COUNT;
                    
                    var magnetCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_MAGNET_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_MAGNET_COUNT;
                    
                    var doubleScoreCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_DOUBLE_SCORE_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_DOUBLE_SCORE_COUNT;

                    var wildCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_WILD_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_WILD_COUNT;
                    
                    var freezeCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_FREEZE_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_FREEZE_COUNT;
                    
                    var hintCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_HINT_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_HINT_COUNT;
                    
                    var lineHintCount = ApplicationContainer.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                        ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_LINEHINT_COUNT
                        : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_LINEHINT_COUNT;
                    
                    // The counts are read crystals first but registered in a fixed order: hint,
                    // freeze, line hint, double score, add time, magnet, wildcard, then crystals
                    // last. The list and the window follow this second order.
                    RegisterNewReward(ItemRewardType.Hint, hintCount.ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze, freezeCount.ToString());
                    RegisterNewReward(ItemRewardType.LineHint, lineHintCount.ToString());
                    RegisterNewReward(ItemRewardType.DoubleScore, doubleScoreCount.ToString());
                    RegisterNewReward(ItemRewardType.AddTime, addTimeCount.ToString());
                    RegisterNewReward(ItemRewardType.Magnet, magnetCount.ToString());
                    RegisterNewReward(ItemRewardType.WildCard, wildCount.ToString());
                    RegisterNewReward(ItemRewardType.Crystal, crystalCount.ToString());
                    break;
                }
                // The beginner pack gives four entries: crystals first, then add time, magnet and
                // wildcard. Each count goes through MultiplyCountIfNeeded with
                // FirstPurchaseOfferType.Crystals.
                case ShopWindowElementType.BeginnerPack:
                {
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_BEGINNER_PACK_CRYSTAL_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_BEGINNER_PACK_ADDTIME_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_BEGINNER_PACK_MAGNET_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_BEGINNER_PACK_WILDCARD_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // The apprentice pack has the same four-entry layout as the beginner pack, drawn
                // from the SHOP_APPRENTICE_PACK constants.
                case ShopWindowElementType.ApprenticePack:
                {
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_APPRENTICE_PACK_CRYSTAL_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_APPRENTICE_PACK_ADDTIME_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_APPRENTICE_PACK_MAGNET_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_APPRENTICE_PACK_WILDCARD_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // The adept pack adds hint, freeze and line hint to the beginner layout. That
                // gives seven entries in the order crystal, hint, freeze, line hint, add time,
                // magnet, wildcard.
                case ShopWindowElementType.AdeptPack:
                {
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ADEPT_PACK_CRYSTAL_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ADEPT_PACK_HINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ADEPT_PACK_FREEZE_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_ADEPT_PACK_LINEHINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_ADEPT_PACK_ADDTIME_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ADEPT_PACK_MAGNET_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ADEPT_PACK_WILD_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // The expert pack repeats the adept pack's seven-entry order with the
                // SHOP_EXPERT_PACK constants.
                case ShopWindowElementType.ExpertPack:
                {
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_EXPERT_PACK_CRYSTAL_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_EXPERT_PACK_HINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_EXPERT_PACK_FREEZE_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_EXPERT_PACK_LINEHINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_EXPERT_PACK_ADDTIME_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_EXPERT_PACK_MAGNET_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_EXPERT_PACK_WILD_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // The master pack inserts a double score entry after line hint, giving eight
                // entries, each count passed through the same controller call.
                case ShopWindowElementType.MasterPack:
                {
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_CRYSTAL_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_HINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_FREEZE_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_LINEHINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.DoubleScore,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_DOUBLE_SCORE_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_ADDTIME_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_MAGNET_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_MASTER_PACK_WILD_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // The archmage pack uses the master pack's eight-entry order with the
                // SHOP_ARCHMAGE_PACK constants.
                case ShopWindowElementType.ArchmagePack:
                {
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_CRYSTAL_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_HINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_FREEZE_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_LINEHINT_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.DoubleScore,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_DOUBLE_SCORE_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.AddTime,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(
                                ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_ADDTIME_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.Magnet,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_MAGNET_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.FirstPurchaseOfferController
                            .MultiplyCountIfNeeded(ApplicationContainer.Instance.GlobalConst.SHOP_ARCHMAGE_PACK_WILD_COUNT,
                                FirstPurchaseOfferType.Crystals).ToString());
                    break;
                }
                // The discount element gives four booster entries from the CRYSTALEXCLUSIVE_4
                // constants, used unchanged without the first-purchase controller.
                case ShopWindowElementType.Discount:
                {
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_HINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_FREEZE_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_LINEHINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.GlobalConst.CRYSTALEXCLUSIVE_4_WILD_COUNT.ToString());
                    break;
                }
                // This offer registers five boosters, then an energy entry whose label is hours
                // text, then crystals: seven entries, all counts plain GlobalConst values.
                case ShopWindowElementType.HalloweenOffer:
                {
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.GlobalConst.HALLOWEEN_HINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.GlobalConst.HALLOWEEN_FREEZE_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.GlobalConst.HALLOWEEN_LINEHINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.GlobalConst.HALLOWEEN_WILD_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.MaxCombo,
                        ApplicationContainer.Instance.GlobalConst.HALLOWEEN_MAXCOMBO_COUNT.ToString());
                    
                    // The label joins the hour count and the localized word with a space; a count
                    // of 24 and a translation of hours give 24 hours. The entry uses the
                    // SmallEnergy icon, not an unlimited-energy one.
                    var hoursText = $"{ApplicationContainer.Instance.GlobalConst.HALLOWEEN_ENERGYTIME_COUNT} {LocalizationManager.GetTranslation("common/hours_text")}";
                    RegisterNewReward(ItemRewardType.SmallEnergy, hoursText);
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.GlobalConst.HALLOWEEN_CRYSTAL_COUNT.ToString());
                    break;
                }
                // This offer has the same seven-entry layout as the previous one, with the NEWYEAR
                // counts.
                case ShopWindowElementType.NewYarOffer:
                {
                    RegisterNewReward(ItemRewardType.Hint,
                        ApplicationContainer.Instance.GlobalConst.NEWYEAR_HINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze,
                        ApplicationContainer.Instance.GlobalConst.NEWYEAR_FREEZE_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.GlobalConst.NEWYEAR_LINEHINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.WildCard,
                        ApplicationContainer.Instance.GlobalConst.NEWYEAR_WILD_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.MaxCombo,
                        ApplicationContainer.Instance.GlobalConst.NEWYEAR_MAXCOMBO_COUNT.ToString());
                    
                    // The hour number here comes from SHOP_SANTA_PACK_UNLIM_ENERGY_HOURS, the same
                    // constant the SantaPack case reads, so changing that constant changes both
                    // labels.
                    var hoursText = $"{ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_UNLIM_ENERGY_HOURS} {LocalizationManager.GetTranslation("common/hours_text")}";
                    RegisterNewReward(ItemRewardType.SmallEnergy, hoursText);
                    RegisterNewReward(ItemRewardType.Crystal,
                        ApplicationContainer.Instance.GlobalConst.NEWYEAR_CRYSTAL_COUNT.ToString());
                    break;
                }
                // The Santa pack registers nine entries: crystal, hint, freeze, wildcard, line
                // hint, add time, energy, magnet, double score. Its hours-based energy entry uses
                // the InfiniteHourEnergy icon rather than SmallEnergy.
                case ShopWindowElementType.SantaPack:
                {
                    RegisterNewReward(ItemRewardType.Crystal, 
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_CRYSTAL_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.Hint, 
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_HINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.TimeFreeze, 
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_FREEZE_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.WildCard, 
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_WILD_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.LineHint,
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_LINEHINT_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.AddTime, 
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_ADDTIME_COUNT.ToString());
                    
                    var hoursText = $"{ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_UNLIM_ENERGY_HOURS} {LocalizationManager.GetTranslation("common/hours_text")}";
                    RegisterNewReward(ItemRewardType.InfiniteHourEnergy, hoursText);
                    RegisterNewReward(ItemRewardType.Magnet, 
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_MAGNET_COUNT.ToString());
                    RegisterNewReward(ItemRewardType.DoubleScore, 
                        ApplicationContainer.Instance.GlobalConst.SHOP_SANTA_PACK_DOUBLE_SCORE_COUNT.ToString());
                    break;
                }
                // The free crystal reward reuses the CrystalPack_1 icon with the
                // CRYSTALPACK_FREEFORADS amount as its label, without going through the
                // first-purchase controller.
                case ShopWindowElementType.FreeCrystal:
                {
                    RegisterNewReward(ItemRewardType.CrystalPack_1,
                        ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_FREEFORADS.ToString());
                    break;
                }
                // The energy amount is the EnergyController's LevelPrice, doubled when isDouble is
                // set; the 2f factor makes that branch floating point. A LevelPrice of 5 gives 10
                // with isDouble and 5 without.
                case ShopWindowElementType.FreeEnergy:
                {
                    var price = isDouble
                        ? ApplicationContainer.Instance.EnergyController.LevelPrice * 2f
                        : ApplicationContainer.Instance.EnergyController.LevelPrice;
                    // String interpolation formats with the current culture, so a fractional
                    // amount such as 2.5 can print with a comma as the decimal mark in some
                    // locales.
                    RegisterNewReward(ItemRewardType.SmallEnergy, $"{price}");
                    break;
                }
                // Element types with no case land here and register nothing, with no log, unlike
                // GetRewardSprite, which logs unknown reward types.
                default:

                    break;
            }
        }

        /// <summary>
        /// Maps a reward type to its icon by fetching a named sprite, whose name comes from
        /// GlobalConst, from one of three UIController atlases. Crystal and the CrystalPack types
        /// use the crystal atlas, the energy types use the energy atlas, and the boosters,
        /// unlimited boosters, WOFFreeSpin and RoyalCrown use the booster atlas.
        /// </summary>
        private Sprite GetRewardSprite(ItemRewardType rewardType)
        {
            // Null remains the result for unmapped types, because only the listed cases assign
            // this variable.
            Sprite rewardSprite = null;

            switch (rewardType)
            {
                // Crystal and each CrystalPack type have separate sprite names, so a pack shows
                // its own icon rather than the single-crystal one.
                case ItemRewardType.Crystal:
                    rewardSprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTAL_NAME);
                    break;
                case ItemRewardType.Hint:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME);
                    break;
                case ItemRewardType.LineHint:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME);
                    break;
                case ItemRewardType.TimeFreeze:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME);
                    break;
                case ItemRewardType.MaxCombo:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_MAXCOMBO_NAME);
                    break;
                case ItemRewardType.DoubleScore:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
                    break;
                case ItemRewardType.WildCard:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_WILDCARD_NAME);
                    break;
                case ItemRewardType.AddTime:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ADD_TIME_NAME);
                    break;
                case ItemRewardType.Magnet:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_MAGNET_NAME);
                    break;
                // SmallEnergy uses the display energy icon name; the FreeEnergy element and the
                // Halloween and New Year offers all register under this type.
                case ItemRewardType.SmallEnergy:
                    rewardSprite = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGY_FOR_DISPLAY_NAME);
                    break;
                case ItemRewardType.EnergyPack_1:
                    rewardSprite = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_1_NAME);
                    break;
                case ItemRewardType.EnergyPack_2:
                    rewardSprite = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_2_NAME);
                    break;
                case ItemRewardType.EnergyPack_3:
                    rewardSprite = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_3_NAME);
                    break;
                case ItemRewardType.EnergyPack_4:
                    rewardSprite = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_4_NAME);
                    break;
                // UnlimitedEnergy is registered by the UnlimitEnergy shop element, while
                // InfiniteHourEnergy below is used by the Santa pack; the two map to different
                // sprite names.
                case ItemRewardType.UnlimitedEnergy:
                    rewardSprite = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_UNLIM_ENERGYPACK_NAME);
                    break;
                case ItemRewardType.InfiniteHourEnergy:
                    rewardSprite = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGY_IFINITE_BIG_NAME);
                    break;
                case ItemRewardType.CrystalPack_1:
                    rewardSprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_1_NAME);
                    break;
                case ItemRewardType.CrystalPack_2:
                    rewardSprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_2_NAME);
                    break;
                case ItemRewardType.CrystalPack_3:
                    rewardSprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_3_NAME);
                    break;
                case ItemRewardType.CrystalPack_4:
                    rewardSprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_4_NAME);
                    break;
                case ItemRewardType.CrystalPack_5:
                    rewardSprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_5_NAME);
                    break;
                case ItemRewardType.CrystalPack_6:
                    rewardSprite = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_CRYSTALPACK_6_NAME);
                    break;
                // RegisterNewShopReward never produces the unlimited booster types, WOFFreeSpin or
                // RoyalCrown, so these cases are reached only through the public
                // RegisterNewReward(ItemRewardType, string) overload.
                case ItemRewardType.UnlimDoubleScore:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_UNLIM_DOUBLE_SCORE_NAME);
                    break;
                case ItemRewardType.UnlimMagnet:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_UNLIM_MAGNET_NAME);
                    break;
                case ItemRewardType.UnlimPocketWatch:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_UNLIM_POCKET_WATCH_NAME);
                    break;
                case ItemRewardType.UnlimWildCard:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_UNLIM_WILDCARD_NAME);
                    break;
                case ItemRewardType.WOFFreeSpin:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_FREE_SPIN_NAME);
                    break;
                case ItemRewardType.RoyalCrown:
                    rewardSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ROYAL_REWARD_NAME);
                    break;                
                // Any type without a case reaches here. The log names the type, and
                // RegisterNewReward still creates the entry, with a null sprite.
                default:
                    Debug.LogError($"NO SPRITE FOR TYPE = {rewardType}");
                    break;
            }

            return rewardSprite;
        }
    }
}
