/*
 * Controls the spin-button panel of the wheel-of-fortune window. It decides which of the free, ad
 * and crystal spin buttons are shown and clickable from the wheel controller's availability checks
 * and the tutorial state, and it handles their clicks by debiting a try or crystals and asking the
 * mediator to play the spin animation. Initialize must run before Show or UpdateButtonState,
 * because both read m_wofController, which only Initialize sets. While subscribed, the global
 * button-switch event calls UpdateButtonState, and the ad timer tick calls TimeTick, which updates
 * the cooldown label and refreshes the buttons when the cooldown runs out. Spin clicks lock every
 * button at once, and ADSWatchFinish unlocks them again unless an ad spin has started.
 */
using System;
using Assets.Scripts.Core.Level;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Elements;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.WheelOfFortune.Mediator;
using Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData;
using Assets.Scripts.UI.Window.WheelOfFortune.ViewModel;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.WheelOfFortune.Controllers
{
    public class WheelOfFortuneNoFreeSpinController : IWheelOfFortuneController
    {
        #region Constructors

        private readonly IWheelOfFortuneViewModel m_viewModel;
        private readonly IWheelOfFortuneMediator m_mediator;
        private readonly IWheelOfFortuneRuntimeData m_runtimeData;
        private readonly GlobalConst m_globalConst;
        /// <summary>
        /// Set by OnWOFGotReward and consumed by ADSWatchFinish, which clears it and runs a single
        /// ad spin.
        /// </summary>
        private bool m_needAdSpin;
        /// <summary>
        /// Null until Initialize runs; most methods below dereference it without a check.
        /// </summary>
        private Assets.Scripts.System.WheelOfFortune.WheelOfFortuneController m_wofController;
        
        public WheelOfFortuneNoFreeSpinController(
            IWheelOfFortuneViewModel viewModel,
            IWheelOfFortuneMediator mediator,
            IWheelOfFortuneRuntimeData runtimeData,
            GlobalConst globalConst)
        {
            m_viewModel = viewModel;
            m_mediator = mediator;
            m_runtimeData = runtimeData;
            m_globalConst = globalConst;
        }

        #endregion

        #region API

        /// <summary>
        /// Removing the handlers first keeps a repeated Initialize from adding each handler twice;
        /// removing a handler that was never added does nothing.
        /// </summary>
        public void Initialize(Assets.Scripts.System.WheelOfFortune.WheelOfFortuneController wheelOfFortuneController)
        {
            DisposeEvents();
            DisposeButtons();
            InitializeEvents();
            InitializeButtons();
            m_wofController = wheelOfFortuneController;
        }

        /// <summary>
        /// InitTimer both sets the initial state of the ad cooldown label and starts the global
        /// tick that later drives TimeTick.
        /// </summary>
        public void Show()
        {
            m_viewModel.WithoutFreeSpinButtonsPanel.SetActive(true);
            InitTimer();
            UpdateCrystalCounterText();
        }

        /// <summary>
        /// All three spin buttons are hidden first and then turned back on as needed, so a button
        /// stays hidden unless a check below shows it again.
        /// </summary>
        public void UpdateButtonState()
        {
            m_viewModel.FreeSpinButtonTwo.gameObject.SetActive(false);
            m_viewModel.ADSpinButtonTwo.gameObject.SetActive(false);
            m_viewModel.CoinSpinButtonTwo.gameObject.SetActive(false);
            
            m_viewModel.CloseButton.gameObject.SetActive(true);
            m_viewModel.CrystalButton.interactable = m_viewModel.IsWheelOfFortuneTutorFinished;
            m_viewModel.CloseButton.interactable = true;
            // If a free try or free spin exists while the tutorial is unfinished, only the free
            // button is left on, the close button is hidden, and the method returns before the ad
            // and crystal buttons or the crown are set up; once the tutorial is finished, it
            // carries on, and the panel-switch event is raised a second time at the end.
            if (m_wofController.FreeTryAvailable() || m_wofController.HasFreeSpinsAvailable())
            {
                m_viewModel.FreeSpinButtonTwo.gameObject.SetActive(true);
                m_viewModel.FreeSpinButtonTwo.interactable = true;
                ApplicationContainer.Instance.EventHolder.SwitchWOFButtonIngamePanel();
                if (!m_viewModel.IsWheelOfFortuneTutorFinished)
                {
                    m_viewModel.CloseButton.gameObject.SetActive(false);
                }

                UpdateFreeSpinCounterIfNeeded();
                if (!m_viewModel.IsWheelOfFortuneTutorFinished)
                {
                    return;
                }
            }

            if (m_wofController.ADTryAvailable())
            {
                m_viewModel.ADSpinButtonTwo.gameObject.SetActive(true);
                m_viewModel.ADSpinButtonTwo.interactable = true;
                m_viewModel.ADSpinButtonTwo.image.raycastTarget = true;
            }
            else
            {
                // With no ad try left, the button stays visible in grayscale with its cooldown
                // timer. It stays interactable, but its image no longer takes raycasts, so taps on
                // the image don't reach it.
                m_viewModel.ADSpinButtonTwo.gameObject.SetActive(true);
                m_viewModel.ADSpinButtonTwo.image.material = m_viewModel.BwShaderImageMaterialTwo;
                m_viewModel.AdsTimerLabelTwo.SetActive(true);
                m_viewModel.NextAdTimerTextTwo.gameObject.SetActive(true);
                m_viewModel.ADSpinButtonTwo.interactable = true;
                m_viewModel.ADSpinButtonTwo.image.raycastTarget = false;
            }

            // The crystal button is offered only when no free spins remain; a free try alone
            // doesn't hide it, and it stays unclickable until the tutorial is finished.
            if (m_wofController.CoinTryAvailable() && !m_wofController.HasFreeSpinsAvailable())
            {
                m_viewModel.SpinButtonTextTwo.text = ApplicationContainer.Instance.GlobalConst.WOF_SPIN_PRICE.ToString();
                m_viewModel.CoinSpinButtonTwo.gameObject.SetActive(true);
                m_viewModel.CoinSpinButtonTwo.interactable = m_viewModel.IsWheelOfFortuneTutorFinished;
            }
            
            ApplicationContainer.Instance.EventHolder.SwitchWOFButtonIngamePanel();
            SetUpRoyalCrown();
        }

        /// <summary>
        /// The counter badge is shown only while free spins remain, e.g. 3 spins show "3";
        /// otherwise it is hidden.
        /// </summary>
        private void UpdateFreeSpinCounterIfNeeded()
        {
            bool hasFreeSpins = m_wofController.HasFreeSpinsAvailable();
            if (hasFreeSpins)
            {
                int freeSpinsCount = m_wofController.GetCurrentFreeSpinCount();
                m_viewModel.FreeSpinTwoCounter.SetActive(true);
                m_viewModel.FreeSpinTwoCounterText.text = freeSpinsCount.ToString();
            }
            else
            {
                m_viewModel.FreeSpinTwoCounter.SetActive(false);
            }
        }

        /// <summary>
        /// Unlike OnSpinButtonClick, this leaves the close button visible.
        /// </summary>
        public void DisableButtonsClick()
        {
            m_viewModel.FreeSpinButtonTwo.interactable = false;
            m_viewModel.ADSpinButtonTwo.interactable = false;
            m_viewModel.CoinSpinButtonTwo.interactable = false;
            m_viewModel.CrystalButton.interactable = false;
        }

        public void Close()
        {
            DisposeEvents();
            DisposeButtons();
        }

        #endregion

        #region Events

        private void InitializeEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnSwitchWheelOfFortuneButtonsEvent +=
                UpdateButtonState;
            ApplicationContainer.Instance.EventHolder.OnWOFTimeTickEvent +=
                TimeTick;
        }

        private void InitializeButtons()
        {
            m_viewModel.FreeSpinButtonTwo.onClick.AddListener(OnFreeSpinButtonClick);
            m_viewModel.ADSpinButtonTwo.onClick.AddListener(OnAdsSpinButtonClick);
            m_viewModel.CoinSpinButtonTwo.onClick.AddListener(OnCrystalSpinButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(OnCloseButtonClick);
        }

        /// <summary>
        /// The container may already be gone during teardown, so unsubscribing is skipped then; the
        /// rest of the class uses Instance without this check.
        /// </summary>
        private void DisposeEvents()
        {
            if (ApplicationContainer.Instance == null)
            {
                return;
            }

            ApplicationContainer.Instance.EventHolder.OnSwitchWheelOfFortuneButtonsEvent -=
                UpdateButtonState;
            ApplicationContainer.Instance.EventHolder.OnWOFTimeTickEvent -=
                TimeTick;
        }


        /// <summary>
        /// UnityEvent removes a listener by matching its target and method, so these method groups
        /// remove the handlers that InitializeButtons added.
        /// </summary>
        private void DisposeButtons()
        {
            m_viewModel.FreeSpinButtonTwo.onClick.RemoveListener(OnFreeSpinButtonClick);
            m_viewModel.ADSpinButtonTwo.onClick.RemoveListener(OnAdsSpinButtonClick);
            m_viewModel.CoinSpinButtonTwo.onClick.RemoveListener(OnCrystalSpinButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(OnCloseButtonClick);
        }

        /// <summary>
        /// Once the tutorial is finished, this handler does nothing.
        /// </summary>
        private void OnCloseButtonClick()
        {
            if (!m_viewModel.IsWheelOfFortuneTutorFinished)
            {
                SkippedWOFTutorial();
            }
        }

        /// <summary>
        /// Buttons lock first, and availability is checked again, so a press with no free try or
        /// free spin left only locks the panel.
        /// </summary>
        private void OnFreeSpinButtonClick()
        {
            OnSpinButtonClick();
            if (m_wofController.FreeTryAvailable() || m_wofController.HasFreeSpinsAvailable())
            {
                FreeSpin();
                UpdateFreeSpinCounterIfNeeded();
            }
            m_viewModel.ThisWindow.StartCoroutine(
                ApplicationContainer.Instance.Utility.TransformAnimation.WaitFor(6,
                    null));
        }

        /// <summary>
        /// The tutorial-complete trigger fires on every press before the tutorial is finished,
        /// whether or not an ad try was available.
        /// </summary>
        private void OnAdsSpinButtonClick()
        {
            if (m_wofController.ADTryAvailable())
            {
                OnSpinButtonClick();
                TriggerAdAsync().Forget();
            }

            if (!m_viewModel.IsWheelOfFortuneTutorFinished)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete,
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF);
            }
        }

        /// <summary>
        /// No ad is shown after the crown element, so the flow goes on as an ad closed without a
        /// reward (ADSWatchFinish).
        /// </summary>
        private async UniTask TriggerAdAsync()
        {
            // ADSWatchFinish runs only after the crown element's click task completes.
            await m_viewModel.RoyalElementNotFree.OnButtonClicked();
            ADSWatchFinish();
        }

        private void OnCrystalSpinButtonClick()
        {
            OnSpinButtonClick();
            if (m_wofController.CoinTryAvailable())
            {
                // DebitCrystal reports whether the price could be taken; e.g. with a price of 10
                // and 7 crystals it fails, which leads to the shop branch.
                if (ApplicationContainer.Instance.DataBaseHolder.Profiles.DebitCrystal(
                        ApplicationContainer.Instance.GlobalConst.WOF_SPIN_PRICE))
                {
                    CoinSpin();
                }
                else
                {
                    // Opens the crystal tab of the shop with a callback that reopens this wheel
                    // window with the same close action, then closes this window; the early return
                    // skips the wait coroutine.
                    ApplicationContainer.Instance.EventHolder.ShowShopWindow(
                        ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false,
                        () =>
                        {
                            ApplicationContainer.Instance.EventHolder.ShowWheelOfFortuneWindow(false,
                                m_runtimeData.OnCloseAction);
                        }, true);
                    ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                    return;
                }
            }

            m_viewModel.ThisWindow.StartCoroutine(
                ApplicationContainer.Instance.Utility.TransformAnimation.WaitFor(6,
                    null));
        }

        /// <summary>
        /// Locks every spin path and hides the close button, so nothing else can start while a spin
        /// is being set up.
        /// </summary>
        private void OnSpinButtonClick()
        {
            m_viewModel.ADSpinButtonTwo.interactable = false;
            m_viewModel.CoinSpinButtonTwo.interactable = false;
            m_viewModel.FreeSpinButtonTwo.interactable = false;
            m_viewModel.CloseButton.gameObject.SetActive(false);
            m_viewModel.CrystalButton.interactable = false;
        }

        private void FreeSpin()
        {
            int chanceForReward = -1;
            // DebitFreeTry consumes the try and returns the value that is passed to the mediator
            // to pick the spin result, so the initial -1 is always overwritten.
            chanceForReward = m_wofController.DebitFreeTry();
            
            m_mediator.ShowSpinningAnimation(chanceForReward, "-");
            
            if (m_viewModel.IsWheelOfFortuneTutorFinished)
            {
                return;
            }
            // During the tutorial, a free spin advances it by one step.
            ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep,
                ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF);
        }

        private void ADSpin()
        {
            // The flag is set before the one-second WaitForRealtime delay, so ADSWatchFinish,
            // which calls this first, sees a spin in progress and keeps the buttons locked.
            m_viewModel.IsSpinAnimationInProgress = true;
            m_viewModel.ADSpinButtonTwo.image.material = m_viewModel.BwShaderImageMaterialTwo;
            m_viewModel.ThisWindow.StartCoroutine(
                ApplicationContainer.Instance.Utility.TransformAnimation.WaitForRealtime(1f, () =>
                    {
                        int chanceForReward = m_wofController.AdTrySpinWheel();
                        m_mediator.ShowSpinningAnimation(chanceForReward, "-");
                    }));
        }

        private void CoinSpin()
        {
            // Crystals were already debited by the caller; this consumes the coin try and then
            // refreshes the crystal label so it shows the new balance.
            int chanceForReward = m_wofController.DebitCoinTry();
            m_mediator.ShowSpinningAnimation(chanceForReward, "-");
            UpdateCrystalCounterText();
        }

        private void TimeTick(TimeSpan span)
        {
            // Above 0.1 seconds the label shows minutes and seconds, e.g. 125 seconds become
            // "2:05".
            if (span.TotalSeconds > 0.1)
            {
                m_viewModel.NextAdTimerTextTwo.text 
                    = span.ToString(@"m\:ss");
            }
            else
            {
                // When the cooldown ends, the buttons are refreshed and the grayscale material and
                // timer label are cleared afterwards, because the available branch of
                // UpdateButtonState doesn't reset them.
                UpdateButtonState();
                IsNextAdsSpinTextEnabled(false);
            }
        }
        
        /// <summary>
        /// Uses the same 0.1-second threshold as TimeTick, so the label state on Show matches what
        /// the ticks will show.
        /// </summary>
        private void ControllNextAdsSpinText(TimeSpan span)
        {
            if (span.TotalSeconds > 0.1f)
            {
                IsNextAdsSpinTextEnabled(true);
            }
            else
            {
                IsNextAdsSpinTextEnabled(false);
            }
        }
        
        private void IsNextAdsSpinTextEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                m_viewModel.ADSpinButtonTwo.image.material = m_viewModel.BwShaderImageMaterialTwo;
                m_viewModel.AdsTimerLabelTwo.SetActive(true);
                m_viewModel.NextAdTimerTextTwo.gameObject.SetActive(true);
            }
            else
            {
                m_viewModel.ADSpinButtonTwo.image.material = null;
                m_viewModel.AdsTimerLabelTwo.SetActive(false);
                m_viewModel.NextAdTimerTextTwo.gameObject.SetActive(false);
            }
        }

        private void InitTimer()
        {
            // Remaining cooldown is LastFreeTry plus the cooldown minus the current UTC time; e.g.
            // a last try 180 seconds ago with a 300-second cooldown leaves 120 seconds, so the
            // label is shown; once the cooldown has passed, the result is negative and the label
            // is hidden.
            ControllNextAdsSpinText(m_wofController.LastFreeTry + TimeSpan.FromSeconds(m_wofController.ABTestAdCooldownInSeconds) - DateTime.UtcNow);
            TimeSpan timerRest = m_wofController.LastFreeTry + TimeSpan.FromSeconds(m_wofController.ABTestAdCooldownInSeconds) - DateTime.UtcNow;
            // The span is computed again with a fresh UtcNow and passed to the global tick, which
            // then raises OnWOFTimeTickEvent back into TimeTick.
            ApplicationContainer.Instance.EventHolder.OnStartWOFTimeTick(timerRest);
        }

        private void UpdateCrystalCounterText()
        {
            // Reads the balance straight from the current profile, so it must be called again
            // after any debit.
            m_viewModel.CrystalCountText.text =
                ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
        }

        /// <summary>
        /// Records the ad analytics event and sets m_needAdSpin, so the next ADSWatchFinish runs an
        /// ad spin.
        /// </summary>
        private void OnWOFGotReward()
        {
            ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("offer map", "daily bonus spin", "finished");
            m_needAdSpin = true;
        }

        /// <summary>
        /// Marks the tutorial complete, saves its state key as 1, then raises the button-switch
        /// event, which reaches UpdateButtonState through the subscription made in
        /// InitializeEvents.
        /// </summary>
        private void SkippedWOFTutorial()
        {
            ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete,
                ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF);
            ApplicationContainer.Instance.DataBaseHolder.GameState
                .SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF, 1);
            ApplicationContainer.Instance.EventHolder.ShowPersonalOfferIfNeeded();
            ApplicationContainer.Instance.EventHolder.OnSwitchWheelOfFortuneButtons();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Passes 1 to the crown element when an ad try is available and 0 otherwise.
        /// </summary>
        private void SetUpRoyalCrown()
        {
            if (m_wofController.ADTryAvailable())
            {
                m_viewModel.RoyalElementNotFree.Initialize(1);
            }
            else
            {
                m_viewModel.RoyalElementNotFree.Initialize(0);
            }
        }

        private void ADSTryConsumed()
        {
            m_wofController.DebitADTry();
            // The timer is restarted after the debit, so the countdown starts from the new
            // LastFreeTry.
            InitTimer();
        }

        /// <summary>
        /// If a reward flagged an ad spin, ADSpin runs first and sets IsSpinAnimationInProgress, so
        /// the second branch keeps the ad button locked and the close button hidden; without the
        /// flag, and with no spin in progress, the crystal and ad buttons and the close button come
        /// back.
        /// </summary>
        private void ADSWatchFinish()
        {
            if (m_needAdSpin)
            {
                m_needAdSpin = false;
                ADSpin();
            }
            
            if (!m_viewModel.IsSpinAnimationInProgress)
            {
                m_viewModel.CoinSpinButtonTwo.interactable = true;
                m_viewModel.ADSpinButtonTwo.interactable = true;
                m_viewModel.CloseButton.gameObject.SetActive(true);
            }
            else
            {
                m_viewModel.ADSpinButtonTwo.interactable = false;
                m_viewModel.CloseButton.gameObject.SetActive(false);
            }
        }
        
        #endregion
    }
}
