/*
 * Controls the crystal shop button on the map and its first-purchase x3 offer badge.
 * CheckFirstPurchaseOffers swaps the plain shop image for the animated badge when a boosters or
 * crystals first-purchase offer is active and the FIRST_PURCHASE_OFFER_SHOWN key exists. It runs
 * on offer and coupon update events and on every multiplier timer tick. Each tick also writes the
 * remaining time to the badge text and may switch the badge's Spine animation on track 1 as the
 * time crosses the two repeat-time thresholds; m_currentFirstPuchaseShopMilestone records which
 * animation is applied. A reset event returns the badge to its regular animation.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.FirstPurchaseOffer;
using Assets.Scripts.UI.Window.ShopWindow;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using EventHolder = Assets.Scripts.System.Tools.EventHolder;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class ShopMapEventElement : Scripts.System.Tools.MapEventsPriority.Internal.Abstraction.AbstractMapEventElement
    {
        [SerializeField]
        private Button m_crystalShopButton;
        [SerializeField]
        private GameObject m_animatedX3OfferAnimator;
        [SerializeField]
        private GameObject m_regularShopImage;
        [SerializeField]
        private TextMeshProUGUI m_shopX3TimerText;
        
        [SerializeField]
        private SkeletonGraphic m_x3ShopMapAnimator;
        [SerializeField]
        private AnimationReferenceAsset m_regularX3Animation;
        [SerializeField]
        private AnimationReferenceAsset m_closingSoonX3Animation;
        [SerializeField]
        private AnimationReferenceAsset m_closingX3Animation;

        /// <summary>
        /// Shown instead of a formatted time once the remaining span reaches zero or goes negative.
        /// </summary>
        private const string END_TIME_TEXT = "--:--";

        private EventHolder m_eventsHolder;
        private DataBaseHolder m_dataBaseHolder;
        private GlobalConst m_globalConst;
        private FirstPurchaseOfferController m_firstPurchaseOfferController;
        private AudioController m_audioController;

        /// <summary>
        /// 0 after a reset; otherwise it holds m_repeatTime1 or m_repeatTime2 to record which
        /// closing animation is already playing. This makes each threshold swap the animation once
        /// rather than on every tick.
        /// </summary>
        private int m_currentFirstPuchaseShopMilestone;

        /// <summary>
        /// Thresholds compared against the remaining time in minutes; set by
        /// InitializeOffersRepeatTimers.
        /// </summary>
        private int m_repeatTime1;
        private int m_repeatTime2;

        [Inject]
        private void Construct(EventHolder eventHolder,
                               DataBaseHolder dataBaseHolder,
                               GlobalConst globalConst,
                               FirstPurchaseOfferController firstPurchaseOfferController)
        {
            m_eventsHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_firstPurchaseOfferController = firstPurchaseOfferController;
            m_audioController = Singleton<ApplicationContainer>.Instance.AudioController;
        }

        public override void Initialize()
        {
            m_eventsHolder.OnUpdateMapOfferViewEvent += CheckFirstPurchaseOffers;
            m_eventsHolder.OnUpdateCurrentActiveCouponRibbonsEvent += CheckFirstPurchaseOffers;
            
            m_eventsHolder.OnFirstMultiplierTimerTickEvent += OnFirstPurchaseShopOfferTimerTick;
            m_eventsHolder.OnResetFirstMultiplierTimerEvent += ResetFirstMultiplierShopLabel;
            // The tick event has two handlers here: one refreshes the badge visibility and timer
            // text, the other the animation milestone.
            m_eventsHolder.OnFirstMultiplierTimerTickEvent += UpdateFirstMultiplierShopLabel;
            m_crystalShopButton.onClick.AddListener(OnMapCrystalShopButtonClick);
            
            // The thresholds are read before the reset so the first tick can compare against them,
            // and the reset starts the badge on the regular animation.
            InitializeOffersRepeatTimers();
            ResetFirstMultiplierShopLabel();
        }

        public override void Dispose()
        {
            m_eventsHolder.OnUpdateMapOfferViewEvent -= CheckFirstPurchaseOffers;
            m_eventsHolder.OnUpdateCurrentActiveCouponRibbonsEvent -= CheckFirstPurchaseOffers;
            
            m_eventsHolder.OnFirstMultiplierTimerTickEvent -= OnFirstPurchaseShopOfferTimerTick;
            m_eventsHolder.OnResetFirstMultiplierTimerEvent -= ResetFirstMultiplierShopLabel;
            m_eventsHolder.OnFirstMultiplierTimerTickEvent -= UpdateFirstMultiplierShopLabel;
            m_crystalShopButton.onClick.RemoveListener(OnMapCrystalShopButtonClick);
        }
        
        private void InitializeOffersRepeatTimers()
        {
            // Debug mode uses the _DEBUG constants. Both values are read from the application
            // singleton's GlobalConst, not the injected one.
            m_repeatTime1 =
                Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_1_DEBUG :
                Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_1;
            
            m_repeatTime2 =
                Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_2_DEBUG :
                Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_2;
        }
        
        private void OnMapCrystalShopButtonClick()
        {
            m_audioController.PlaySound(m_globalConst.BUTTON_CLICK);
            m_eventsHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab, false, null, true);
        }

        private void CheckFirstPurchaseOffers()
        {
            bool hasGameShown = m_dataBaseHolder.GameState.HasKey(m_globalConst.FIRST_PURCHASE_OFFER_SHOWN);
            
            bool isBoostersOfferActive = m_firstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Boosters);
            bool isCrystalsOfferActive = m_firstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals);

            // Both conditions are needed: an active offer alone keeps the plain image until the
            // FIRST_PURCHASE_OFFER_SHOWN key has been stored.
            if ((isBoostersOfferActive || isCrystalsOfferActive) && hasGameShown)
            {
                m_regularShopImage.SetActive(false);
                m_animatedX3OfferAnimator.SetActive(true);
            }
            else
            {
                m_animatedX3OfferAnimator.SetActive(false);
                m_regularShopImage.SetActive(true);
            }
        }
        
        private void OnFirstPurchaseShopOfferTimerTick(TimeSpan span)
        {
            // Visibility is rechecked on every tick, so the badge is replaced by the plain image
            // on the first tick after both offers stop being active.
            CheckFirstPurchaseOffers();

            if (span.TotalSeconds > 0)
            {
                // Fractional seconds are truncated; for example, 59.9 s is passed as 59.
                m_shopX3TimerText.text = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
            }
            else
            {
                m_shopX3TimerText.text = END_TIME_TEXT;
            }
            
        }

        private void ResetFirstMultiplierShopLabel()
        {
            m_currentFirstPuchaseShopMilestone = 0;

            // Clearing track 1 and resetting slots to the setup pose drops attachments or colors
            // left by the previous clip before the looping regular clip starts.
            m_x3ShopMapAnimator.AnimationState.ClearTrack(1);
            m_x3ShopMapAnimator.AnimationState.SetAnimation(1, m_regularX3Animation, true);
            m_x3ShopMapAnimator.Skeleton.SetSlotsToSetupPose();
        }

        private void UpdateFirstMultiplierShopLabel(TimeSpan span)
        {
            // Example with repeat times of 60 and 10 minutes: a span of 30 minutes matches here
            // once and switches to the closing-soon clip, then a span of 9 minutes matches the
            // next branch once. A span exactly equal to either threshold matches neither branch.
            if (span.TotalMinutes < m_repeatTime1 && span.TotalMinutes > m_repeatTime2 && m_currentFirstPuchaseShopMilestone != m_repeatTime1)
            {
                m_currentFirstPuchaseShopMilestone = m_repeatTime1;

                m_x3ShopMapAnimator.AnimationState.ClearTrack(1);
                m_x3ShopMapAnimator.AnimationState.SetAnimation(1, m_closingSoonX3Animation, true);
                m_x3ShopMapAnimator.Skeleton.SetSlotsToSetupPose();
            }
            else if (span.TotalMinutes < m_repeatTime2 && m_currentFirstPuchaseShopMilestone != m_repeatTime2)
            {
                m_currentFirstPuchaseShopMilestone = m_repeatTime2;

                m_x3ShopMapAnimator.AnimationState.ClearTrack(1);
                m_x3ShopMapAnimator.AnimationState.SetAnimation(1, m_closingX3Animation, true);
                m_x3ShopMapAnimator.Skeleton.SetSlotsToSetupPose();
            }
        }
    }
}
