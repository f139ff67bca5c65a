/*
 * Shows the wheel-of-fortune window from the popup queue, when the wheel is unlocked and at least
 * one kind of try is available. Initialize also advances the stored first-show and second-show
 * flags.
 */
using System;
using Assets.Scripts.System.WheelOfFortune;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using static DataBase;

namespace Assets.Scripts.System.Tools.Popup
{
    public class WOFPopupItem : AbstractPopupItem
    {
        public WOFPopupItem(
            EventHolder eventHolder, 
            DataBaseHolder dataBaseHolder, 
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            Advertisment.ADSController adsController) 
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }

        public override void Initialize(PopupType type)
        {
            base.Initialize(type);
            // Runs on every initialize, after the base setup.
            UpdateSecondShowState();
        }

        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            m_eventHolder.ShowWheelOfFortuneWindow(false, onClose);
        }

        public override bool IsAvailable()
        {
            
            //show WOF only when a spin can be obtained
            WheelOfFortuneController wheelOfFortuneController = new WheelOfFortuneController();
            // A new controller is created on each call, and any one of the three kinds of try is
            // enough.
            var wofAvailable = wheelOfFortuneController.FreeTryAvailable()
                               || wheelOfFortuneController.HasFreeSpinsAvailable()
                               || wheelOfFortuneController.CoinTryAvailable();

            // The wheel counts as unlocked only when the stored tutorial value is exactly 1; a
            // missing value reads as 0.
            var wofUnlocked = GameState.GetStateIntValue(GameStateKeys.TUTORIAL_KEY_WOF, 0) == 1;
            
            // The config switch is checked first, so turning it off hides the popup whatever the
            // wheel state is.
            return m_featureConfigManager.Config.EnableWOFPopup
                   && !m_isTriggered
                   && wofUnlocked
                   && wofAvailable
                   && IsAdPlacementAvailable()
                   && base.IsAvailable();
        }

        private void UpdateSecondShowState()
        {
            // Sets the second-show flag only when the first-show flag exists and the second-show
            // flag does not, so repeated calls change nothing.
            if (GameState.HasKey(GameStateKeys.WOF_FIRST_TIME_SHOWN) 
                && !GameState.HasKey(GameStateKeys.WOF_SECOND_TIME_SHOWN))
            {
                GameState.SetState(GameStateKeys.WOF_SECOND_TIME_SHOWN, 1);
            }
        }
    }
}
