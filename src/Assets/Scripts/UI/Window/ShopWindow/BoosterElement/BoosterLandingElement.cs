/*
 * Shows one shop booster offer that can be bought for its price or unlocked by watching an ad,
 * with a charge counter and a cooldown countdown. Either Construct overload of the MonoBehaviour
 * fills the serialized view model with runtime data and then creates and initializes a controller.
 * Show makes the controller rebuild the ad state, and Close removes the button listeners. The
 * controller reads charges and cooldowns from ApplicationContainer singletons and picks one of
 * three layouts from the motivation trigger type and a feature flag. A RealtimeTimer, created
 * lazily, feeds the countdown text and hides the ad label when it finishes. Show and Close need a
 * prior Construct, because before that m_controller is null.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Model;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UI.Tools.SpecialEventDecorator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow.BoosterElement
{
    public class BoosterLandingElement : MonoBehaviour
    {
        [SerializeField]
        private BoosterLandingElementViewModel m_viewModel;

        private BoosterLandingElementController m_controller;

        /// <summary>
        /// Only ConsumableLevelBoostType is set here, and NonConsumableLevelBoostType keeps
        /// whatever it held before. The later layout choice depends on MotivationTriggerType, and
        /// the regular consumable path also checks for Hint.
        /// </summary>
        public void Construct(ConsumableLevelBoostType boostType, MotivationTriggerType motivationTriggerType, BoosterLandingModel currentModel, int elementIndex)
        {
            m_viewModel.CurrentModel = currentModel;
            m_viewModel.LandingElement = this;
            m_viewModel.ConsumableLevelBoostType = boostType;
            m_viewModel.MotivationTriggerType = motivationTriggerType;
            m_viewModel.ElementIndex = elementIndex;

            // Each call builds a fresh controller that adds its own listeners. Calling Construct
            // again without Close therefore leaves the earlier controller's handlers attached to
            // the same buttons.
            m_controller = new BoosterLandingElementController(m_viewModel);
            m_controller.Initialize();
        }

        public void Construct(NonConsumableLevelBoostType boostType, MotivationTriggerType motivationTriggerType, BoosterLandingModel currentModel, int elementIndex)
        {
            m_viewModel.CurrentModel = currentModel;
            m_viewModel.LandingElement = this;
            m_viewModel.NonConsumableLevelBoostType = boostType;
            m_viewModel.MotivationTriggerType = motivationTriggerType;
            m_viewModel.ElementIndex = elementIndex;

            m_controller = new BoosterLandingElementController(m_viewModel);
            m_controller.Initialize();
        }

        public void Show()
        {
            m_controller.Show();
        }

        public void Close()
        {
            // Removing the listeners first means clicks after closing no longer reach the model's
            // purchase or ad actions.
            m_controller.Dispose();
            m_controller.Close();
        }
    }

    public class BoosterLandingElementController
    {
        /// <summary>
        /// Alpha target used for the fade-out tweens of the ad label image and the timer text.
        /// </summary>
        private const float TRANSPARENT_IMAGE_VALUE = 0f;
        /// <summary>
        /// Duration of the label fade-and-shrink, in seconds.
        /// </summary>
        private const float ADS_LABEL_ANIMATION_DURATION = 1.1f;
        /// <summary>
        /// With a value of 1, the ad label is forced on only when the charge count is 0.
        /// </summary>
        private const int HINT_ADS_MAX_CHARGES = 1;
        private const int PRE_LEVEL_BOOSTER_ADS_MAX_CHARGES = 1;

        private readonly BoosterLandingElementViewModel m_viewModel;

        /// <summary>
        /// Created on the first InitTimer call with a positive span and registered once with
        /// TimersHolder. Later Show calls reuse it.
        /// </summary>
        private RealtimeTimer m_timer;

        public BoosterLandingElementController(BoosterLandingElementViewModel viewModel)
        {
            m_viewModel = viewModel;
        }

        /// <summary>
        /// The order matters. SetUpElementView calls AnimatedRoyalElement.Construct before
        /// SetAdIcon calls its Initialize. The ad-view visibility set here can later be flipped by
        /// the monetization path.
        /// </summary>
        public void Initialize()
        {
            InitializeButtons();
            InitializeAdsView();
            SetUpElementView();
            SetUpDecorationIfNeeded();
            SetAdIcon();
        }

        public void Show()
        {
            UpdateTimer();
        }

        public void Close()
        {
        }

        public void Dispose()
        {
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.PurchaseButton.onClick.AddListener(OnPurchaseButtonClick);
            // Both purchase buttons run the same handler. Which one is visible depends on
            // AvailableWithAds.
            m_viewModel.AdPurchaseButton.onClick.AddListener(OnPurchaseButtonClick);
            m_viewModel.WatchAdButton.onClick.AddListener(OnAdButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.PurchaseButton.onClick.RemoveListener(OnPurchaseButtonClick);
            m_viewModel.AdPurchaseButton.onClick.RemoveListener(OnPurchaseButtonClick);
            m_viewModel.WatchAdButton.onClick.RemoveListener(OnAdButtonClick);
        }

        private void InitializeAdsView()
        {
            // When ads are available, the ad container is shown and the standalone purchase button
            // hidden; otherwise the reverse.
            m_viewModel.AdViewContainer.SetActive(m_viewModel.CurrentModel.AvailableWithAds);
            m_viewModel.PurchaseButton.gameObject.SetActive(!m_viewModel.CurrentModel.AvailableWithAds);
        }

        private void SetUpElementView()
        {
            m_viewModel.AnimatedRoyalElement.Construct();
            m_viewModel.BoosterHeaderText.text = m_viewModel.CurrentModel.BoosterName;
            m_viewModel.BoosterImage.sprite = m_viewModel.CurrentModel.BoosterImage;
            // For example, a BoosterCount of 3 shows "x3".
            m_viewModel.BoosterCountText.text = string.Format("x{0}", m_viewModel.CurrentModel.BoosterCount);
            m_viewModel.PurchaseButtonText.text = string.Format("{0}",
                m_viewModel.CurrentModel.BoosterPrice);
            m_viewModel.AdPurchaseButtonText.text = string.Format("{0}",
                m_viewModel.CurrentModel.BoosterPrice);
        }

        private void SetUpDecorationIfNeeded()
        {
            m_viewModel.SpecialEventDecorHandler.CheckForEventActiveByIndex(m_viewModel.ElementIndex);
        }

        private void OnPurchaseButtonClick()
        {
            // If the model has no purchase action, the click does nothing.
            m_viewModel.CurrentModel.OnPurchaseAction?.Invoke();
        }

        private void OnAdButtonClick()
        {
            // Forget starts the async flow without awaiting it, so the click handler returns at
            // once.
            TriggerAdAsync().Forget();
        }

        private async UniTask TriggerAdAsync()
        {
            // While the royal element animation runs, the landing close button is made
            // non-interactable and the ad button stops receiving raycasts, so the user cannot
            // close the screen or click again. Both are restored before OnWatchAdAction runs, then
            // UpdateTimer rebuilds the view with the new charges.
            ApplicationContainer.Instance.EventHolder.OnChangeBoosterLandingCloseButtonIntractableStatus(false);
            m_viewModel.WatchAdButton.image.raycastTarget = false;
            await m_viewModel.AnimatedRoyalElement.OnButtonClicked();
            m_viewModel.WatchAdButton.image.raycastTarget = true;
            ApplicationContainer.Instance.EventHolder.OnChangeBoosterLandingCloseButtonIntractableStatus(true);
            m_viewModel.CurrentModel.OnWatchAdAction?.Invoke();
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            BuildTimerView();
        }

        /// <summary>
        /// The two checks cover disjoint sets of trigger types. A trigger in neither set leaves the
        /// ad view exactly as Initialize left it.
        /// </summary>
        private void BuildTimerView()
        {
            if (IsConsumableBooster())
            {
                BuildConsumableBoosterView();
            }

            if (IsNonConsumableBooster())
            {
                BuildNonConsumableBoosterView();
            }
        }

        private void BuildConsumableBoosterView()
        {

            // The feature flag picks the placement-cooldown layout; otherwise the recharge-based
            // regular layout is used.
            if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsLevelBoosterAdsMonetizationActive)
            {
                BuildConsumableLevelBoosterMonetization();
                return;
            }

            BuildConsumableLevelRegular();
        }

        private void BuildConsumableLevelRegular()
        {
            TimeSpan adsTimeSpan;
            int chargesCount = 0;

            // Only Hint is handled on this path, and it always queries the RewardHint trigger
            // rather than the view model's trigger. Any other consumable type returns before
            // touching the view.
            if (m_viewModel.ConsumableLevelBoostType == ConsumableLevelBoostType.Hint)
            {
                adsTimeSpan = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerTimeToRecharge(MotivationTriggerType.RewardHint);
                chargesCount = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerCharges(MotivationTriggerType.RewardHint);

                if (chargesCount < HINT_ADS_MAX_CHARGES)
                {
                    m_viewModel.AdLabelObject.SetActive(true);
                    EnableAdsLabel();
                }
            }
            else
            {
                return;
            }

            // With zero charges the ad button gets BwMaterial.
            SetAdsButtonColor(chargesCount);

            m_viewModel.AdCountText.text = string.Format("{0}", chargesCount);

            // The timer only starts while a recharge is still pending.
            if (adsTimeSpan.TotalSeconds > 0)
            {
                InitTimer(adsTimeSpan);
            }
        }

        private void BuildConsumableLevelBoosterMonetization()
        {
            // The cooldown arrives in seconds; for example, 90 gives a 00:01:30 span.
            var adsTimeSpan = TimeSpan.FromSeconds(ApplicationContainer
                .Instance.EventHolder.OnGetPlacementCoolDownDurationInSeconds(m_viewModel.MotivationTriggerType));
            var chargesCount = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerCharges(m_viewModel.MotivationTriggerType);

            // During a cooldown the charges are forced to 0, so the button gets BwMaterial and the
            // counter reads 0 whatever the real count is.
            if (adsTimeSpan.TotalSeconds > 0)
            {
                m_viewModel.AdLabelObject.SetActive(true);
                chargesCount = 0;
                EnableAdsLabel();
            }

            SetAdsButtonColor(chargesCount);

            // For Freeze and Hint, the counter and label are hidden. With zero charges the ad
            // container is replaced by the standalone purchase button, reversing
            // InitializeAdsView.
            if (m_viewModel.MotivationTriggerType == MotivationTriggerType.RewardFreeze || m_viewModel.MotivationTriggerType == MotivationTriggerType.RewardHint)
            {
                m_viewModel.AdCounterObject.SetActive(false);
                m_viewModel.AdLabelObject.SetActive(false);

                if (chargesCount == 0)
                {
                    m_viewModel.AdViewContainer.SetActive(false);
                    m_viewModel.PurchaseButton.gameObject.SetActive(true);
                }
            }

            // The counter stays visible only above one charge: 2 shows "2", while 1 or 0 hides it.
            if (chargesCount <= PRE_LEVEL_BOOSTER_ADS_MAX_CHARGES)
            {
                m_viewModel.AdCounterObject.SetActive(false);
            }

            m_viewModel.AdCountText.text = string.Format("{0}", chargesCount);

            if (adsTimeSpan.TotalSeconds > 0)
            {
                // This path draws the countdown once, without starting a timer, so the text stays
                // fixed until the next Show or ad watch.
                TimeTick(adsTimeSpan);
            }
        }

        private void BuildNonConsumableBoosterView()
        {
            TimeSpan adsTimeSpan;
            int chargesCount = 0;

            // Unlike the regular consumable path, this uses the view model's own trigger type for
            // both the recharge time and the charges.
            adsTimeSpan = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerTimeToRecharge(m_viewModel.MotivationTriggerType);
            chargesCount = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerCharges(m_viewModel.MotivationTriggerType);

            if (chargesCount < HINT_ADS_MAX_CHARGES)
            {
                m_viewModel.AdLabelObject.SetActive(true);
                EnableAdsLabel();
            }

            SetAdsButtonColor(chargesCount);

            if (chargesCount <= PRE_LEVEL_BOOSTER_ADS_MAX_CHARGES)
            {
                m_viewModel.AdCounterObject.SetActive(false);
            }

            m_viewModel.AdCountText.text = string.Format("{0}", chargesCount);

            if (adsTimeSpan.TotalSeconds > 0)
            {
                InitTimer(adsTimeSpan);
            }
        }

        private bool IsConsumableBooster()
        {
            // Trigger names are matched as they stand. These three count as consumable.
            return
                m_viewModel.MotivationTriggerType == MotivationTriggerType.RevardLinehint
                || m_viewModel.MotivationTriggerType == MotivationTriggerType.RewardFreeze
                || m_viewModel.MotivationTriggerType == MotivationTriggerType.RewardHint;
        }

        private bool IsNonConsumableBooster()
        {
            return
                m_viewModel.MotivationTriggerType == MotivationTriggerType.LevelStartMagnete
                || m_viewModel.MotivationTriggerType == MotivationTriggerType.LevelStartAddTime
                || m_viewModel.MotivationTriggerType == MotivationTriggerType.LevelStartWildcart
                || m_viewModel.MotivationTriggerType == MotivationTriggerType.LevelStartDoubleScore;
        }

        /// <summary>
        /// Zero or negative charges switch the button to BwMaterial. Setting the material to null
        /// returns the image to Unity UI's default material.
        /// </summary>
        private void SetAdsButtonColor(int chargesCount)
        {
            if (chargesCount <= 0)
            {
                m_viewModel.WatchAdButton.image.material = m_viewModel.BwMaterial;
                return;
            }

            m_viewModel.WatchAdButton.image.material = null;
        }

        private void EnableAdsLabel()
        {
            // Scale is reset because StartAdsLabelAnimationOff shrinks the label to zero. Without
            // this, a label hidden by an earlier timer run would stay invisible.
            m_viewModel.AdLabelObject.transform.localScale = Vector3.one;
            m_viewModel.AdLabelObject.SetActive(true);
        }

        private void StartAdsLabelAnimationOff()
        {
            // SetUpdate(true) runs the tweens on unscaled time, so they still play while
            // Time.timeScale is 0. SetRecyclable lets DOTween reuse the tween instances.
            var imageTween = m_viewModel.AdLabelImage.DOFade(TRANSPARENT_IMAGE_VALUE, ADS_LABEL_ANIMATION_DURATION).SetUpdate(true).SetRecyclable(true);
            var labelTween = m_viewModel.AdLabelObject.transform.DOScale(Vector3.zero, ADS_LABEL_ANIMATION_DURATION).SetUpdate(true).SetRecyclable(true);
            var textTween = m_viewModel.AdTimerText.DOFade(TRANSPARENT_IMAGE_VALUE, ADS_LABEL_ANIMATION_DURATION).SetUpdate(true).SetRecyclable(true);

            imageTween.Play();
            labelTween.Play();
            textTween.Play();
        }

        /// <summary>
        /// Passed as the timer's completion callback. It restores the default button material and
        /// animates the label out.
        /// </summary>
        private void DeactivateAdsLabel()
        {
            m_viewModel.WatchAdButton.image.material = null;
            StartAdsLabelAnimationOff();
        }

        private void InitTimer(TimeSpan time)
        {
            if (time.TotalSeconds > 0)
            {
                if (m_timer == null)
                {
                    // The timer is registered with TimersHolder only when it is first created, so
                    // reuse does not register it twice.
                    m_timer = new RealtimeTimer();
                    ApplicationContainer.Instance.TimersHolder.AddOtherTimer(m_timer);
                }

                m_timer.OnTimeTick += TimeTick;
                // Each tick calls TimeTick with the remaining span. When the timer completes,
                // DeactivateAdsLabel runs.
                m_timer.Run(time, 2, DeactivateAdsLabel);
            }
            else
            {
                TimeTick(time);
            }
        }

        /// <summary>
        /// TotalHours is fractional, so any positive span takes the first branch. For example, 90
        /// seconds gives TotalHours 0.025 and shows "00:01:30". A zero or negative span fails both
        /// checks and shows "00:00:00". The "hh" format shows only the hours component, so 25 hours
        /// displays as "01:00:00".
        /// </summary>
        private void TimeTick(TimeSpan span)
        {
            if (span.TotalHours > 0)
            {
                m_viewModel.AdTimerText.text = span.ToString("hh\\:mm\\:ss");
            }
            else
            {
                if (span.TotalSeconds > 0.1f)
                {
                    m_viewModel.AdTimerText.text = span.ToString("mm\\:ss");
                }
                else
                {
                    m_viewModel.AdTimerText.text = "00:00:00";
                }
            }
        }

        private void SetAdIcon()
        {
            // The ad icon is hidden when RoyalClubController reports a purchased offer, a
            // subscription or crowns.
            var isOfferPurchasedOrSubscribedOrHasCrowns = ApplicationContainer.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            m_viewModel.AdIcon.SetActive(!isOfferPurchasedOrSubscribedOrHasCrowns);
            // The royal element is set up with the global infinite-count constant, after
            // SetUpElementView has already called its Construct.
            m_viewModel.AnimatedRoyalElement.Initialize(ApplicationContainer.Instance.GlobalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }
    }

    /// <summary>
    /// Holds the inspector-assigned references plus runtime properties that Construct fills. Unity
    /// does not serialize those auto-properties, so they are empty until Construct runs.
    /// </summary>
    [Serializable]
    public class BoosterLandingElementViewModel
    {
        // Common Content
        [Header("Common Content")]
        [SerializeField] private TextMeshProUGUI m_boosterHeaderText;
        [SerializeField] private Image m_boosterImage;
        [SerializeField] private TextMeshProUGUI m_boosterCountText;
        [SerializeField] private Button m_puchaseButton;
        [SerializeField] private TextMeshProUGUI m_puchaseButtonText;
        [SerializeField] private Material m_bwMaterial;

        public BoosterLandingModel CurrentModel { get; set; }
        public BoosterLandingElement LandingElement { get; set; }
        public ConsumableLevelBoostType ConsumableLevelBoostType { get; set; }
        public NonConsumableLevelBoostType NonConsumableLevelBoostType { get; set; }
        public MotivationTriggerType MotivationTriggerType { get; set; }
        public int ElementIndex { get; set; }
        public TextMeshProUGUI BoosterHeaderText { get { return m_boosterHeaderText; } }
        public Image BoosterImage { get { return m_boosterImage; } }
        public TextMeshProUGUI BoosterCountText { get { return m_boosterCountText; } }
        public Button PurchaseButton { get { return m_puchaseButton; } }
        public TextMeshProUGUI PurchaseButtonText { get { return m_puchaseButtonText; } }
        public Material BwMaterial { get { return m_bwMaterial; } }

        // Ad Content
        [Header("Ad Content")]
        [SerializeField] private GameObject m_adViewContainer;
        [SerializeField] private Button m_watchAdButton;

        [SerializeField] private TextMeshProUGUI m_adCountText;
        [SerializeField] private GameObject m_adCounterObject;
        [SerializeField] private GameObject m_adLabelObject;
        [SerializeField] private Image m_adLabelImage;

        [SerializeField] private TextMeshProUGUI m_adTimerText;

        [SerializeField] private Button m_adPurchaseButton;
        [SerializeField] private TextMeshProUGUI m_adPuchaseButtonText;

        public GameObject AdViewContainer { get { return m_adViewContainer; } }
        public Button WatchAdButton { get { return m_watchAdButton; } }
        public TextMeshProUGUI AdCountText { get { return m_adCountText; } }
        public GameObject AdCounterObject { get { return m_adCounterObject; } }
        public GameObject AdLabelObject { get { return m_adLabelObject; } }
        public Image AdLabelImage { get { return m_adLabelImage; } }
        public TextMeshProUGUI AdTimerText { get { return m_adTimerText; } }
        public Button AdPurchaseButton { get { return m_adPurchaseButton; } }
        public TextMeshProUGUI AdPurchaseButtonText { get { return m_adPuchaseButtonText; } }

        // Special Event Decoration
        [Header("Special Event Decoration")]
        [SerializeField] private SpecialEventDecorationHandler m_specialEventDecorHandler;
        public SpecialEventDecorationHandler SpecialEventDecorHandler { get { return m_specialEventDecorHandler; } }

        // Royal Club
        [Header("Royal Club")]
        [SerializeField] private GameObject m_adIcon;
        [SerializeField] private AnimatedRoyalElement m_animatedRoyalElement;
        public GameObject AdIcon { get { return m_adIcon; } }
        public AnimatedRoyalElement AnimatedRoyalElement { get { return m_animatedRoyalElement; } }
    }
}
