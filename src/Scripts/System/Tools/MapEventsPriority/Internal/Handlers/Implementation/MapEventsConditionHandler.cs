/*
 * Decides whether each kind of map event should be created, using feature config, saved game
 * state, level progress and the state of the various offer services.
 * CheckEventConditionForCreation is the only entry point; it sends each MapEventType to one
 * private check that returns a bool. The handler holds no state of its own beyond the injected
 * services, so a result reflects game state at the moment of the call. The Wheel of Fortune check
 * repeats the visibility rule that WheelOfFortuneMapEventElement applies to its button on the map.
 */
using System;
using System.Globalization;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Assets.Scripts.System.Tools.Waterfall;
using Assets.Scripts.System.WheelOfFortune;
using Cysharp.Threading.Tasks;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction;
using Scripts.System.Tools.SnakeOfferFeature.Abstractions;
using UnityEngine;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Implementation
{
    public sealed class MapEventsConditionHandler : IMapEventsConditionHandler
    {
        /// <summary>
        /// Fixed daily cooldown, used only when the always-on wheel feature is disabled.
        /// </summary>
        private const int HOURS_IN_DAY_COUNT = 24;
        
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly GlobalConst m_globalConst;
        private readonly PopupShowController m_popupRewardsController;
        private readonly IWaterfallController m_waterfallController;
        private readonly ISnakeOfferService m_snakeOfferService;
        private readonly IPopupShowController m_popupShowController;
        private readonly ISubscriptionOfferController _subscriptionOfferController;

        public MapEventsConditionHandler(
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            GlobalConst globalConst,
            PopupShowController popupRewardsController,
            IWaterfallController waterfallController,
            ISnakeOfferService snakeOfferService,
            IPopupShowController popupShowController,
            ISubscriptionOfferController subscriptionOfferController)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
            m_globalConst = globalConst;
            m_popupRewardsController = popupRewardsController;
            m_waterfallController = waterfallController;
            m_snakeOfferService = snakeOfferService;
            m_popupShowController = popupShowController;
            _subscriptionOfferController = subscriptionOfferController;
        }

        public bool CheckEventConditionForCreation(MapEventType mapEventType)
        {
            // Any MapEventType without an arm here throws ArgumentOutOfRangeException, so every
            // new enum member needs a case.
            return mapEventType switch
            {
                MapEventType.WheelOfFortuneEvent => CheckWheelOfFortuneEvent(),
                MapEventType.FreeCrystalsEvent => CheckFreeCrystalsEvent(),
                MapEventType.WaterfallEvent => CheckWaterfallEvent(),
                MapEventType.Shop => CheckShopEvent(),
                MapEventType.SafeEvent => CheckSafeEvent(),
                MapEventType.BeginnerOfferEvent => CheckBeginnerOfferEvent(),
                MapEventType.PersonalOfferEvent => CheckPersonalOfferEvent(),
                MapEventType.RoyalOffer => CheckRoyalOffer(),
                MapEventType.NewYearOffer => CheckNewYearOffer(),
                MapEventType.HalloweenOffer => CheckHalloweenOffer(),
                MapEventType.SnakeOffer => CheckSnakeOffer(),
                _ => throw new ArgumentOutOfRangeException(nameof(mapEventType), mapEventType, null)
            };
        }

        private bool CheckWheelOfFortuneEvent()
        {
            var eventState = false;
            
            bool isEnableWhealOfFortune = m_featureConfigManager.Config.IsEnableWhealOfFortune;
            // The completed-level threshold applies in both branches below.
            bool hasMinLevelComplete = m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_globalConst.WOF_ACTIVE_LEVEL;
            
            // With the feature flag on, only level progress matters here; the ad cooldown is shown
            // on the button itself rather than hiding the event.
            if(isEnableWhealOfFortune) {
                eventState = hasMinLevelComplete; 
            } else {
                // If the stored string is missing or does not parse, lastAdTryDate stays
                // DateTime.MinValue, so the elapsed time is far over 24 hours and only the level
                // check decides.
                bool result = DateTime.TryParse(
                    m_dataBaseHolder.GameState.GetStateStringValue(m_globalConst.LAST_AD_TRY_KEY),
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out DateTime lastAdTryDate);
                // Example: a last ad try 10 hours ago gives 10h < 24h, so the result is false
                // whatever the level count.
                eventState = DateTime.UtcNow - lastAdTryDate >= TimeSpan.FromHours(HOURS_IN_DAY_COUNT) && hasMinLevelComplete;
            }

            return eventState;
        }
        
        private bool CheckFreeCrystalsEvent() =>
            _subscriptionOfferController.IsOfferSubscribed();

        /// <summary>
        /// The offer must be available and must already have been seen, either as a popup in this
        /// controller or through the persisted waterfall-shown key.
        /// </summary>
        private bool CheckWaterfallEvent() =>
            m_waterfallController.IsOfferAvailable() && (m_popupShowController.IsPopupShownOnce(PopupType.WaterfallOffer) || m_dataBaseHolder.GameState.HasKey(m_globalConst.WATERFALL_SHOWN_KEY));
        
        /// <summary>
        /// The shop is created unconditionally.
        /// </summary>
        private bool CheckShopEvent() => 
            true;
        
        /// <summary>
        /// Any one of three signals is enough: the strongbox popup was shown once, its first-shown
        /// key exists, or the profile holds crystals in the strongbox.
        /// </summary>
        private bool CheckSafeEvent() => 
            m_popupRewardsController.IsPopupShownOnce(PopupType.Strongbox) 
            || m_dataBaseHolder.GameState.HasKey(m_globalConst.STRONGBOX_FIRST_SHOWN)
            || m_dataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount > 0;

        private bool CheckBeginnerOfferEvent() =>
            m_popupRewardsController.IsPopupIconVisible(PopupType.BeginnerOffer);

        private bool CheckPersonalOfferEvent()
        {
            // Only a stored value of exactly 1 counts; any other value leaves the personal offer
            // event off.
            var isAfterFirstTimePersonalOffer = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.PERSONAL_OFFER_WAS_SHOWN) == 1;
            return Singleton<ApplicationContainer>.Instance.PersonalOfferController.IsPersonalOfferAvailable(true) && isAfterFirstTimePersonalOffer;
        }

        private bool CheckRoyalOffer() => 
            m_popupRewardsController.IsPopupIconVisible(PopupType.SubscriptionOffer);

        /// <summary>
        /// The New Year and Halloween events are never created, whatever the game state.
        /// </summary>
        private bool CheckNewYearOffer() => 
            false;

        private bool CheckHalloweenOffer() => 
            false;

        private bool CheckSnakeOffer()
        {
            var isAfterFirstTimSnakeOffer = m_popupRewardsController.IsPopupShownOnce(PopupType.SnakeOffer);
            // All three must hold: the service reports the offer available, not every reward is
            // collected, and the snake offer popup was shown at least once.
            return m_snakeOfferService.IsOfferAvailable() && !m_snakeOfferService.HasCollectedAllRewards && isAfterFirstTimSnakeOffer;
        }
    }
}
