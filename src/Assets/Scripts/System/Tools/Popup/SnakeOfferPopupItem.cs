/*
 * Shows the snake offer popup, and reports it available only while the offer service allows it.
 * The first show starts a new offer and records that it did. From then on, both showing and the
 * availability check ask the service to check the last offer before using it.
 */
using System;
using Scripts.System.Tools.SnakeOfferFeature.Abstractions;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;
using Assets.Scripts.System.DataBase;
using static DataBase;

namespace Assets.Scripts.System.Tools.Popup
{
    public class SnakeOfferPopupItem : AbstractPopupItem
    {
        private readonly ISnakeOfferService m_snakeOfferService;

        public SnakeOfferPopupItem(
            EventHolder eventHolder, 
            DataBaseHolder dataBaseHolder, 
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ISnakeOfferService snakeOfferService,
            Advertisment.ADSController adsController) 
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
            m_snakeOfferService = snakeOfferService;
        }

        public override void ShowPopup(Action onClose)
        {
            // The key records that an offer was ever started, so StartNewOffer runs once across
            // all shows.
            if (!GameState.HasKey(SnakeOfferConst.SNAKE_SHOWN_KEY))
            {
                GameState.SetState(SnakeOfferConst.SNAKE_SHOWN_KEY, 1);
                m_snakeOfferService.StartNewOffer();
            }
            
            m_snakeOfferService.CheckLastOffer();
            m_eventHolder.OnShowSnakeOfferPopup(onClose);
            // Called after the popup event is raised, whereas some sibling items call the base
            // first.
            base.ShowPopup(onClose);
        }

        public override bool IsAvailable()
        {
            // Before any offer has started there is no last offer to check.
            if (GameState.HasKey(SnakeOfferConst.SNAKE_SHOWN_KEY))
            {
                m_snakeOfferService.CheckLastOffer();
            }
            
            // The conditions are tried left to right and stop at the first false, so an already
            // triggered item skips the service and ad checks.
            return !m_isTriggered 
                   && m_snakeOfferService.IsOfferPopupAvailable() 
                   && IsAdPlacementAvailable()
                   && base.IsAvailable();
        }
    }
}
