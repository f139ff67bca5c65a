/*
 * Drives the level-complete window state where the strongbox safe is full: it fills view-model
 * text, plays the dragon's Spine animations and DOTween fades, and offers the strongbox purchase.
 * Initialize hooks up the buttons, seeds the counters and optionally shows an alternative progress
 * bar; Show then starts the timed animation chain and fills in the price and crystal totals.
 * Tapping to continue or completing a purchase closes the window through the shared event holder,
 * and Close unhooks the buttons. Crystal counts and limits are read from the current profile and
 * the global constants held by the application container singleton.
 */
using DG.Tweening;
using I2.Loc;
using Scripts.System.Tools.NoAds.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.System.Tools.SpineTools;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.RuntimeData;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.ViewModel;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Controller
{
    public class SafeFillFullController : ISafeFillController
    {
        #region Fields

        /// <summary>
        /// Pixel width of a completely full progress bar; bar widths are this value times a 0..1
        /// fill fraction.
        /// </summary>
        private readonly float REGULAR_PROGRESS_BAR_WIDTH = 340f;
        private readonly float ZERO_PERCENT_VALUE = 0f;
        private readonly float HUNDRED_PERCENT_VALUE = 1f;
        
        
        private readonly ISafeFillViewModel m_viewModel;
        private readonly ISafeFillRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;

        private UISpineAnimationService m_spineAnimationService;

        private Sequence m_safeFullSequence;
        private Sequence m_animFullLifeCycleSequence;
        private Sequence m_labelFadeSequence;
        
        /// <summary>
        /// The product that is priced on the buy button and bought in InvokeTransaction.
        /// </summary>
        private ProductID m_currentProductId =ProductID.StrongBox;

        #endregion

        #region ClassLifeCycle

        public SafeFillFullController(ISafeFillViewModel viewModel, ISafeFillRuntimeData runtimeData, 
        EventHolder eventHolder, GlobalConst globalConst, DataBaseHolder dataBaseHolder)
        {
            m_viewModel = viewModel;
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_dataBaseHolder = dataBaseHolder;
        }

        #endregion

        #region ISafeFillController

        /// <summary>
        /// Expected before Show, because it registers the button listeners and the no-ads badge
        /// that Close later removes and disposes.
        /// </summary>
        public void Initialize()
        {
            m_viewModel.TapToContinueAnimator.gameObject.SetActive(false);
            InitButtons();
            m_viewModel.SafeFullCanvasGroup.gameObject.SetActive(true);
            SetBeginData();
            SwitchAlternativeProgressView();
            // Binds the strongbox product to this window's no-ads badge so the no-ads service can
            // update it; Show calls HandleUpdate on that service.
            Singleton<ApplicationContainer>.Instance.NoAdsService.RegisterNewNoAdsElement(
                new NoAdsDataPayload(ProductID.StrongBox, m_viewModel.NoAdsBadge));
        }
        
        /// <summary>
        /// The alternative holder is shown or hidden by a feature flag, and its text and bar are
        /// filled only when it is enabled.
        /// </summary>
        private void SwitchAlternativeProgressView()
        {
            var enableAlternative = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.AlternativeSafeViewEnabled;
            m_viewModel.AlternativeHolder.SetActive(enableAlternative);
            if (enableAlternative)
            {
                SetProgressBarText();
                SetProgressBarValue();
            }
        }

        /// <summary>
        /// Must run before the tap-to-continue handler, because SetUpSafeAnimator creates the Spine
        /// service that the handler uses.
        /// </summary>
        public void Show()
        {
            m_viewModel.TapToContinueButton.gameObject.SetActive(false);
            SetUpSafeAnimator();
            SetBuyButtonTextLocalization();
            InitializeDragonLabel();
            StartDragonLabelAnimation((byte)1.0f, true);
            StartFullAnimationRoutine();
            // Order matters: this writes the plain crystal total, and SetUpRoyalIfNeeded then
            // overwrites that text with the boosted total for Royal Club members.
            SetCurrentCrystalReward();
            SetUpRoyalIfNeeded();
            Singleton<ApplicationContainer>.Instance.NoAdsService.HandleUpdate();
        }

        /// <summary>
        /// For members, the shown total is the profile count plus the Royal Club bonus percentage
        /// of it; for example, 40 crystals at a 25% rate gives 40 + 40*25/100 = 50.
        /// </summary>
        private void SetUpRoyalIfNeeded()
        {
            if (!Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribed())
            {
                m_viewModel.RoyalMultiplierBadge.SetActive(false);
                return;
            }

            m_viewModel.RoyalMultiplierBadge.SetActive(true);
            m_viewModel.RoyalMultiplierText.text = $"+{Singleton<ApplicationContainer>.Instance.GlobalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT}%";
            var currentAmount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount;
            var currentModifier = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile
                .StrongBoxCrystalCount * Singleton<ApplicationContainer>.Instance.GlobalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT/100;
            m_viewModel.TotalCrystalCountText.text = $"{currentAmount+currentModifier}";
        }

        /// <summary>
        /// An endValue of 1 fades the label to fully visible and 0 hides it; the fade is skipped
        /// when the window reference is gone.
        /// </summary>
        private void StartDragonLabelAnimation(byte endValue, bool withDelay)
        {
            if (m_viewModel.ThisWindow == null)
            {
                return;
            }

            LabelFadeRoutine(endValue, withDelay);
        }
        private void LabelFadeRoutine(byte endValue, bool withDelay)
        {
            // The sequence is kept in a field and auto-killed when it completes; with a delay, the
            // fade starts only after the view model's start-animation delay.
            m_labelFadeSequence = DOTween.Sequence();
            m_labelFadeSequence.SetAutoKill();
            if (withDelay)
            {
                m_labelFadeSequence.AppendInterval(m_viewModel.StartAnimationDelay);
            }

            m_labelFadeSequence.Append(m_viewModel.LabelCanvasGroup.DOFade(endValue,
                m_viewModel.LableFadeAnimationTime));
            m_labelFadeSequence.Play();
        }
        private void SetBeginData()
        {
            m_viewModel.CrystalCounterText.text = $"{m_viewModel.WinCrystalCount}";
            // The label first reads the tap-to-skip text and switches to tap-to-continue in
            // SetEndData when the player taps.
            m_viewModel.TapToText.text = m_viewModel.TapToSkipLocalized;
        }

        private void InitializeDragonLabel()
        {
            // Starts the label fully transparent so that the later fade to 1 makes it appear.
            m_viewModel.LabelCanvasGroup.alpha = 0;
        }

        /// <summary>
        /// Mirrors Initialize: it disposes the no-ads service and removes the listeners that
        /// InitButtons added.
        /// </summary>
        public void Close()
        {
            Singleton<ApplicationContainer>.Instance.NoAdsService.Dispose();
            FinishAllSequences();
            DisposeButtons();
        }

        private void InitButtons()
        {
            m_viewModel.SafePurchaseButton.onClick.AddListener(OnBuyButtonClick);
            m_viewModel.SafeFullCloseWindow.onClick.AddListener(OnTapToContinueClick);
        }

        private void DisposeButtons()
        {
            // Removing the same method groups that InitButtons added detaches those exact
            // handlers, so reopening the window does not stack duplicate listeners.
            m_viewModel.SafePurchaseButton.onClick.RemoveListener(OnBuyButtonClick);
            m_viewModel.SafeFullCloseWindow.onClick.RemoveListener(OnTapToContinueClick);
        }
        
        private void SetUpSafeAnimator()
        {
            m_spineAnimationService = new UISpineAnimationService(m_viewModel.DragonAnimator);
        }

        #endregion

        /// <summary>
        /// The steps run in order: set the final label text, return the dragon to its idle loop,
        /// possibly allow an interstitial ad, run the caller's close callback, then close this
        /// window.
        /// </summary>
        private void OnTapToContinueClick()
        {
            SetEndData();
            TriggerRegularIdleAnimation();
            AllowInterstitialToShow();
            m_runtimeData.OnWindowCloseAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        /// <summary>
        /// The interstitial flag is set to 1 only once the completed-level count reaches the
        /// configured threshold; for example, with a threshold of 3 and 2 levels done, the method
        /// returns without setting it.
        /// </summary>
        private void AllowInterstitialToShow()
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() <
                Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.InterstitialAfterLevel)
            {
                return;
            }
            
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.ADS_INTERSTITIAL_CAN_SHOW, 1);
        }

        private void TriggerRegularIdleAnimation()
        {
            m_spineAnimationService.SetAnimation(m_viewModel.DragonIdleAnimation, true);
        }

        private void SetEndData()
        {
            m_viewModel.TapToText.text = m_viewModel.TapToContinueLocalized;
        }

        /// <summary>
        /// Price and currency come from the purchase service for the same product id, and each goes
        /// into its own text field.
        /// </summary>
        private void SetBuyButtonTextLocalization()
        {
            var price = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_currentProductId).ToString();
            var currency = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_currentProductId);
            m_viewModel.SafePurchasePriceText.text = price;
            m_viewModel.SafePurchaseCurrencyText.text = currency;
        }

        private void StartFullAnimationRoutine()
        {
            if (m_viewModel.ThisWindow == null)
            {
                return;
            }
       
            AnimationFullLifeCycle();
        }
        /// <summary>
        /// Timeline, with D as the length of the full-fill animation: at 0 the fill animation plays
        /// once on Spine track 1; at D/2 the purchase panel fades in; at D the dragon label fades
        /// out and the track switches to the looping full-idle animation.
        /// </summary>
        private void AnimationFullLifeCycle()
        {
            m_animFullLifeCycleSequence = DOTween.Sequence();
            m_animFullLifeCycleSequence.SetAutoKill();
            m_animFullLifeCycleSequence.AppendCallback(TriggerFullFillAnimation);
            m_animFullLifeCycleSequence.AppendInterval(m_viewModel.DragonFullAnimation.Animation.Duration/2);
            m_animFullLifeCycleSequence.AppendCallback(AnimateSafePurchasePanel);
            m_animFullLifeCycleSequence.AppendInterval(m_viewModel.DragonFullAnimation.Animation.Duration/2);
            m_animFullLifeCycleSequence.AppendCallback(()=>
            {
                StartDragonLabelAnimation(0, false);
                TriggerFullIdleAnimation();
            });
            m_animFullLifeCycleSequence.Play();
        }

        private void TriggerFullIdleAnimation()
        {
            // Track 1 is used here and in TriggerFullFillAnimation, so the idle loop replaces the
            // finished fill animation on the same track.
            m_spineAnimationService.SetAnimation(1, m_viewModel.DragonFullIdleAnimation, true);
        }

        private void TriggerFullFillAnimation()
        {
            m_spineAnimationService.SetAnimation(1, m_viewModel.DragonFullAnimation, false);
        }

        /// <summary>
        /// A pending window covers the network check. Online and signed in, the purchase starts.
        /// Online but not signed in, a localized account dialog is shown. Offline, the
        /// no-connection window's retry calls this method again.
        /// </summary>
        private void OnBuyButtonClick()
        {
            m_eventHolder.ShowPendingWindow();
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                if (Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable())
                {
                    if (m_dataBaseHolder.SessionData.IsAutorisateInGoogle)
                    {
                        InvokeTransaction();
                        return;
                    }
                    // The pending window is closed on each path except the purchase path, where
                    // the purchase flow's callback closes this window instead.
                    m_eventHolder.ClosePendingWindow();
                    string caption = LocalizationManager.GetTranslation(
                        m_globalConst.COMMON_LOCALIZATION_PATH +
                        m_globalConst.DISCONECTED_ACCOUNT_HEADER_LOCALIZATION);
                    string message = LocalizationManager.GetTranslation(
                        m_globalConst.COMMON_LOCALIZATION_PATH +
                        m_globalConst.DISCONECTED_ACCOUNT_MESSAGE_LOCALIZATION);
                    string buttonText = LocalizationManager.GetTranslation(
                        m_globalConst.COMMON_LOCALIZATION_PATH +
                        m_globalConst.CONFIRM_BUTTON_TEXT_LOCALIZATION);
                    Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(message, caption, buttonText);
                    return;
                }
                m_eventHolder.ClosePendingWindow();
                m_eventHolder.ShowNoConnectionWindow(delegate { OnBuyButtonClick(); });
            });
        }

        private void InvokeTransaction()
        {
            // On a successful purchase this window closes and the safe-complete window opens with
            // the caller's close callback, so that callback runs from the new window rather than
            // here.
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_currentProductId, () =>
            {
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                m_eventHolder.OnShowSafeCompleteWindow(m_runtimeData.OnWindowCloseAction);
            },false);
        }

        /// <summary>
        /// The panel is reset to alpha 0 before the fade, so it fades in from invisible even though
        /// Initialize made its game object active.
        /// </summary>
        private void AnimateSafePurchasePanel()
        {
            m_viewModel.SafeFullCanvasGroup.alpha = 0;
            m_safeFullSequence = DOTween.Sequence();
            m_safeFullSequence.SetAutoKill();
            m_safeFullSequence.Append(m_viewModel.SafeFullCanvasGroup.DOFade(1.0f, m_viewModel.TextFadeDuration));
            m_safeFullSequence.Play();
        }

        private void FinishAllSequences()
        {
        }
        
        private void SetCurrentCrystalReward()
        {
            var currentAmount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount;
            m_viewModel.TotalCrystalCountText.text = $"{currentAmount}";
        }

        /// <summary>
        /// The bar starts at the fill fraction from before this level's win and then tweens to the
        /// current fraction. For example, with 60 crystals, 10 won and a maximum of 100, it starts
        /// at 0.5 (170 px) and grows to 0.6 (204 px).
        /// </summary>
        private void SetProgressBarValue()
        {
            var currentCrystalsCount =
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount;
            float currentPercentValue =
                (float) (currentCrystalsCount - m_viewModel.WinCrystalCount) / (float) Singleton<ApplicationContainer>.Instance.GlobalConst
                    .STRONGBOX_MAX_CRYSTALS;
            // A fraction of zero or less means the safe was empty before this level, so the bar
            // edges stay hidden until the tween starts.
            if (currentPercentValue <= ZERO_PERCENT_VALUE)
            {
                SetEmptySafeState(currentPercentValue);
            }
            else
            {
                SetSafeFillProgressState(currentPercentValue);
            }

            float resultPercentValue = (currentCrystalsCount / (float) Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS);
            
            var sliderTargetSize = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * resultPercentValue,
                m_viewModel.ProgressBarSliderRect.sizeDelta.y);
            // The tween waits FillProgressDelay, then on start it shows the bar and both edges
            // again, which undoes the hidden state set up for an empty safe.
            m_viewModel.ProgressBarSliderRect.DOSizeDelta(sliderTargetSize, m_viewModel.FillProgressDuration)
                .SetAutoKill().SetDelay(m_viewModel.FillProgressDelay).OnStart(() =>
                {
                    m_viewModel.ProgressBarSliderRect.gameObject.SetActive(true);
                    m_viewModel.LeftBarEdgeImage.SetActive(true);
                    m_viewModel.RightBarEdgeImage.SetActive(true);
                });
        }

        /// <summary>
        /// Sets the bar to its pre-win width at once, with the edges visible, so the tween grows it
        /// from there.
        /// </summary>
        private void SetSafeFillProgressState(float currentPercentValue)
        {
            m_viewModel.ProgressBarSliderRect.gameObject.SetActive(true);
            m_viewModel.LeftBarEdgeImage.SetActive(true);
            m_viewModel.RightBarEdgeImage.SetActive(true);
            m_viewModel.ProgressBarSliderRect.sizeDelta = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * currentPercentValue,
                m_viewModel.ProgressBarSliderRect.sizeDelta.y);
        }

        /// <summary>
        /// Hides the edge images so that a bar of zero or negative width shows nothing.
        /// </summary>
        private void SetEmptySafeState(float currentPercentValue)
        {
            m_viewModel.ProgressBarSliderRect.sizeDelta = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * currentPercentValue,
                m_viewModel.ProgressBarSliderRect.sizeDelta.y);
            m_viewModel.LeftBarEdgeImage.SetActive(false);
            m_viewModel.RightBarEdgeImage.SetActive(false);
        }

        private void SetProgressBarText()
        {
            m_viewModel.MaxCrystalProgressText.text = $"{Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_COUNT_IN_SAFE}";
            m_viewModel.NeededCrystalProgressText.text =
                $"{Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_FOR_SALE}";
            m_viewModel.MaxCrystalProgressText.text = $"{Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS}";
        }
    }
}
