/*
 * Grants the contents of a purchased bundle to the player. ApplyBundlePurchase looks up the stored
 * bundle for a ProductID and builds a new list of its elements, with counts optionally raised by
 * the first-purchase crystal offer. It then applies each element through ApplyBundleModel, which
 * routes by item type to profile, energy service or energy controller calls. After all elements
 * are applied, it fires inventory and energy change events and forces a cloud save unless isTest
 * is set. Finally it writes a summary of the product and every granted element to the Unity log
 * and the in-game console.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools.BundlePurchase.Model;
using Assets.Scripts.System.Tools.BundlePurchase.Storage;
using Assets.Scripts.System.Tools.Purchasing;
using UnityEngine;

namespace Assets.Scripts.System.Tools.BundlePurchase.Handler
{
    public class PurchaseBundleHandler : IPurchaseBundleHandler
    {
        /// <summary>
        /// Held through its interface, although the constructor takes the concrete
        /// PurchaseBundleStorage.
        /// </summary>
        private readonly IPurchaseBundleStorage m_storage;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly EventHolder m_eventHolder;

        public PurchaseBundleHandler(PurchaseBundleStorage storage, DataBaseHolder dataBaseHolder, EventHolder eventHolder)
        {
            m_storage = storage;
            m_dataBaseHolder = dataBaseHolder;
            m_eventHolder = eventHolder;
        }

        public void ApplyBundlePurchase(ProductID productID, bool isTest = false)
        {
            var bundleElements = new List<PurchaseBundleElementModel>();
            PurchaseBundleElementModel resultModel;
            var isApllyCrystalOfferMultiplier = false;
            
            // Only the crystal packs and the listed named packs use the offer multiplier; every
            // other product keeps its stored counts.
            switch (productID)
            {
                case ProductID.ApprenticePack:
                case ProductID.AdeptPack:
                case ProductID.ArchmagePack:
                case ProductID.CrystalPack_1:
                case ProductID.CrystalPack_2:
                case ProductID.CrystalPack_3:
                case ProductID.CrystalPack_4:
                case ProductID.CrystalPack_5:
                case ProductID.CrystalPack_6:
                case ProductID.BeginnerPack:
                case ProductID.ExpertPack:
                case ProductID.MasterPack:
                    isApllyCrystalOfferMultiplier = true;
                    break;
            }

            foreach (var bundleElement in m_storage.GetBundleModelByID(productID).BundleElementModels)
            {
                // For these products, each element of the bundle, whatever its item type, goes
                // through MultiplyCountIfNeeded with the Crystals offer type. New element models
                // carry the result, because the stored ones expose only getters.
                var result = isApllyCrystalOfferMultiplier
                    ? Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.MultiplyCountIfNeeded(
                        bundleElement.ElementCountValue, FirstPurchaseOfferType.Crystals)
                    : bundleElement.ElementCountValue;
                resultModel = new PurchaseBundleElementModel(bundleElement.ItemType, result);
                bundleElements.Add(resultModel);
            }

            // Takes the product ID from the stored bundle and pairs it with the adjusted element
            // list.
            var currentModel = new PurchaseBundleModel(m_storage.GetBundleModelByID(productID).ProductID, bundleElements);

            var stringBuilder = new StringBuilder();
            stringBuilder.Append("[PURCHASE PRODUCT];");
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append("Product ID: " + productID + ";");
            foreach (var bundleModel in currentModel.BundleElementModels)
            {
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(bundleModel);
                // Elements are applied in list order. If ApplyBundleModel throws, the earlier
                // elements stay applied, and the events, cloud save and log below are skipped.
                ApplyBundleModel(bundleModel);
            }
            
            // Both refresh events fire for every purchase, whatever the bundle held.
            m_eventHolder.OnInventoryCounterChanged();
            m_eventHolder.OnEnergyValueChanged();
            // Test purchases still grant rewards and fire events, but skip the forced cloud save.
            if (!isTest)
            {
                m_eventHolder.OnForcCloudSave();
            }
            
            Debug.Log(stringBuilder);
            Assets.Scripts.System.Application.Console.LOG(stringBuilder.ToString());
        }

        /// <summary>
        /// Maps each item type to one grant call. The six crystal pack types grant crystals just as
        /// Crystal does, and any unlisted type throws ArgumentOutOfRangeException.
        /// </summary>
        private void ApplyBundleModel(PurchaseBundleElementModel bundleModel)
        {
            switch (bundleModel.ItemType)
            {
                case ItemRewardType.StrongBox:
                    ApplyStrongBox();
                    break;
                case ItemRewardType.Crystal:
                    AddCrystal(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.Hint:
                    AddHint(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.LineHint:
                    AddLineHint(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.TimeFreeze:
                    AddTimeFreeze(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.DoubleScore:
                    AddDoubleScore(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.WildCard:
                    AddWildCard(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.AddTime:
                    AddAddTime(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.Magnet:
                    AddMagnet(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.CrystalPack_1:
                case ItemRewardType.CrystalPack_2:
                case ItemRewardType.CrystalPack_3:
                case ItemRewardType.CrystalPack_4:
                case ItemRewardType.CrystalPack_5:
                case ItemRewardType.CrystalPack_6:
                    AddCrystal(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.EnergyPack_1:
                    ApplyEnergyPack1(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.EnergyPack_2:
                    ApplyEnergyPack2(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.EnergyPack_3:
                    ApplyEnergyPack3(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.EnergyPack_4:
                    ApplyEnergyPack4(bundleModel.ElementCountValue);
                    break;
                case ItemRewardType.UnlimitedEnergy:
                    ApplyUnlimitedEnergy(bundleModel.ElementCountValue);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        private void AddCrystal(int value)
        {
            m_dataBaseHolder.Profiles.AddCrystal(value);
        }
        
        private void AddHint(int value)
        {
            // Hint, line hint and freeze time are consumable boost types, while add time, magnet,
            // wildcard and double score below are non-consumable. All of them go through
            // IncreaseBoostCount with the element count.
            m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.Hint, value);
        }
        
        private void AddTimeFreeze(int value)
        {
            m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.FreezeTime, value);
        }
        
        private void AddLineHint(int value)
        {
            m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.LineHint, value);
        }

        private void AddAddTime(int value)
        {
            m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.AddTime, value);
        }
        
        private void AddMagnet(int value)
        {
            m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.Magnet, value);
        }
        
        private void AddWildCard(int value)
        {
            m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.TrippleWildcard, value);
        }
        
        private void AddDoubleScore(int value)
        {
            m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.DoubleScore, value);
        }
        
        /// <summary>
        /// Takes no count: WithdrawStrongBox runs once for each StrongBox element, and then the
        /// safe state display is refreshed.
        /// </summary>
        private void ApplyStrongBox()
        {
            m_dataBaseHolder.Profiles.WithdrawStrongBox();
            m_eventHolder.OnUpdateSafeState();
        }
        
        /// <summary>
        /// Energy packs 1 to 4 map to the bottle types Energy12, Energy36, Energy60 and Energy100,
        /// and each passes the element count along unchanged.
        /// </summary>
        private void ApplyEnergyPack1(int value)
        {
            Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy12, value);
        }
        
        private void ApplyEnergyPack2(int value)
        {
            Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy36, value);
        }
        
        private void ApplyEnergyPack3(int value)
        {
            Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy60, value);
        }
        
        private void ApplyEnergyPack4(int value)
        {
            Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy100, value);
        }
        
        private void ApplyUnlimitedEnergy(int value)
        {
            Singleton<ApplicationContainer>.Instance.EnergyController.EnergyUnlimitedValueActivate(value);
        }
    }
}
