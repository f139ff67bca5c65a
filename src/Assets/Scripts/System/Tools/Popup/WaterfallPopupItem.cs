/*
 * Shows the waterfall offer popup, and gates it behind a stored flag as well as the waterfall
 * controller's own availability. The flag is set either when the popup is shown, or during
 * Initialize once three or more levels are complete; until then, IsAvailable returns false. The
 * first show also starts a new offer. Later shows and availability checks ask the controller to
 * check the last offer.
 */
using System;
using Assets.Scripts.System.Tools.Waterfall;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using static DataBase;

namespace Assets.Scripts.System.Tools.Popup
{
    public class WaterfallPopupItem : AbstractPopupItem
    {
        private readonly WaterfallController m_waterfallController;
            
        public WaterfallPopupItem(
            EventHolder eventHolder, 
            DataBaseHolder dataBaseHolder, 
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            WaterfallController waterfallController,
            Advertisment.ADSController adsController) 
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController) 
        {
            m_waterfallController = waterfallController;
        }

        public override void Initialize(PopupType type)
        {
            base.Initialize(type);
            // Runs after the base setup on every initialize.
            CancelExtraPopupIfNeeded();
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            // The shown key makes StartNewOffer run only on the first show.
            if (!GameState.HasKey(GameStateKeys.WATERFALL_SHOWN_KEY))
            {
                GameState.SetState(GameStateKeys.WATERFALL_SHOWN_KEY, 1);
                m_waterfallController.StartNewOffer();
            }
            
            // Written on every show; IsAvailable requires this key.
            GameState.SetState(GameStateKeys.WATERFALL_POPUP_EXTRA_SHOWN_KEY, 1);
            m_waterfallController.CheckLastOffer(); 
            m_eventHolder.OnShowWaterFallPopup(onClose, false);
        }

        public override bool IsAvailable()
        {
            // There is no offer to check before the first one has started.
            if (GameState.HasKey(GameStateKeys.WATERFALL_SHOWN_KEY))
            {
                m_waterfallController.CheckLastOffer();
            }

            // True only once the key exists. For example, a player with 2 completed levels who has
            // never seen the popup gets false here.
            var extraAvailable = GameState.HasKey(GameStateKeys.WATERFALL_POPUP_EXTRA_SHOWN_KEY);
            return 
                !m_isTriggered &&
                m_waterfallController.IsOfferPopupAvailable() &&
                extraAvailable &&
                IsAdPlacementAvailable() &&
                base.IsAvailable();
        }

        private void CancelExtraPopupIfNeeded()
        {
            // For example, at Initialize with 3 completed levels the key is written, and from then
            // on this condition no longer blocks the popup.
            if (LevelDataController.GetLevelCountComplete() >= 3) 
            {
                GameState.SetState(GameStateKeys.WATERFALL_POPUP_EXTRA_SHOWN_KEY, 1);
            }
        }
    }
}
