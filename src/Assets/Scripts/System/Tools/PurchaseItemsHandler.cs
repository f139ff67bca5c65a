/*
 * Keeps a reward amount for each kind of purchasable item and private methods that credit one kind
 * to the player. Boost methods read the stored boost count, add the reward and write the sum back
 * through the profile store, while energy methods hand bottles or unlimited time to the energy
 * service or controller. Each method then raises an inventory or energy change event so listeners
 * pick up the new value. SetPurchaseData zeroes all counts before anything else.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using System;

namespace Assets.Scripts.System.Tools
{
    public class PurchaseItemsHandler
    {
        #region PURCHASEDATA

        /// <summary>
        /// Amount granted per reward kind; a purchase method adds it to the stored total, so a zero
        /// leaves the total unchanged.
        /// </summary>
        private int m_crystalRewardCount;
        private int m_hintRewardCount;
        private int m_timeFreezeRewardCount;
        private int m_tripleHintRewardCount;
        private int m_doubleScoreRewardCount;
        private int m_maxComboRewardCount;
        private int m_wildCardRewardCount;
        private int m_energyPack1RewardCount;
        private int m_energyPack2RewardCount;
        private int m_energyPack3RewardCount;
        private int m_energyPack4RewardCount;
        private int m_unlimEnergyRewardCount;
        private int m_addTimeRewardCount;
        private int m_magnetRewardCount;
        #endregion
        /// <summary>
        /// Resetting first means amounts left from an earlier offer are not granted again.
        /// </summary>
        public Action SetPurchaseData(OfferModel offer) 
        {
            SetCountDataToDefault();
            return null;
        }

        /// <summary>
        /// Clears all fourteen reward amounts.
        /// </summary>
        private void SetCountDataToDefault() 
        {
            m_crystalRewardCount = 0;
            m_hintRewardCount = 0;
            m_timeFreezeRewardCount = 0;
            m_tripleHintRewardCount = 0;
            m_doubleScoreRewardCount = 0;
            m_maxComboRewardCount = 0;
            m_wildCardRewardCount = 0;
            m_energyPack1RewardCount = 0;
            m_energyPack2RewardCount = 0;
            m_energyPack3RewardCount = 0;
            m_energyPack4RewardCount = 0;
            m_unlimEnergyRewardCount = 0;
            m_addTimeRewardCount = 0;
            m_magnetRewardCount = 0;
        }

        private void PurchaseCrystals() 
        {
            // Crystals use an additive call, so no read of the current total is needed here.
            ApplicationContainer.Instance.DataBaseHolder.Profiles.AddCrystal(m_crystalRewardCount);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseHints() 
        {
            // Read, add, write: with 3 hints held and a reward of 5, SetBoostCount receives 8 for
            // Hint.
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.Hint, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint) + m_hintRewardCount);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseTimeFreeze() 
        {
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.FreezeTime, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime) + m_timeFreezeRewardCount);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseTripleHint() 
        {
            // The triple hint amount is stored under the LineHint boost type.
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.LineHint, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.LineHint) + m_tripleHintRewardCount);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseDoubleScore() 
        {
            // Non-consumable boosts use an overload with a third argument, passed 0 in every such
            // method here.
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.DoubleScore, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.DoubleScore) + m_doubleScoreRewardCount, 0);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseMaxCombo() 
        {
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.AddTime, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime) + m_maxComboRewardCount, 0);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseAddTime() 
        {
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.AddTime, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime) + m_addTimeRewardCount, 0);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseMagnet() 
        {
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.Magnet, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.Magnet) + m_magnetRewardCount, 0);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseWildCard() 
        {
            // Wild card amounts are stored under the TrippleWildcard boost type.
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.TrippleWildcard, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.TrippleWildcard) + m_wildCardRewardCount, 0);
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        private void PurchaseEnergyPack1() 
        {
            // Bottles are added by type and count; the four pack methods differ only in type,
            // Energy12, Energy36, Energy60 and Energy100 for packs 1 to 4.
            ApplicationContainer.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy12, m_energyPack1RewardCount);
            // Energy purchases raise the energy event rather than the inventory event.
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        private void PurchaseEnergyPack2() 
        {
            ApplicationContainer.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy36, m_energyPack2RewardCount);
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        private void PurchaseEnergyPack3() 
        { 
            ApplicationContainer.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy60, m_energyPack3RewardCount);
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        private void PurchaseEnergyPack4() 
        { 
            ApplicationContainer.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy100, m_energyPack4RewardCount);
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        private void PurchaseUnlimitedEnergy() 
        { 
            // Unlimited energy goes through EnergyController instead of EnergyService, with the
            // reward amount as its only argument.
            ApplicationContainer.Instance.EnergyController.EnergyUnlimitedValueActivate(m_unlimEnergyRewardCount);
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }
    }
}
