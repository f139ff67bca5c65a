/*
 * Drives the lose-level popup that offers to continue a failed level, either by paying crystals or
 * through an animated reward button that leads to a follow-up placement window. The view model and
 * controller are set first. SetUpWindow then hides every variant, fills the time text, starts the
 * show animation and sets up the icon. DisplayWindowContent reads the level state from the shared
 * runtime data, prices the restore, picks one message variant and pauses the game. The choices
 * made there (restore amount, bonus flags, time or matches) are kept in fields for the button
 * handlers, and ResetWindow clears the runtime data for the next loss.
 */
using Assets.Scripts.UI.Window.MessageWindow.Controller;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.MessageWindow.ViewModel;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.MessageWindow.Mediator
{
    /// <summary>
    /// All view access goes through m_viewModel and m_controller, so SetModel and SetUpController
    /// must run before SetUpWindow or DisplayWindowContent.
    /// </summary>
    public class ExperimentalAdLoseLevelMediator : ILoseLevelMediator
    {
        /// <summary>
        /// Localization key for the seconds suffix used in SetWatchTimeText; a reward of 30 becomes
        /// "+30" followed by the translated suffix.
        /// </summary>
        private const string SECONDS_TEXT_KEY = "common/seconds_single_text";
        
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly LoseLevelRuntimeData m_runtimeData;
        private readonly RoyalClubController m_royalClubController;
        /// <summary>
        /// Seconds given back on a crystal restore; zero in the bot view when time had not run out,
        /// which OnShopButtonClick reads as a matches restore.
        /// </summary>
        private float m_timeRestore;
        /// <summary>
        /// Crystal cost chosen from the try count in InitializeCrystalPrice and debited in
        /// OnShopButtonClick.
        /// </summary>
        private int m_restorePrice;
        /// <summary>
        /// Bonus flags set by the view initializers and passed with the restore event when crystals
        /// are spent.
        /// </summary>
        private bool m_bonusWild;
        private bool m_bonusHint;
        private bool m_bonusFreeze;
        private int m_currentLevelNumber;
        private float m_currentTimeLeft;
        /// <summary>
        /// Set by the completion callback handed to TriggerAdAsync; the close callback reads it to
        /// choose between showing rewards and showing the window again.
        /// </summary>
        private bool m_isRewardApplied;
        private ILoseLevelViewModel m_viewModel;
        private ILoseLevelController m_controller;
        /// <summary>
        /// True when the offer restores time, false when a bot level ended with time left and
        /// matches are offered; it picks the variant and the reward holder.
        /// </summary>
        private bool m_isRestoringTime;
        
        public ExperimentalAdLoseLevelMediator(FeatureConfigManager featureConfigManager, EventHolder eventHolder,
            GlobalConst globalConst, DataBaseHolder dataBaseHolder, 
            LoseLevelRuntimeData runtimeData, RoyalClubController royalClubController)
        {
            m_featureConfigManager = featureConfigManager;
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_dataBaseHolder = dataBaseHolder;
            m_runtimeData = runtimeData;
            m_royalClubController = royalClubController;
        }
        
        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for a model of another type, so the caller must pass an
            // ILoseLevelViewModel.
            m_viewModel = viewModel as ILoseLevelViewModel;
        }

        public void SetUpController(ILoseLevelController controller)
        {
            m_controller = controller;
        }

        /// <summary>
        /// Prepares visuals only. ResetWindowView runs first so that only the variant
        /// DisplayWindowContent turns on later stays visible.
        /// </summary>
        public void SetUpWindow()
        {
            ResetWindowView();
            SetWatchTimeText();
            AnimateWindowShow();
            SetAdIcon();
        }

        private void SetUpLevelAdPlacement()
        {
            // All three are hidden first so that only what the placement check enables remains
            // visible.
            m_viewModel.ADButton.gameObject.SetActive(false);
            m_viewModel.ExtraTimeRewardHolder.SetActive(false);
            m_viewModel.ExtraMatchRewardHolder.SetActive(false);
            
            if (IsLevelAdPlacementActive())
            {
                m_viewModel.LoseLevelAdPlacementObject.SetActive(true);
                // Exactly one of the two reward holders is shown: extra time when time is
                // restored, extra matches otherwise.
                m_viewModel.ExtraTimeRewardHolder.SetActive(m_isRestoringTime);
                m_viewModel.ExtraMatchRewardHolder.SetActive(!m_isRestoringTime);
            }
            else
            {
                m_viewModel.LoseLevelAdPlacementObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// With evolved logic on, levels below the start index and paying users without the
        /// paying-user flag fall back to the default limit. Example: start index 10, level 12 and a
        /// non-paying user use the evolved count.
        /// </summary>
        private bool IsLevelAdPlacementActive()
        {
            var controlsEvolvedLogic = m_featureConfigManager.Config.IsEvolvedLogicEnabled;
            var levelNumber = m_runtimeData.LevelDataModel.LevelNumber;
            var isPayingUser = ApplicationContainer.Instance.PurchaseController.IsPayingUserOnSessionStart;
            var config = ApplicationContainer.Instance.FeatureConfigManager.Config;
            var enablePlacementForPayingUsers = config.EnableAdPlacementsForPayingUsers;
            bool isPlayingUserWithDisablePlacement = isPayingUser && !enablePlacementForPayingUsers;

            if (controlsEvolvedLogic)
            {
                if (levelNumber < m_featureConfigManager.Config.EvolvedLogicStartLevelIndex 
                    || isPlayingUserWithDisablePlacement)
                {
                    return CheckDefaultStage();
                }
                return CheckEvolvedStage();
            }
            
            return CheckDefaultStage();
        }
        
        private bool CheckDefaultStage()
        {
            // The placement stays available while tries are below the configured count; a count of
            // 2 shows it on tries 0 and 1 only.
            return m_runtimeData.TryCount < m_featureConfigManager.Config.DefaultLogicPlacementsCount;
        }
        
        private bool CheckEvolvedStage()
        {
            return m_runtimeData.TryCount < m_featureConfigManager.Config.EvolvedLogicPlacementsCount;
        }

        /// <summary>
        /// Calls into the controller, so SetUpController must come first. SetUpLevelAdPlacement
        /// runs last because it reads m_isRestoringTime, which the view initializers set.
        /// </summary>
        public void DisplayWindowContent()
        {
            m_currentLevelNumber = m_runtimeData.LevelDataModel.LevelNumber;
            m_currentTimeLeft = m_runtimeData.LevelDataModel.CurrentTime;

            m_controller.InitializePairsCount(m_runtimeData.LevelDataModel.TurnCount, m_runtimeData.LevelDataModel.PairCount);
            
            // Pricing uses the same two try thresholds as the view initializers, so the price tier
            // matches the chosen variant's tier.
            InitializeCrystalPrice(m_runtimeData.TryCount);
            m_controller.InitializeCurrentModeView(m_runtimeData.LevelModificationType);
            
            if (m_runtimeData.IsBot)
            {
                InitializeBotView(m_runtimeData.TryCount);
            }
            else
            {
                InitializeRegularView(m_runtimeData.TryCount);
            }
            
            // Pauses the game while the window is open; OnShopButtonClick and OnCloseButtonClick
            // unpause it again.
            m_eventHolder.OnSetGamePaused(true, false);
            m_controller.UpdateSpritesDifficultyColor();

            m_controller.ResolveEventBubble();
            SetUpLevelAdPlacement();
        }
        
        private void AnimateWindowShow()
        {
            m_viewModel.CanvasGroup.gameObject.transform.localScale = Vector3.zero;
            m_viewModel.CanvasGroup.alpha = 0f;
            // SetUpdate(true) runs the tweens on unscaled time, so they still play while the game
            // is paused.
            m_viewModel.CanvasGroup.gameObject.transform.DOScale(1f, 1f).SetUpdate(true);
            m_viewModel.CanvasGroup.DOFade(1f, 1f).SetUpdate(true);
        }
        
        private void AnimateWindowHide()
        {
            // Hides at once, with no tween, by zeroing scale and alpha; AnimateWindowShow restores
            // both.
            m_viewModel.CanvasGroup.gameObject.transform.localScale = Vector3.zero;
            m_viewModel.CanvasGroup.alpha = 0f;
        }
        
        private void ResetWindowView()
        {
            foreach (var variant in m_viewModel.Variants)
            {
                variant.SetActive(false);
            }
        }

        /// <summary>
        /// Thresholds are exclusive: with A = 1 and B = 3, tries 0–1 pay the default price, 2–3 the
        /// first extra price and 4 or more the second.
        /// </summary>
        private void InitializeCrystalPrice(int tryCount)
        {
            if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_B)
            {
                m_restorePrice = m_globalConst.RESTORE_LEVEL_TIME_EXTRA_2_PRICE;
            }
            else if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_A)
            {
                m_restorePrice = m_globalConst.RESTORE_LEVEL_TIME_EXTRA_1_PRICE;
            }
            else
            {
                m_restorePrice = m_globalConst.RESTORE_LEVEL_TIME_DEFAULT_PRICE;
            }
            
            m_viewModel.CoinButtonCounter.text = m_restorePrice.ToString();
        }

        /// <summary>
        /// Bots get time back only if their clock ran out; otherwise matches are offered and zero
        /// seconds are kept. Variants 3–5 are match offers and 6–8 time offers, one per try tier.
        /// </summary>
        private void InitializeBotView(int tryCount)
        {
            m_isRestoringTime = false;
            
            if (m_currentTimeLeft <= 0f)
            {
                m_timeRestore = ApplicationContainer.Instance.GlobalConst.LEVEL_TIME_RESTORE_COUNT;
                m_isRestoringTime = true;
            }
            else
            {
                m_timeRestore = 0f;
            }

            m_controller.SetHeaderText(true);

            // Freeze is granted above threshold A and wild above B, following the same tiers as
            // the variants below.
            m_bonusFreeze = tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_A;
            m_bonusWild = tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_B;
            
            if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_B)
            {
                if (m_isRestoringTime)
                {
                    m_viewModel.Variants[8].SetActive(true);
                    m_viewModel.Message[8].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                }
                else
                {
                    m_viewModel.Variants[5].SetActive(true);
                    m_viewModel.Message[5].text = string.Format(LocalizationManager.GetTranslation("common/restore_matches_question"), ApplicationContainer.Instance.GlobalConst.RESTORE_LEVEL_PAIRS);
                }
            }
            else if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_A)
            {
                if (m_isRestoringTime)
                {
                    m_viewModel.Variants[7].SetActive(true);
                    m_viewModel.Message[7].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                }
                else
                {
                    m_viewModel.Variants[4].SetActive(true);
                    m_viewModel.Message[4].text = string.Format(LocalizationManager.GetTranslation("common/restore_matches_question"), ApplicationContainer.Instance.GlobalConst.RESTORE_LEVEL_PAIRS);
                }
            }
            else
            {
                if (m_isRestoringTime)
                {
                    m_viewModel.Variants[6].SetActive(true);
                    m_viewModel.Message[6].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                }
                else
                {
                    m_viewModel.Variants[3].SetActive(true);
                    m_viewModel.Message[3].text = string.Format(LocalizationManager.GetTranslation("common/restore_matches_question"), ApplicationContainer.Instance.GlobalConst.RESTORE_LEVEL_PAIRS);
                }
            }
        }
        
        /// <summary>
        /// Regular levels always restore time. Variants 0, 1 or 9, and 2 cover the three try tiers,
        /// and the flags set beside each are the bonuses sent with a crystal restore.
        /// </summary>
        private void InitializeRegularView(int tryCount)
        {
            m_isRestoringTime = true;
            m_timeRestore = m_globalConst.LEVEL_TIME_RESTORE_COUNT;
            m_controller.SetHeaderText(false);
            m_bonusFreeze = false;
            m_bonusHint = false;
            m_bonusWild = false;

            // Decides, in the middle tier only, between variant 1 with a hint bonus and variant 9
            // with a wild bonus.
            var isLoseLevelSecondChanceOverriden = ApplicationContainer.Instance
                .FeatureConfigManager.Config.IsLoseLevelSecondChanceOptionOverriden;

            if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_B)
            {
                m_viewModel.Variants[2].SetActive(true);
                m_viewModel.Message[2].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                m_bonusFreeze = false;
                m_bonusHint = true;
                m_bonusWild = true;
            }
            else if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_A)
            {
                if (isLoseLevelSecondChanceOverriden)
                {
                    m_viewModel.Variants[1].SetActive(true);
                    m_viewModel.Message[1].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                    m_bonusFreeze = false;
                    m_bonusWild = false;
                    m_bonusHint = true;
                }
                else
                {
                    m_viewModel.Variants[9].SetActive(true);
                    m_viewModel.Message[9].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                    m_bonusHint = false;
                    m_bonusFreeze = false;
                    m_bonusWild = true;  
                }
            }
            else
            {
                m_viewModel.Variants[0].SetActive(true);
                m_viewModel.Message[0].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                m_bonusFreeze = false;
                m_bonusHint = false;
                m_bonusWild = false;
            }
        }
        
        public void OnShopButtonClick()
        {
            // When DebitCrystal returns false, the shop opens on its crystal tab and the window
            // stays open with the game still paused.
            if (m_dataBaseHolder.Profiles.DebitCrystal(m_restorePrice))
            {
                if (m_runtimeData.IsBot)
                {
                    // Zero seconds marks the bot case where time was left, so the restore event is
                    // told to give matches back instead.
                    var restorePairs = m_timeRestore <= 0f;
                    m_eventHolder.OnLevelTimeRestored(m_timeRestore, m_bonusWild, false, m_bonusFreeze, restorePairs);
                }
                else
                {
                    // Regular levels never restore pairs; the hint bonus is sent here, while the
                    // bot branch always passes false for it.
                    m_eventHolder.OnLevelTimeRestored(m_timeRestore, m_bonusWild, m_bonusHint, m_bonusFreeze, false);
                }
                
                m_eventHolder.OnSetGamePaused(false);
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            }
            else
            {
                m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab);
            }
        }
        
        public void OnShowAdsButtonClick()
        {
            // The close button stays locked until the flow ends, and TriggerAdAsync makes the
            // three ad buttons unclickable, so the flow cannot start twice.
            SwitchCloseButtonStatus(false);
            // Forget runs the task without awaiting it; the outcome is decided inside the close
            // callback from m_isRewardApplied.
            TriggerAdAsync(() => { m_isRewardApplied = true; }, () =>
                {
                    ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("level lost", "extra booster popup 1", "finished");

                    if (m_isRewardApplied)
                    {
                        if (m_runtimeData.IsBot)
                        {
                            ShowBotExperimentalRewards();
                        }
                        else
                        {
                            ShowExperimentalRewards();
                        }

                        // Closing is skipped when the view model no longer holds a window.
                        if (m_viewModel.ThisWindow != null)
                        {
                            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
                        }
                    }
                    else
                    {
                        // Undoes the hide and the button locks applied before the element's
                        // animation, so the player can choose again.
                        AnimateWindowShow();
                        SwitchCloseButtonStatus(true);
                        m_viewModel.ADButton.image.raycastTarget = true;
                        m_viewModel.LoseLevelAdButton.image.raycastTarget = true;
                        m_viewModel.LoseLevelSecondAdButton.image.raycastTarget = true;
                    }
                },
                OnStart).Forget();
            
            void OnStart()
            {
                ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("level lost", "extra booster popup 1", "started");
            }
        }

        /// <summary>
        /// Locks the ad buttons, waits for the crown element's click handling, then hides the
        /// window before the close callback decides what to show.
        /// </summary>
        private async UniTask TriggerAdAsync(Action onComplete, Action onAdClose, Action onStart)
        {
            m_viewModel.ADButton.image.raycastTarget = false;
            m_viewModel.LoseLevelAdButton.image.raycastTarget = false;
            m_viewModel.LoseLevelSecondAdButton.image.raycastTarget = false;
            await m_viewModel.AnimatedExperimentalElement.OnButtonClicked();
            AnimateWindowHide();
            // No ad is shown after the crown element, so the flow ends as an ad closed without a
            // reward would end it: the window shows again with its close button unlocked.
            onAdClose?.Invoke();
        }
        
        private void ShowExperimentalRewards()
        {
            m_eventHolder.OnShowLoseLevelAdPlacementWindow(true, false, false, false, false, m_runtimeData.LevelDataModel);
        }
        
        private void ShowBotExperimentalRewards()
        {
            // Bots get one of the first two rewards: the first when time is restored, the second
            // when matches are offered.
            var hasTimeRewardVisible = !m_isRestoringTime;
            m_eventHolder.OnShowLoseLevelAdPlacementWindow(m_isRestoringTime, hasTimeRewardVisible, false, false, false, m_runtimeData.LevelDataModel);
        }
        
        public void OnCloseButtonClick()
        {
            m_eventHolder.OnSetGamePaused(false);
            // The discard callback from the runtime data runs after the game is unpaused and
            // before the window closes.
            m_runtimeData.OnDiscardAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
        
        /// <summary>
        /// Clears the shared runtime data so a later window does not reuse the previous level, try
        /// count, mode or callback.
        /// </summary>
        public void ResetWindow()
        {
            m_runtimeData.LevelDataModel = null;
            m_runtimeData.TryCount = 0;
            m_runtimeData.OnDiscardAction = null;
            m_runtimeData.LevelModificationType = string.Empty;
            m_runtimeData.IsBot = false;
        }
        
        private void SetWatchTimeText()
        {
            var restoreTime = m_featureConfigManager.Config.AdditionalTimeRewardInSecondsValue;
            var restoreTimeTranslation = LocalizationManager.GetTranslation(SECONDS_TEXT_KEY);
            // Uses the config's reward seconds, not LEVEL_TIME_RESTORE_COUNT used for crystal
            // restores, so the two amounts can differ.
            m_viewModel.LoseLevelTimeText.text = $"+{restoreTime}{restoreTimeTranslation}";
        }

        private void SwitchCloseButtonStatus(bool isInteractable)
        {
            m_viewModel.CloseButton.interactable = isInteractable;
        }
        
        /// <summary>
        /// Construct runs before Initialize on the element. The ad icon is hidden for players who
        /// own the club offer, hold a subscription or have crowns.
        /// </summary>
        private void SetAdIcon()
        {
            m_viewModel.AnimatedExperimentalElement.Construct();
            m_viewModel.AnimatedExperimentalElement.Initialize(m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);

            if (m_royalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns())
            {
                m_viewModel.AdIconExperimental.gameObject.SetActive(false);
            }
        }
    }
}
