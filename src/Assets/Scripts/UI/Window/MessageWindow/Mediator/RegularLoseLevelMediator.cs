/*
 * Drives the lose-level popup for regular and bot levels. It scales the panel in, picks one prompt
 * variant by try count and bot flag, prices a crystal restore, and offers an ad-style restore
 * through the crown element. The host calls SetModel and SetUpController, then SetUpWindow and
 * DisplayWindowContent; DisplayWindowContent pauses the game, and the successful shop, ad and
 * close paths unpause it as they close the window. The restore time, price and bonus flags stay in
 * fields from display until a button handler uses them, and ResetWindow clears the shared runtime
 * data and kills the label tweens.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.MessageWindow.Controller;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.MessageWindow.ViewModel;
using I2.Loc;

namespace Assets.Scripts.UI.Window.MessageWindow.Mediator
{
    public class RegularLoseLevelMediator : ILoseLevelMediator
    {
        /// <summary>
        /// Zero alpha, used both as the panel's starting alpha and as the fade target for the ads
        /// label and timer text.
        /// </summary>
        const float TRANSPARENT_IMAGE_VALUE = 0;
        /// <summary>
        /// Duration in seconds of the ads label fade and shrink once the recharge timer ends.
        /// </summary>
        const float ADS_LABEL_ANIMATION_DURATION = 1.1f;
        readonly FeatureConfigManager m_featureConfigManager;
        readonly EventHolder m_eventHolder;
        readonly GlobalConst m_globalConst;
        readonly DataBaseHolder m_dataBaseHolder;
        readonly LoseLevelRuntimeData m_runtimeData;
        readonly RoyalClubController m_royalClubController;
        ILoseLevelViewModel m_viewModel;
        ILoseLevelController m_controller;
        /// <summary>
        /// Seconds of time granted on restore; bot levels set it to zero when time remains, which
        /// marks a pairs restore.
        /// </summary>
        float m_timeRestore;
        /// <summary>
        /// Crystal cost chosen by InitializeCrystalPrice and both shown on the button and debited
        /// in OnShopButtonClick.
        /// </summary>
        int m_restorePrice;
        bool m_bonusWild;
        bool m_bonusHint;
        bool m_bonusFreeze;
        /// <summary>
        /// Created on the first InitTimer call that has a recharge pending, then reused on later
        /// shows.
        /// </summary>
        RealtimeTimer m_adTimer;
        int m_currentLevelNumber;
        float m_currentTimeLeft;
        bool m_isRewardApplied;
        Tween m_adsLabelFadeTween;
        Tween m_adsTimeLabelScaleTween;
        Tween m_timerTextFadeTween;

        public RegularLoseLevelMediator(
            FeatureConfigManager featureConfigManager,
            EventHolder eventHolder,
            GlobalConst globalConst,
            DataBaseHolder dataBaseHolder,
            LoseLevelRuntimeData runtimeData,
            RoyalClubController royalClubController)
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
            m_viewModel = viewModel as ILoseLevelViewModel;
        }

        public void SetUpController(ILoseLevelController controller)
        {
            m_controller = controller;
        }

        /// <summary>
        /// Hides every prompt variant so that only the one picked later in DisplayWindowContent is
        /// visible.
        /// </summary>
        public void SetUpWindow()
        {
            ResetWindowView();
            m_viewModel.AnimatedRegularRoyalElement.Construct();
            m_viewModel.LoseLevelAdPlacementObject.SetActive(false);
            SetAdIcon();
        }

        public void DisplayWindowContent()
        {
            // Level number and time left are read before the views are built, because
            // InitializeBotView branches on m_currentTimeLeft.
            m_currentLevelNumber = m_runtimeData.LevelDataModel.LevelNumber;
            m_currentTimeLeft = m_runtimeData.LevelDataModel.CurrentTime;

            m_viewModel.CanvasGroup.gameObject.transform.localScale = Vector3.zero;
            m_viewModel.CanvasGroup.alpha = TRANSPARENT_IMAGE_VALUE;
            // SetUpdate(true) makes the scale and fade tweens ignore Time.timeScale, so they still
            // animate after the game is paused below.
            m_viewModel.CanvasGroup.gameObject.transform.DOScale(1, 1).SetUpdate(true);
            m_viewModel.CanvasGroup.DOFade(1, 1).SetUpdate(true);

            m_controller.InitializePairsCount(m_runtimeData.LevelDataModel.TurnCount,
                                              m_runtimeData.LevelDataModel.PairCount);
            // The price is set before the variant is chosen; both use the same try-count
            // thresholds.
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

            InitializeAdsButton();
            InitTimer();
            // The game stays paused until one of the button handlers closes the window.
            m_eventHolder.OnSetGamePaused(true, false);
            m_controller.UpdateSpritesDifficultyColor();

            m_controller.ResolveEventBubble();
        }

        /// <summary>
        /// Stops the three label tweens started by StartAdsLabelAnimationOff.
        /// </summary>
        void DisposeDoTweenAnimations()
        {
            m_adsLabelFadeTween.Kill();
            m_adsTimeLabelScaleTween.Kill();
            m_timerTextFadeTween.Kill();
        }

        void ResetWindowView()
        {
            foreach (var variant in m_viewModel.Variants)
            {
                variant.SetActive(false);
            }
        }

        /// <summary>
        /// Picks one of three prices, testing the higher threshold first. For example, with
        /// RESTORE_TIME_TRYCOUNT_A at 1 and B at 3, a tryCount of 2 gives the EXTRA_1 price, 4
        /// gives EXTRA_2 and 1 gives the default price.
        /// </summary>
        void InitializeCrystalPrice(int tryCount)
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
        /// For bots, hasTime is true when the clock has run out, and then a time restore is offered
        /// through variants 6, 7 or 8. Otherwise a pairs restore is offered through variants 3, 4
        /// or 5, and m_timeRestore stays zero. m_bonusHint is not touched here; the bot paths
        /// always pass false for the hint.
        /// </summary>
        void InitializeBotView(int tryCount)
        {
            bool hasTime = false;
            if (m_currentTimeLeft <= 0)
            {
                m_timeRestore = Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_TIME_RESTORE_COUNT;
                hasTime = true;
            }
            else
            {
                m_timeRestore = 0;
            }

            m_controller.SetHeaderText(true);

            // Tries above threshold A add freeze, and tries above B add wild as well, so a count
            // above B grants both.
            m_bonusFreeze = tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_A;
            m_bonusWild = tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_B;

            if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_B)
            {
                if (hasTime)
                {
                    m_viewModel.Variants[8].SetActive(true);
                    m_viewModel.Message[8].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                }
                else
                {
                    m_viewModel.Variants[5].SetActive(true);
                    m_viewModel.Message[5].text = string.Format(LocalizationManager.GetTranslation("common/restore_matches_question"), Singleton<ApplicationContainer>.Instance.GlobalConst.RESTORE_LEVEL_PAIRS);
                }
            }
            else if (tryCount > m_globalConst.RESTORE_TIME_TRYCOUNT_A)
            {
                if (hasTime)
                {
                    m_viewModel.Variants[7].SetActive(true);
                    m_viewModel.Message[7].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                }
                else
                {
                    m_viewModel.Variants[4].SetActive(true);
                    m_viewModel.Message[4].text = string.Format(LocalizationManager.GetTranslation("common/restore_matches_question"), Singleton<ApplicationContainer>.Instance.GlobalConst.RESTORE_LEVEL_PAIRS);
                }
            }
            else
            {
                if (hasTime)
                {
                    m_viewModel.Variants[6].SetActive(true);
                    m_viewModel.Message[6].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                }
                else
                {
                    m_viewModel.Variants[3].SetActive(true);
                    m_viewModel.Message[3].text = string.Format(LocalizationManager.GetTranslation("common/restore_matches_question"), Singleton<ApplicationContainer>.Instance.GlobalConst.RESTORE_LEVEL_PAIRS);
                }
            }
        }

        /// <summary>
        /// Regular levels always restore time. The base prompt is variant 0, the highest tier is
        /// variant 2 with hint and wild, and the middle tier is variant 1 or 9 depending on the
        /// config flag.
        /// </summary>
        void InitializeRegularView(int tryCount)
        {
            m_timeRestore = m_globalConst.LEVEL_TIME_RESTORE_COUNT;
            m_controller.SetHeaderText(false);

            m_bonusFreeze = false;
            m_bonusHint = false;
            m_bonusWild = false;
            // When this config flag is set, the middle tier offers a hint through variant 1
            // instead of wild through variant 9.
            var isSecondRestoreOverridden = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config
                .IsLoseLevelSecondChanceOptionOverriden;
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
                if (isSecondRestoreOverridden)
                {
                    m_viewModel.Variants[1].SetActive(true);
                    m_viewModel.Message[1].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                    m_bonusFreeze = false;
                    m_bonusWild = false;
                    m_bonusHint = true;
                    return;
                }

                m_viewModel.Variants[9].SetActive(true);
                m_viewModel.Message[9].text = string.Format(LocalizationManager.GetTranslation("common/restore_time_question"), m_timeRestore);
                m_bonusHint = false;
                m_bonusFreeze = false;
                m_bonusWild = true;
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

        /// <summary>
        /// Reads the remaining reward-time ad charges. The button is usable only with at least one
        /// charge, and with none it shows the recharge label and a greyed material. The charges
        /// counter background is hidden for users who were paying at session start.
        /// </summary>
        void InitializeAdsButton()
        {
            var currentAdsCharges = Singleton<ApplicationContainer>.Instance.MotivationADSHolder
                .MotivationTriggerCharges(
                    MotivationTriggerType.RewardTime);

            m_viewModel.ADButton.interactable = currentAdsCharges >= 1;
            m_viewModel.AdsChargesCountText.text = currentAdsCharges.ToString();
            m_viewModel.RegularAdsLabel.SetActive(currentAdsCharges == 0);
            SetAdsButtonBWColor(currentAdsCharges, m_viewModel.RegularAdsButtonImage);
            m_viewModel.ChargesCounterBackground
                .SetActive(!Singleton<ApplicationContainer>.Instance.PurchaseController
                .IsPayingUserOnSessionStart);
        }

        public void OnShopButtonClick()
        {
            // When the debit fails, the crystal tab of the shop opens and this window stays open
            // with the game still paused.
            if (m_dataBaseHolder.Profiles.DebitCrystal(m_restorePrice))
            {
                if (m_runtimeData.IsBot)
                {
                    // True when no time is restored (m_timeRestore is 0): the bot lost on matches
                    // and this purchase restores pairs instead.
                    var restorePairs = m_timeRestore <= 0;
                    m_eventHolder.OnLevelTimeRestored(m_timeRestore, m_bonusWild, false, m_bonusFreeze, restorePairs);
                }
                else
                {
                    m_eventHolder.OnLevelTimeRestored(m_timeRestore, m_bonusWild, m_bonusHint, m_bonusFreeze);
                }

                // The game is unpaused before the window closes, matching the pause set in
                // DisplayWindowContent.
                m_eventHolder.OnSetGamePaused(false, false);
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
            }
            else
            {
                m_eventHolder.ShowShopWindow(
                    ShopWindow.ShopWindow.ShopWindowTab.CrystalTab,
                    false,
                    null,
                    true);
            }
        }

        public void OnShowAdsButtonClick()
        {
            // The close button is locked while the ad flow runs and is unlocked again at the end
            // of the close callback.
            SwitchCloseButtonStatus(false);
            // The placement name only feeds the analytics start event passed to TriggerAdAsync.
            var placementName = m_runtimeData.IsBot ? "add matches" : "add time";
            
            TriggerAdAsync(
                () => m_isRewardApplied = true,
                () =>
                {
                    if (m_isRewardApplied)
                    {
                        if (m_runtimeData.IsBot)
                        {
                            // The bot ad path always passes restorePairs as true, unlike the crystal
                            // path, which works it out from m_timeRestore.
                            m_eventHolder.OnLevelTimeRestored(m_timeRestore, m_bonusWild, false, m_bonusFreeze, true);
                        }
                        else
                        {
                            m_eventHolder.OnLevelTimeRestored(m_timeRestore, m_bonusWild, m_bonusHint, m_bonusFreeze);
                        }

                        m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                        m_eventHolder.OnSetGamePaused(false, false);
                    }
                    else
                    {
                        // With no reward the window stays open, and the ad button is rebuilt from
                        // the current charge count.
                        InitializeAdsButton();
                    }

                    SwitchCloseButtonStatus(true);
                },
                () => Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement("level lost", placementName, "started")).Forget();
        }

        /// <summary>
        /// Waits for the crown element's click handling to finish before running the close
        /// callback.
        /// </summary>
        async UniTask TriggerAdAsync(Action onComplete, Action onAdClose, Action onStart)
        {
            await m_viewModel.AnimatedRegularRoyalElement.OnButtonClicked();
            // No ad is shown after the crown element, so the flow ends as an ad closed without a
            // reward would end it: the ad button is refreshed and the close button unlocked.
            onAdClose?.Invoke();
        }

        /// <summary>
        /// Unpauses the game and runs the discard callback before closing, so that callback sees
        /// the level still paused.
        /// </summary>
        public void OnCloseButtonClick()
        {
            m_eventHolder.OnSetGamePaused(false, false);
            m_runtimeData.OnDiscardAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        /// <summary>
        /// Clears the shared runtime data so the next show starts from defaults, and stops any
        /// running label tweens.
        /// </summary>
        public void ResetWindow()
        {
            m_runtimeData.LevelDataModel = null;
            m_runtimeData.TryCount = 0;
            m_runtimeData.OnDiscardAction = null;
            m_runtimeData.LevelModificationType = string.Empty;
            m_runtimeData.IsBot = false;
            DisposeDoTweenAnimations();
        }

        /// <summary>
        /// When an ad recharge is pending, the timer pushes ticks to TimeTick and calls
        /// DeactivateAdsLabel when it ends. With nothing pending, the label is set once to zeros.
        /// </summary>
        void InitTimer()
        {
            var timeSpan =
                Singleton<ApplicationContainer>.Instance.MotivationADSHolder
                .MotivationTriggerTimeToRecharge(
                    MotivationTriggerType.RewardTime);
            
            if (timeSpan.TotalSeconds > 0)
            {
                if (m_adTimer == null)
                {
                    m_adTimer = new RealtimeTimer();
                    Singleton<ApplicationContainer>.Instance.TimersHolder.AddOtherTimer(m_adTimer);
                }

                m_adTimer.OnTimeTick += TimeTick;
                m_adTimer.Run(timeSpan, 2, DeactivateAdsLabel);
            }
            else
            {
                TimeTick(timeSpan);
            }
        }

        /// <summary>
        /// Spans of 0.1 seconds or less show as zeros. Longer spans use the hours, minutes and
        /// seconds fields, so 1h 2m 3s shows "01:02:03".
        /// </summary>
        void TimeTick(TimeSpan span)
        {
            if (span.TotalSeconds > 0.1)
            {
                m_viewModel.ADTimeLable.text = span.ToString(@"hh\:mm\:ss");
            }
            else
            {
                m_viewModel.ADTimeLable.text = "00:00:00";
            }
        }

        /// <summary>
        /// The greyed material is only applied here, when there are no charges; DeactivateAdsLabel
        /// is what clears it.
        /// </summary>
        void SetAdsButtonBWColor(int currentAdsCharges, Image buttonImage)
        {
            if (currentAdsCharges > 0)
            {
                return;
            }

            buttonImage.material = m_viewModel.BwMaterial;
        }

        /// <summary>
        /// When the recharge ends, the button colour is restored and the label fades out. Once the
        /// fade completes, InitializeAdsButton runs again and picks up the new charge.
        /// </summary>
        void DeactivateAdsLabel()
        {
            m_viewModel.RegularAdsButtonImage.material = null;
            StartAdsLabelAnimationOff();
        }

        void StartAdsLabelAnimationOff()
        {
            m_adsLabelFadeTween = m_viewModel.RegularAdsLabelImage.DOFade(TRANSPARENT_IMAGE_VALUE, ADS_LABEL_ANIMATION_DURATION);
            m_adsLabelFadeTween.SetUpdate(true);
            m_adsTimeLabelScaleTween = m_viewModel.RegularAdsLabel.transform.DOScale(Vector3.zero, ADS_LABEL_ANIMATION_DURATION);
            m_adsTimeLabelScaleTween.SetUpdate(true);
            m_timerTextFadeTween = m_viewModel.ADTimeLable.DOFade(TRANSPARENT_IMAGE_VALUE, ADS_LABEL_ANIMATION_DURATION)
                .OnComplete(InitializeAdsButton);
            m_timerTextFadeTween.SetUpdate(true);
            m_adsLabelFadeTween.Play();
            m_adsTimeLabelScaleTween.Play();
            m_timerTextFadeTween.Play();
        }

        void SwitchCloseButtonStatus(bool isInteractable)
        {
            m_viewModel.CloseButton.interactable = isInteractable;
        }

        /// <summary>
        /// The ad icon is hidden when the royal club controller reports an offer purchase, a
        /// subscription or crowns; the crown element is given its infinite-count value in every
        /// case.
        /// </summary>
        void SetAdIcon()
        {
            var hasOfferPurchasedOrSubscribedOrHasCrowns =
                m_royalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();
            m_viewModel.AdIconRegular.SetActive(!hasOfferPurchasedOrSubscribedOrHasCrowns);
            m_viewModel.AnimatedRegularRoyalElement.Initialize(m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }
    }
}
