/*
 * Decides whether the Royal Club offer can be shown and whether the player already owns it, either
 * as a one-off purchase stored in GameState or as a subscription. Initialize loads the purchased
 * flag, picks the cheap or expensive subscription product from the feature config, and refreshes
 * the subscription status. Only when the offer is still open does it hook events and initialize
 * the crowns controller. Crowns act as a fallback entitlement: the combined queries accept them,
 * and DebitCrownsIfNeeded spends one only when the player has neither a purchase nor a
 * subscription.
 */
using System;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.System.Tools.RoyalClub
{
    public class RoyalClubController : IRoyalClubController, IDisposable
    {
        public IRoyalCrownsController RoyalCrownsController => m_royalCrownsController;
        public ProductID SubscriptionProduct => m_subscriptionProduct;

        /// <summary>
        /// Default value, which Initialize replaces with RoyalSubscription2 when the
        /// expensive-subscription flag is set.
        /// </summary>
        private ProductID m_subscriptionProduct = ProductID.RoyalSubscription1;

        [Inject] private readonly DataBaseHolder m_dataBaseHolder;
        [Inject] private readonly EventHolder m_eventHolder;
        [Inject] private readonly GlobalConst m_globalConst;
        [Inject] private readonly FeatureConfigManager m_featureConfigManager;
        [Inject] private readonly IRoyalCrownsController m_royalCrownsController;

        /// <summary>
        /// Loaded from GameState in Initialize, where a stored 1 means purchased.
        /// </summary>
        private bool m_isOfferPurchased;
        /// <summary>
        /// Stays 0 when Initialize returns early.
        /// </summary>
        private int m_offerDuration;

        private bool m_isOfferSubscribed;

        /// <summary>
        /// Set by the debug purchase event and read only in debug mode.
        /// </summary>
        private bool m_isDebugSubscriptionPurchased;

        [Inject]
        public RoyalClubController
        (
            [Inject] DataBaseHolder dataBaseHolder,
            [Inject] FeatureConfigManager featureConfigManager,
            [Inject] EventHolder eventHolder,
            [Inject] IRoyalCrownsController royalCrownsController
        )
        {
            m_dataBaseHolder = dataBaseHolder;
            m_eventHolder = eventHolder;
            m_featureConfigManager = featureConfigManager;
            // GlobalConst is taken from the application container rather than from the constructor
            // arguments.
            m_globalConst = ApplicationContainer.Instance.GlobalConst;
            m_royalCrownsController = royalCrownsController;
        }

        public void Initialize()
        {
            m_isOfferPurchased = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.ROYAL_CLUB_PURCHASED_KEY) == 1;

            m_subscriptionProduct = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.RoyalClubExpensiveSubscription
                ? ProductID.RoyalSubscription2
                : ProductID.RoyalSubscription1;
            // Runs before the early-return check below, because that check depends on
            // m_isOfferSubscribed.
            UpdateSubscriptionStatus();

            // If the offer is disabled or already owned, events are not hooked and crowns are not
            // loaded here.
            if (!m_featureConfigManager.Config.RoyalClubOfferAvailable ||
                m_isOfferPurchased ||
                m_isOfferSubscribed)
            {
                return;
            }

            m_offerDuration = m_featureConfigManager.Config.RoyalClubOfferDurationMins;

            InitEvents();
            m_royalCrownsController.Initialize();
        }

        private void InitEvents()
        {
            m_eventHolder.OnPurchaseControllerInitializedEvent += UpdateSubscriptionStatus;
            m_eventHolder.OnDebugSubscriptionPurchasedEvent += OnDebugSubscriptionPurchased;
        }

        private void DisposeEvents()
        {
            // Removing handlers that were never added has no effect, so this also works after
            // Initialize returned early.
            if (m_eventHolder != null)
            {
                m_eventHolder.OnPurchaseControllerInitializedEvent -= UpdateSubscriptionStatus;
                m_eventHolder.OnDebugSubscriptionPurchasedEvent -= OnDebugSubscriptionPurchased;
            }
        }

        public bool IsOfferAvailable()
        {
            // Requires all four conditions: the feature is enabled, at least
            // ROYAL_CLUB_START_LEVEL levels are complete, and the offer is neither purchased nor
            // subscribed.
            return m_featureConfigManager.Config.RoyalClubOfferAvailable &&
                   m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_globalConst.ROYAL_CLUB_START_LEVEL &&
                   !m_isOfferPurchased &&
                   !m_isOfferSubscribed;
        }

        public bool IsOfferPurchased()
        {
            return m_isOfferPurchased;
        }

        public bool IsOfferSubscribed()
        {
            return m_isOfferSubscribed;
        }

        public bool IsOfferPurchasedOrSubscribed()
        {
            return m_isOfferPurchased || m_isOfferSubscribed;
        }

        public bool IsOfferPurchasedOrSubscribedOrHasCrowns()
        {
            return m_isOfferPurchased || m_isOfferSubscribed || m_royalCrownsController.HaveCrowns();
        }

        public bool IsOfferSubscribedOrHasCrowns()
        {
            return m_isOfferSubscribed || m_royalCrownsController.HaveCrowns();
        }

        public void SetOfferPurchased()
        {
            m_isOfferPurchased = true;
            // Persists 1 to match the check in Initialize, then switches the crystal reward popup
            // cooldown to the Royal Club value.
            m_dataBaseHolder.GameState.SetState(m_globalConst.ROYAL_CLUB_PURCHASED_KEY, 1);
            ChangePlacementSettings();
        }

        public void Dispose()
        {
            DisposeEvents();
        }

        public int GetDuration()
        {
            return m_offerDuration;
        }
        
        private void ChangePlacementSettings()
        {
            ApplicationContainer.Instance.MotivationADSHolder.ChangeDuration(MotivationTriggerType.RewardCrystals,
                ApplicationContainer.Instance.FeatureConfigManager.Config.CrystalPopupCooldownRoyalClub);
        }

        public void UpdateSubscriptionStatus()
        {
            // Outside debug mode this always yields false; in debug mode it mirrors the debug
            // purchase flag. The event hooked in InitEvents calls it again after the purchase
            // controller initializes.
            m_isOfferSubscribed = ApplicationContainer.Instance.PurchaseController.IsDebugMode
                ? m_isDebugSubscriptionPurchased
                : false;
            
            if (m_isOfferSubscribed)
            {
                ChangePlacementSettings();
            }
        }

        public void OnSubscribed()
        {
            // Grants the configured bonus energy and leaves the subscription flag unchanged.
            ApplicationContainer.Instance.EnergyController.PurchaseEnergy(m_globalConst.ROYAL_CLUB_BONUS_ENERGY_COUNT);
        }

        public void DebitCrownsIfNeeded()
        {
            // The result of DebitCrown is not used, and nothing is spent when there are no crowns.
            if (!m_isOfferPurchased && !m_isOfferSubscribed)
            {
                m_royalCrownsController.DebitCrown();
            }
        }

        private void OnDebugSubscriptionPurchased(ProductID productID)
        {
            // Only the product chosen in Initialize counts, and the flag takes effect at the next
            // UpdateSubscriptionStatus call.
            if (productID == m_subscriptionProduct)
            {
                m_isDebugSubscriptionPurchased = true;
            }
        }
    }
}
