/*
 * Keeps a registry of icon payloads and, on HandleUpdate, deactivates every registered icon that
 * is currently active in the hierarchy, whatever its product id. Initialize (the IINoAdsBootstrap
 * side) fetches the purchase controller from ApplicationContainer and builds the ignored-product
 * list. Dispose only empties the registry.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;
using Scripts.System.Tools.NoAds.Abstraction;
using Scripts.System.Tools.NoAds.Data;
using UnityEngine;
using Zenject;

namespace Scripts.System.Tools.NoAds.Implementation
{
    public sealed class NoAdsService : INoAdsService, IINoAdsBootstrap
    {
        private readonly DataBaseHolder m_dataBaseHolder;
        private PurchaseController m_purchaseController;
        private IReadOnlyList<ProductID> m_ingnoredProductsList;
        private readonly FeatureConfigManager m_featureConfigManager;
        
        /// <summary>
        /// Starts with capacity 10 and grows as needed; the same payload can be registered more
        /// than once.
        /// </summary>
        private readonly List<NoAdsDataPayload> m_cachedNoAdsElements = new(10);

        public NoAdsService(DataBaseHolder dataBaseHolder, FeatureConfigManager featureConfigManager)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
        }

        public void Initialize()
        {
            m_purchaseController = Singleton<ApplicationContainer>.Instance.PurchaseController;
            m_ingnoredProductsList = InitializeIgnoredList();
        }

        /// <summary>
        /// Returns this so that registrations and updates can be chained.
        /// </summary>
        public INoAdsService RegisterNewNoAdsElement(NoAdsDataPayload payload)
        {
            m_cachedNoAdsElements.Add(payload);
            return this;
        }

        public INoAdsService HandleUpdate()
        {
            // Skips icons that are null, destroyed or inactive, so running it again does nothing
            // to icons it already hid.
            foreach (NoAdsDataPayload payload in m_cachedNoAdsElements)
            {
                if(IsElementValid(payload.NoAdsIcon))
                    UpdateElement(payload);
            }

            return this;
        }

        public void Dispose()
        {
            m_cachedNoAdsElements.Clear();
        }

        private bool IsElementValid(GameObject noAdsObject)
        {
            // Unity's overloaded == also reports destroyed objects as null.
            if (noAdsObject == null)
                return false;

            return noAdsObject.activeInHierarchy;
        }

        private void UpdateElement(NoAdsDataPayload payload)
        {
            payload.NoAdsIcon.SetActive(false);
        }

        private bool IsMoneyThresholdReached()
        {
            return m_purchaseController.IsMoneyThresholdReached;
        }

        private bool IsValidByInterstitialShown()
        {
            return true;
        }

        private bool IsPriceUponThreshold(ProductID productID)
        {
            return m_purchaseController.IsPriceUponThreshold(productID);
        }

        private bool IsInterstitialAvailable()
        {
            return m_featureConfigManager.Config.IsInterstitialEnabled;
        }

        private IReadOnlyList<ProductID> InitializeIgnoredList()
        {
            var list = new List<ProductID>();

            return list;
        }
        
        private bool IsInIgnoredList(ProductID productID) => m_ingnoredProductsList.Contains(productID);
    }
}
