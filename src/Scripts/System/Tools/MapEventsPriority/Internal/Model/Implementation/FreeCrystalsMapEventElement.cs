/*
 * Drives the free-crystals map button from the subscription-offer controller.
 * SetupFreeCrystalButton reads subscription state, reward readiness, time to the next reward and
 * time to subscription end, and then shows the ready view, the cooldown view or hides everything.
 * It runs on setup and localization events, on UpdateElement, as the reward callback and when the
 * free-crystal timer ends. The cooldown view starts that timer through EventHolder, whose ticks
 * refresh the label. The ready view loops through three Spine animations by way of a Complete
 * callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using I2.Loc;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class FreeCrystalsMapEventElement : AbstractMapEventElement
    {
        private const string END_TIME_TEXT = "--:--";

        [Header("Common")]
        [SerializeField] private Button m_mapFreeCrystalButton;
        [SerializeField] private TextMeshProUGUI m_crystalPopupAdLabelText;
        [SerializeField] private TextMeshProUGUI m_crystalPopupFreeLabelText;

        [Header("Ready View")]
        [SerializeField] private GameObject m_readyCrystalAdObject;
        [SerializeField] private GameObject m_readyCrystalCrownObject;

        [Header("Not Ready View")]
        [SerializeField] private GameObject m_notReadyCrystalAdObject;
        [SerializeField] private GameObject m_notReadyCrystalCrownObject;

        [Header("BW")]
        [SerializeField] private List<Image> m_imagesToSetBWList;
        [SerializeField] private Material m_bwImageMaterial;

        [Header("Spine")]
        [SerializeField] private SkeletonGraphic m_animator;

        /// <summary>
        /// Played in order and wrapping around; the ready view starts with the first entry.
        /// </summary>
        private readonly IReadOnlyList<string> m_animationNames = new List<string>
        {
            "1",
            "2",
            "3"
        };

        /// <summary>
        /// Position in m_animationNames of the clip that RoyalAnimationComplete queued last.
        /// </summary>
        private int m_currentAnimationIndex;

        private EventHolder m_eventsHolder;
        private DataBaseHolder m_dataBaseHolder;
        private FeatureConfigManager m_featureConfigManager;
        private IPopupShowController m_popupShowController;
        private GlobalConst m_globalConst;
        private AnaliticsEventHolder m_analyticsEventHolder;
        private RewardClaimHandler m_rewardClaimHandler;
        private MotivationADSHolder m_motivationAdsHolder;
        private IRoyalClubController m_royalClubController;

        private bool m_isCrystalAdRewardApplied;

        private ISubscriptionOfferController _subscriptionOfferController;

        /// <summary>
        /// Services not passed in by the injector are taken from the ApplicationContainer singleton
        /// at injection time.
        /// </summary>
        [Inject]
        private void Construct(EventHolder eventHolder, DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            IPopupShowController popupShowController, GlobalConst globalConst, IRoyalClubController royalClubController,
            ISubscriptionOfferController subscriptionOfferController)
        {
            m_eventsHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
            m_popupShowController = popupShowController;
            m_globalConst = globalConst;
            m_royalClubController = royalClubController;
            _subscriptionOfferController = subscriptionOfferController;

            ApplicationContainer applicationContainer = Singleton<ApplicationContainer>.Instance;
            m_analyticsEventHolder = applicationContainer.AnaliticsEventHolder;
            m_rewardClaimHandler = applicationContainer.RewardClaimHandler;
            m_motivationAdsHolder = applicationContainer.MotivationADSHolder;
        }

        public override void Initialize()
        {
            m_eventsHolder.OnSetupFreeCrystalButtonIngamePanelEvent += SetupFreeCrystalButton;
            m_eventsHolder.OnFreeCrystalTimeTickEvent += FreeCrystalTimeTick;
            m_eventsHolder.OnLocalizationChangeEvent += SetupFreeCrystalButton;

            m_mapFreeCrystalButton.onClick.AddListener(OnCrystalPopupButtonClick);
        }

        public override void UpdateElement()
        {
            SetupFreeCrystalButton();
        }

        public override void Dispose()
        {
            m_eventsHolder.OnLocalizationChangeEvent -= SetupFreeCrystalButton;
            m_eventsHolder.OnSetupFreeCrystalButtonIngamePanelEvent -= SetupFreeCrystalButton;
            m_eventsHolder.OnFreeCrystalTimeTickEvent -= FreeCrystalTimeTick;
            m_mapFreeCrystalButton.onClick.RemoveListener(OnCrystalPopupButtonClick);
        }

        private void OnCrystalPopupButtonClick()
        {
            TryToGetFreeCrystals();
        }

        /// <summary>
        /// A click claims crystals when the reward is available, and otherwise shows a cooldown
        /// tip.
        /// </summary>
        private void TryToGetFreeCrystals()
        {
            bool isReady = _subscriptionOfferController.IsCrystalRewardAvailable();

            if (isReady)
            {
                // SetupFreeCrystalButton is handed to the controller as the callback for the
                // reward.
                _subscriptionOfferController.RewardCrystals(SetupFreeCrystalButton);
            }
            else
            {
                // The tip embeds the countdown text currently shown on the label, so it matches
                // what the player sees.
                string tip = string.Format(
                    LocalizationManager.GetTranslation("common/free_crystal_cooldown_tip"),
                    m_crystalPopupAdLabelText.text);

                // Shows the tip with an empty title, placed 3 units to the right of this element.
                Singleton<ApplicationContainer>.Instance.UIController.ShowTips("", tip, transform.position + new Vector3(3f, 0f));
            }
        }

        /// <summary>
        /// Example: subscribed, not ready, next reward in 2 h, subscription ending in 5 h gives the
        /// cooldown view; if the subscription ends in 1 h instead, the button is hidden and HideAll
        /// runs.
        /// </summary>
        private void SetupFreeCrystalButton()
        {
            // Check if the button is visible
            
            bool isOfferActive = _subscriptionOfferController.IsOfferSubscribed();
            bool isReady = _subscriptionOfferController.IsCrystalRewardAvailable();
            TimeSpan spanToReady = _subscriptionOfferController.GetTimeForNextReward();
            // True when the subscription outlasts the wait, so one more claim will still fall
            // inside it.
            bool isNotReadyButActive = _subscriptionOfferController.GetTimeForSubscriptionEnd() > spanToReady;

            bool isButtonVisible = true;

            // && binds tighter than ||, so the button hides when there is no subscription, or when
            // it is neither ready nor able to become ready in time.
            if (!isOfferActive || !isReady && !isNotReadyButActive)
            {
                isButtonVisible = false;
            }

            m_mapFreeCrystalButton.gameObject.SetActive(isButtonVisible);

            // Readiness takes priority over cooldown, and these view branches run whatever
            // visibility was just set.
            if (isReady)
            {
                SetUpActiveView(false);
                // Restarts the cycle at the first name; PlayAnimation ignores the request if that
                // clip is already current on track 0.
                PlayAnimation(m_animationNames[0]);
            }
            else if (isNotReadyButActive)
            {
                SetUpInActiveView(spanToReady, false);
            }
            else
            {
                HideAll();
            }
        }

        /// <summary>
        /// Shows whole seconds while more than 0.1 s remains, then the placeholder.
        /// </summary>
        private void FreeCrystalTimeTick(TimeSpan span)
        {
            if (span.TotalSeconds > 0.1)
            {
                m_crystalPopupAdLabelText.text = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
            }
            else
            {
                m_crystalPopupAdLabelText.text = END_TIME_TEXT;
            }
        }

        /// <summary>
        /// hasCrown chooses between the crown and ad objects; both callers here pass false.
        /// </summary>
        private void SetUpActiveView(bool hasCrown)
        {
            m_animator.gameObject.SetActive(true);
            m_readyCrystalCrownObject.SetActive(hasCrown);
            m_readyCrystalAdObject.SetActive(!hasCrown);
            m_notReadyCrystalCrownObject.SetActive(false);
            m_notReadyCrystalAdObject.SetActive(false);

            // Removing the material takes the images out of the black-and-white look.
            foreach (Image im in m_imagesToSetBWList)
            {
                im.gameObject.SetActive(true);
                im.material = null;
            }

            m_crystalPopupAdLabelText.gameObject.SetActive(false);
            m_crystalPopupFreeLabelText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Greys the images with the BW material, hides the Spine object and shows the countdown
        /// label.
        /// </summary>
        private void SetUpInActiveView(TimeSpan span, bool hasCrown)
        {
            m_animator.gameObject.SetActive(false);
            m_readyCrystalCrownObject.SetActive(false);
            m_readyCrystalAdObject.SetActive(false);
            m_notReadyCrystalCrownObject.SetActive(hasCrown);
            m_notReadyCrystalAdObject.SetActive(!hasCrown);

            foreach (Image im in m_imagesToSetBWList)
            {
                im.gameObject.SetActive(true);
                im.material = m_bwImageMaterial;
            }

            m_crystalPopupAdLabelText.gameObject.SetActive(true);
            m_crystalPopupFreeLabelText.gameObject.SetActive(false);
            m_crystalPopupAdLabelText.text = Fmt.FmtInterval((int) span.TotalSeconds, false, true);

            // Starts the timer every time the cooldown view is set; its completion calls
            // SetupFreeCrystalButton again to re-evaluate the state.
            m_eventsHolder.StartFreeCrystalTimer(span, SetupFreeCrystalButton);
        }

        /// <summary>
        /// Leaves the crown and ad objects in whatever state they were last given.
        /// </summary>
        private void HideAll()
        {
            m_animator.gameObject.SetActive(false);
            m_crystalPopupAdLabelText.gameObject.SetActive(false);
            m_crystalPopupFreeLabelText.gameObject.SetActive(false);

            foreach (Image im in m_imagesToSetBWList)
            {
                // These images are switched off here; the ready and cooldown views turn them back on.
                im.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns early when the named clip is already current on track 0, so repeated setups
        /// don't restart it. Otherwise it plays the clip once and subscribes to Complete, and the
        /// handler removes itself before queuing the next clip.
        /// </summary>
        private void PlayAnimation(string animationName)
        {
            var trackEntry = m_animator.AnimationState.GetCurrent(0);

            if (trackEntry != null && trackEntry.Animation.Name == animationName)
                return;

            m_animator.AnimationState.Complete += RoyalAnimationComplete;
            m_animator.AnimationState.SetAnimation(0, animationName, false);
        }

        private void RoyalAnimationComplete(TrackEntry trackEntry)
        {
            m_animator.AnimationState.Complete -= RoyalAnimationComplete;
            // Wraps around the list; for example, index 2 becomes (2 + 1) % 3 = 0.
            m_currentAnimationIndex = (m_currentAnimationIndex + 1) % m_animationNames.Count;
            PlayAnimation(m_animationNames[m_currentAnimationIndex]);
        }
    }
}
