/*
 * Drives the wheel-of-fortune window variant that offers free spins, plus ad and crystal-paid
 * spins, through one set of "One" buttons. Initialize subscribes to the wheel timer tick and wires
 * the three spin buttons to a single click handler, and it must run before Show or
 * UpdateButtonState because both read the wheel controller it stores. UpdateButtonState and
 * OnSpinButtonClick apply the same priority: a free try or granted free spin first, then an ad
 * try, then a crystal try. Each spin hands the winning sector to the mediator, which plays the
 * animation. Close removes the subscriptions, so each Initialize should be paired with one Close
 * to avoid handlers firing twice.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.WheelOfFortune.Mediator;
using Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData;
using Assets.Scripts.UI.Window.WheelOfFortune.ViewModel;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.UI.Window.WheelOfFortune.Controllers
{
    public class WheelOfFortuneFreeSpinController : IWheelOfFortuneController
    {
        private readonly IWheelOfFortuneViewModel m_viewModel;
        private readonly IWheelOfFortuneMediator m_mediator;
        private readonly IWheelOfFortuneRuntimeData m_runtimeData;
        /// <summary>
        /// Only set by OnWOFAdComplete; OnWOFAdClosed uses it to decide whether the closed ad earns
        /// a spin, and resets it so one completed ad gives one spin.
        /// </summary>
        private bool m_needAdSpin = false;
        private System.WheelOfFortune.WheelOfFortuneController m_wofController;

        public WheelOfFortuneFreeSpinController(IWheelOfFortuneViewModel viewModel,
            IWheelOfFortuneMediator mediator,
            IWheelOfFortuneRuntimeData runtimeData)
        {
            m_viewModel = viewModel;
            m_mediator = mediator;
            m_runtimeData = runtimeData;
        }

        #region Life Circle

        public void Initialize(System.WheelOfFortune.WheelOfFortuneController wheelOfFortuneController)
        {
            InitializeEvents();
            InitializeButtons();

            m_wofController = wheelOfFortuneController;
        }

        public void Show()
        {
            m_viewModel.WithFreeSpinButtonsPanel.SetActive(true);

            InitTimer();

            UpdateCrystalCounterText();
        }

        /// <summary>
        /// Rebuilds the button panel from scratch: all three spin buttons are hidden, then at most
        /// one is shown, chosen in priority order free, ad, coin. If none is available, only the
        /// close button remains.
        /// </summary>
        public void UpdateButtonState()
        {
            m_viewModel.FreeSpinButtonOne.gameObject.SetActive(false);
            m_viewModel.ADSpinButtonOne.gameObject.SetActive(false);
            m_viewModel.CoinSpinButtonOne.gameObject.SetActive(false);
            m_viewModel.CloseButton.gameObject.SetActive(true);

            // The crystal and close buttons stay visible but cannot be clicked until the wheel
            // tutorial is finished.
            m_viewModel.CrystalButton.interactable = m_viewModel.IsWheelOfFortuneTutorFinished;
            m_viewModel.CloseButton.interactable = m_viewModel.IsWheelOfFortuneTutorFinished;

            UnityEngine.Debug.Log($"!!! update btn state: free: {m_wofController.FreeTryAvailable()}, freeSpin: {m_wofController.HasFreeSpinsAvailable()}, ad: {m_wofController.ADTryAvailable()}, coin: {m_wofController.CoinTryAvailable()}");

            if (m_wofController.FreeTryAvailable() || m_wofController.HasFreeSpinsAvailable())
            {
                m_viewModel.FreeSpinButtonOne.gameObject.SetActive(true);
                m_viewModel.FreeSpinButtonOne.interactable = true;
                UpdateFreeSpinCounterIfNeeded();
            }
            else if (m_wofController.ADTryAvailable())
            {
                m_viewModel.ADSpinButtonOne.gameObject.SetActive(true);
                m_viewModel.ADSpinButtonOne.interactable = true;
            }
            else if (m_wofController.CoinTryAvailable())
            {
                // The coin button shows the spin price in crystals, the same constant that
                // OnSpinButtonClick debits.
                m_viewModel.SpinButtonTextOne.text = ApplicationContainer.Instance.GlobalConst.WOF_SPIN_PRICE.ToString();
                m_viewModel.CoinSpinButtonOne.gameObject.SetActive(true);
                m_viewModel.CoinSpinButtonOne.interactable = true;
            }
            
            // Lets the in-game panel refresh its wheel button after availability may have changed.
            ApplicationContainer.Instance.EventHolder.SwitchWOFButtonIngamePanel();

            SetUpRoyalCrown();
        }

        /// <summary>
        /// Shows the counter badge only for granted free spins; when the free button is shown
        /// because the free-try cooldown has run out, the badge is hidden.
        /// </summary>
        private void UpdateFreeSpinCounterIfNeeded()
        {
            if (m_wofController.HasFreeSpinsAvailable())
            {
                var freeSpinCount = m_wofController.GetCurrentFreeSpinCount();

                m_viewModel.FreeSpinOneCounter.SetActive(true);
                m_viewModel.FreeSpinOneCounterText.text = freeSpinCount.ToString();
            }
            else
                m_viewModel.FreeSpinOneCounter.SetActive(false);
        }

        /// <summary>
        /// Blocks the spin and crystal buttons but leaves the close button alone.
        /// </summary>
        public void DisableButtonsClick()
        {
            m_viewModel.FreeSpinButtonOne.interactable = false;
            m_viewModel.ADSpinButtonOne.interactable = false;
            m_viewModel.CoinSpinButtonOne.interactable = false;
            m_viewModel.CrystalButton.interactable = false;
        }

        public void Close()
        {
            DisposeEvents();
            DisposeButtons();
        }

        #endregion

        #region Initializators

        private void InitializeEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnWOFTimeTickEvent += TimeTick;
        }

        /// <summary>
        /// Returns early when the container instance is null, so Close does not throw in that case.
        /// </summary>
        private void DisposeEvents()
        {
            if (ApplicationContainer.Instance == null)
                return;
            ApplicationContainer.Instance.EventHolder.OnWOFTimeTickEvent -= TimeTick;
        }

        private void InitializeButtons()
        {
            m_viewModel.FreeSpinButtonOne.onClick.AddListener(OnSpinButtonClick);

            m_viewModel.ADSpinButtonOne.onClick.AddListener(OnSpinButtonClick);

            m_viewModel.CoinSpinButtonOne.onClick.AddListener(OnSpinButtonClick);
        }

        private void DisposeButtons()
        {

            m_viewModel.FreeSpinButtonOne.onClick.RemoveListener(OnSpinButtonClick);

            m_viewModel.ADSpinButtonOne.onClick.RemoveListener(OnSpinButtonClick);

            m_viewModel.CoinSpinButtonOne.onClick.RemoveListener(OnSpinButtonClick);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Locks every button and hides close before choosing the spin type, so the player cannot
        /// click twice while a spin or ad is being set up.
        /// </summary>
        private void OnSpinButtonClick()
        {
            m_viewModel.ADSpinButtonOne.interactable = false;
            m_viewModel.CoinSpinButtonOne.interactable = false;
            m_viewModel.FreeSpinButtonOne.interactable = false;
            m_viewModel.CrystalButton.interactable = false;

            m_viewModel.CloseButton.gameObject.SetActive(false);

            if (m_wofController.FreeTryAvailable() || m_wofController.HasFreeSpinsAvailable())
            {
                FreeSpin();
                UpdateFreeSpinCounterIfNeeded();
            }
            else if (m_wofController.ADTryAvailable())
            {
                // The ad branch only starts the ad flow here. No ad is shown after the crown
                // element, so the flow goes on as an ad closed without a reward (OnWOFAdClosed).
                TriggerAdAsync().Forget();
            }
            else if (m_wofController.CoinTryAvailable())
            {
                // DebitCrystal reports whether the price could be paid; a spin runs only when it
                // returns true.
                bool hasCrystals = ApplicationContainer.Instance.DataBaseHolder.Profiles.DebitCrystal(ApplicationContainer.Instance.GlobalConst.WOF_SPIN_PRICE);

                if (hasCrystals)
                    CoinSpin();
                else
                {
                    // With too few crystals, the crystal shop opens with a callback that reopens
                    // this wheel window with the same close action, this window closes, and the
                    // early return skips the close-button and timer steps below.
                    ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false, () =>
                    {
                        ApplicationContainer.Instance.EventHolder.ShowWheelOfFortuneWindow(false, m_runtimeData.OnCloseAction);
                    });

                    ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                    return;
                }
            }
            
            // The close button comes back here only when the network test finds no internet;
            // otherwise it stays hidden until the spin or ad flow restores it.
            SetCloseButtonStatus();

            // InitTimer runs again after a wait of 6, the same figure the mediator uses for the
            // wheel tween duration.
            m_viewModel.ThisWindow.StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.WaitFor(6, InitTimer));
        }

        private async UniTask TriggerAdAsync()
        {
            await m_viewModel.RoyalElementFree.OnButtonClicked();
            OnWOFAdClosed();
        }

        /// <summary>
        /// DebitFreeTry both uses up the free try and returns the winning sector index passed to
        /// the animation.
        /// </summary>
        private void FreeSpin()
        {
            int winSectorIndex = -1;

            winSectorIndex = m_wofController.DebitFreeTry();

            // Runs after the debit so the countdown is recomputed from LastFreeTry as it now
            // stands.
            InitTimer();

            m_mediator.ShowSpinningAnimation(winSectorIndex, "-");

            // During the wheel tutorial the free spin also advances the tutorial to its next step.
            if (m_viewModel.IsWheelOfFortuneTutorFinished)
                return;

            ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF);
        }

        /// <summary>
        /// The flag is set before the realtime wait so that OnWOFAdClosed, which checks it right
        /// after this call, does not re-enable the buttons during the one-unit delay before the
        /// spin starts.
        /// </summary>
        private void ADSpin()
        {
            ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("daily bonus", "add spin", "finished");

            m_viewModel.IsSpinAnimationInProgress = true;
            m_viewModel.ThisWindow.StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.WaitForRealtime(1, delegate
            {
                int winSectorIndex = m_wofController.AdTrySpinWheel();
                m_mediator.ShowSpinningAnimation(winSectorIndex, "-");
            }));
        }

        private void CoinSpin()
        {
            int winSectorIndex = m_wofController.DebitCoinTry();
            m_mediator.ShowSpinningAnimation(winSectorIndex, "-");
            // Refreshes the shown crystal total after the debit made in OnSpinButtonClick.
            UpdateCrystalCounterText();
        }

        /// <summary>
        /// Above 0.1 seconds the remaining time is shown as hours, minutes and seconds, for example
        /// 1 h 5 min 3 s becomes 1:05:03. At or below that the cooldown is over, so the buttons are
        /// rebuilt and the countdown text hidden.
        /// </summary>
        private void TimeTick(TimeSpan span)
        {
            UnityEngine.Debug.Log($"!!! tickWof span: {span.TotalSeconds}");
            if (span.TotalSeconds > 0.1)
                m_viewModel.NextSpinCounterOne.text = span.ToString(@"h\:mm\:ss");
            else
            {
                UpdateButtonState();
                IsNextSpinTextEnabled(false);
            }
        }

        /// <summary>
        /// Uses the same 0.1-second threshold as TimeTick to decide whether the countdown text is
        /// shown.
        /// </summary>
        private void ControllNextSpinText(TimeSpan span)
        {
            if (span.TotalSeconds > 0.1f)
                IsNextSpinTextEnabled(true);
            else
                IsNextSpinTextEnabled(false);
        }

        private void IsNextSpinTextEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                m_viewModel.NextSpinCounterOne.enabled = true;
                m_viewModel.FreeSpinTextOne.enabled = true;
            }
            else
            {
                m_viewModel.NextSpinCounterOne.enabled = false;
                m_viewModel.FreeSpinTextOne.enabled = false;
            }
        }

        /// <summary>
        /// Remaining cooldown is LastFreeTry plus the cooldown minutes minus the current UTC time;
        /// a subscribed offer selects a separate cooldown constant. For example, a last free try 20
        /// minutes ago with a 30-minute cooldown gives 10 minutes, so the text is shown and the
        /// tick event starts from that span. A negative span hides the text.
        /// </summary>
        private void InitTimer()
        {
            float cooldown = ApplicationContainer.Instance.SubscriptionOfferController.IsOfferSubscribed() ? 
                ApplicationContainer.Instance.GlobalConst.WOF_FREE_SPIN_COOLDOWN_MINUTES_SUBSCRIPTION :
                ApplicationContainer.Instance.GlobalConst.WOF_FREE_SPIN_COOLDOWN_MINUTES;

            ControllNextSpinText((m_wofController.LastFreeTry + TimeSpan.FromMinutes(cooldown)) - DateTime.UtcNow);

            TimeSpan span = (m_wofController.LastFreeTry + TimeSpan.FromMinutes(cooldown)) - DateTime.UtcNow;
            ApplicationContainer.Instance.EventHolder.OnStartWOFTimeTick(span);
        }

        private void SetCloseButtonStatus()
        {
            ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
            {
                if (!ApplicationContainer.Instance.ApplicationController.IsInternetAvailable())
                {
                    m_viewModel.CloseButton.gameObject.SetActive(true);
                }
            });

        }

        private void UpdateCrystalCounterText()
        {
            m_viewModel.CrystalCountText.text = ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
        }

        /// <summary>
        /// Marks that the ad was watched to the end, which OnWOFAdClosed turns into a spin.
        /// </summary>
        private void OnWOFAdComplete()
        {
            m_needAdSpin = true;
        }

        private void SetUpRoyalCrown()
        {
            // The royal element is set up with the number of motivation charges left for the
            // wheel-spin trigger.
            var charges = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerCharges(MotivationTriggerType.WOFSpin);

            m_viewModel.RoyalElementFree.Initialize(charges);
        }

        private void OnWOFAdShown()
        {
            m_wofController.DebitADTry();
        }

        /// <summary>
        /// The free spin button is not re-enabled here, only the ad and coin buttons and the close
        /// button, and only when no spin animation is running.
        /// </summary>
        private void OnWOFAdClosed()
        {
            if (m_needAdSpin)
            {
                m_needAdSpin = false;
                ADSpin();
            }

            if (!m_viewModel.IsSpinAnimationInProgress)
            {
                m_viewModel.ADSpinButtonOne.interactable = true;
                m_viewModel.CoinSpinButtonOne.interactable = true;
                m_viewModel.CloseButton.gameObject.SetActive(true);
            }
        }


        #endregion
    }
}
