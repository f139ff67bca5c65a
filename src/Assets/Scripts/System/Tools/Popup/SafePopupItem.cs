/*
 * Drives the safe popup, which is offered only after enough levels are complete and only until it
 * has been shown once.
 */
using System;
using Assets.Scripts.System.DataBase;
using static DataBase;

namespace Assets.Scripts.System.Tools.Popup
{
    public class SafePopupItem : AbstractPopupItem
    {
        //-----------------------------------------------------------------------------
        public SafePopupItem(
            EventHolder eventHolder, 
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            Advertisment.ADSController adsController) 
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        //-----------------------------------------------------------------------------
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            // IsAvailable checks the flag written here, so the popup is not offered again after
            // this call.
            GameState.SetState(GameStateKeys.STRONGBOX_FIRST_SHOWN, 1);
            m_eventHolder.OnUpdateSafeState();
            // The close callback is passed on through the safe window's own callback.
            m_eventHolder.OnShowSafeWindow(true, () => onClose?.Invoke());
        }
        
        //-----------------------------------------------------------------------------
        public override bool IsAvailable()
        {
            // The level check comes first. For example, with SafeLevelNumber 5, a player with 4
            // completed levels is not offered the popup.
            return LevelDataController.GetLevelCountComplete() >= m_featureConfigManager.Config.SafeLevelNumber
                   && !GameState.HasKey(GameStateKeys.STRONGBOX_FIRST_SHOWN)
                   && base.IsAvailable();
        }
    }
}
