/*
 * Shows the starter pack offer popup through an event, and offers it only while the starter pack
 * service reports an available offer.
 */
using System;
using Scripts.System.Tools.StarterPack.Abstractions;
using Assets.Scripts.System.DataBase;

namespace Assets.Scripts.System.Tools.Popup
{
    public class StarterPackPopupItem : AbstractPopupItem
    {
        private readonly IStarterPackOfferService m_starterPackService;

        public StarterPackPopupItem(
            EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            Advertisment.ADSController adsController,
            IStarterPackOfferService starterPackOfferService)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
            m_starterPackService = starterPackOfferService;
        }

        public override void ShowPopup(Action onClose)
        {
            // The base show runs before the popup event is raised.
            base.ShowPopup(onClose);
            m_eventHolder.OnShowStarterPackOfferPopup(onClose);
        }

        public override bool IsAvailable()
        {
            // The conditions short-circuit from left to right: a triggered item is rejected before
            // the service or the ad placement is queried.
            return !m_isTriggered && m_starterPackService.IsOfferAvailable() && IsAdPlacementAvailable() && base.IsAvailable();
        }
    }
}
