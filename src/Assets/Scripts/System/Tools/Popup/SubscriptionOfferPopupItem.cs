/*
 * Opens the subscription window from the popup queue, choosing its entry mode by whether the
 * player has subscribed before.
 */
using System;
using Assets.Scripts.UI.Window.RoyalClubSteam.Data;
using Assets.Scripts.System.DataBase;

namespace Assets.Scripts.System.Tools.Popup
{
    public class SubscriptionOfferPopupItem : AbstractPopupItem
    {
        private readonly ISubscriptionOfferController _offerController;

        public SubscriptionOfferPopupItem(
            EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            Advertisment.ADSController adsController,
            ISubscriptionOfferController subscriptionOfferController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
            _offerController = subscriptionOfferController;
        }

        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            // A player who has subscribed once gets the re-subscription entry; every other player
            // gets the first-purchase entry.
            var windowType = _offerController.IsSubscribedOnce()
                ? RoyalSteamWindowEntryType.ReSubscription
                : RoyalSteamWindowEntryType.FirstPurchase;
            
            m_eventHolder.OnShowRoyalClubSteamWindow(windowType, onClose);
        }

        public override bool IsAvailable()
        {
            // No ad placement check is made here, unlike some sibling items.
            return !m_isTriggered && _offerController.IsOfferAvailable() && base.IsAvailable();
        }

        /// <summary>
        /// The icon depends only on the offer, so it stays visible after the popup has been
        /// triggered or when the base checks fail.
        /// </summary>
        public override bool IsIconVisible() => _offerController.IsOfferAvailable();
    }
}
