/*
 * Drives the map plate for the snake offer: a countdown, a free-reward notification, a skin that
 * matches the current offer type, and a Spine animation that escalates as time runs out.
 * Initialize subscribes to the plate button and to the event holder's snake timer tick, reads the
 * repeat thresholds, sets the regular animation and applies the skin; Dispose removes both
 * subscriptions. Each UpdateElement reapplies the skin and asks the map events priority service to
 * close the element when the offer is unavailable or all rewards are collected. Each timer tick
 * updates the text, closes the element when less than half a second is left, and moves the
 * animation milestone forward.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.ConfigContainer;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Scripts.System.Tools.SnakeOfferFeature.Abstractions;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class MapSnakeOfferElement : AbstractMapEventElement
    {
        /// <summary>
        /// Text shown once the remaining time drops below TIMER_END_BORDER.
        /// </summary>
        private const string END_TIME_TEXT = "--:--";
        /// <summary>
        /// Border in seconds, compared with TimeSpan.TotalSeconds.
        /// </summary>
        private const float TIMER_END_BORDER = 0.5f;
        
        /// <summary>
        /// Skin names that SetUpCorrectSkin passes to the Spine skeleton.
        /// </summary>
        private const string GARDEN_OFFER_SKIN_NAME = "garden";
        private const string DESERT_OFFER_SKIN_NAME = "desert";
        
        [Header("Content")]
        [SerializeField] 
        private Button m_plateButton;
        [SerializeField] 
        private GameObject m_notificationObject;
        [SerializeField] 
        private TextMeshProUGUI m_timerText;
        [Header("Spine")]
        [SerializeField] 
        private SkeletonGraphic m_animator;
        [SerializeField]
        private SpecialOfferAnimationContainer m_offersAnimationStateTypes;
        
        private ISnakeOfferService m_snakeOfferService;
        private EventHolder m_eventHolder;
        private GlobalConst m_globalConst;
        private IMapsEventPriorityService m_mapEventsSystem;
        private IPopupShowController m_popupShowController;
        /// <summary>
        /// A value of -1 means the label has not been reset yet, and 0 means the regular animation
        /// is showing. Otherwise the field holds m_repeatTime1 or m_repeatTime2 for the last stage
        /// applied, so each stage's animation is set only once.
        /// </summary>
        private int m_currentSpecialOfferMilestone = -1;
        /// <summary>
        /// Thresholds in minutes, compared with TotalMinutes in UpdateOfferLabel; the closing-soon
        /// band exists only when m_repeatTime1 is greater than m_repeatTime2.
        /// </summary>
        private int m_repeatTime1;
        private int m_repeatTime2;

        [Inject]
        private void Construct(ISnakeOfferService snakeOfferService, EventHolder eventHolder, 
            IMapsEventPriorityService mapEventsSystem, IPopupShowController popupShowController, 
            GlobalConst globalConst)
        {
            m_snakeOfferService = snakeOfferService;
            m_eventHolder = eventHolder;
            m_mapEventsSystem = mapEventsSystem;
            m_popupShowController = popupShowController;
            m_globalConst = globalConst;
        }
        
        public override void Initialize()
        {
            InitializeActions();
            InitializeOffersRepeatTimers();
            ResetOfferLabel();
            SetUpCorrectSkin();
        }
        
        public override void UpdateElement()
        {
            // The skin is read again on every update, so a change of offer type shows up without
            // calling Initialize again.
            SetUpCorrectSkin();
            UpdateOfferMapView();
        }

        public override void Dispose()
        {
            DisposeActions();
        }

        private void InitializeActions()
        {
            m_plateButton.onClick.AddListener(OnSnakeOfferButtonClick);
            m_eventHolder.OnSnakeTimerTickEvent += OnOfferTimerTick;
        }

        private void DisposeActions()
        {
            m_plateButton.onClick.RemoveListener(OnSnakeOfferButtonClick);
            m_eventHolder.OnSnakeTimerTickEvent -= OnOfferTimerTick;
        }

        private void OnSnakeOfferButtonClick()
        {
            m_popupShowController.ShowPopup(PopupType.SnakeOffer);
        }

        private void UpdateOfferMapView()
        {
            var isSnakeOfferAvailable = m_snakeOfferService.IsOfferAvailable();
            var hasCollectedAllRewards = m_snakeOfferService.HasCollectedAllRewards;

            // The element is closed if either check fails; the notification is still refreshed
            // afterwards.
            if (!isSnakeOfferAvailable || hasCollectedAllRewards)
            {
                m_mapEventsSystem.CloseFinishedElement(MapEventType.SnakeOffer);
            }
            
            UpdateNotificationImage();
        }
        
        private void UpdateNotificationImage()
        {
            var hasActiveFreeOffer = m_snakeOfferService.HasActiveFreeOffer;
            m_notificationObject.SetActive(hasActiveFreeOffer);
        }

        private void OnOfferTimerTick(TimeSpan span)
        {
            // Example: 0.4 s left is below the 0.5 s border, so the element is closed and "--:--"
            // is shown.
            if (span.TotalSeconds >= TIMER_END_BORDER)
            {
                // The cast drops the fractional seconds, so 59.9 s is formatted as 59.
                m_timerText.text = Fmt.FmtInterval((int)span.TotalSeconds);
            }
            else
            {
                // This uses the service from the application container, not the injected
                // m_mapEventsSystem, and it runs on every tick that stays below the border.
                ApplicationContainer.Instance.MapsEventPriorityService.CloseFinishedElement(MapEventType.SnakeOffer);
                
                m_timerText.text = END_TIME_TEXT;
                
            }

            // The label is updated on every tick, including ticks that closed the element.
            UpdateOfferLabel(span);
        }
        
        private void InitializeOffersRepeatTimers()
        {
            // In debug mode the debug variant of each threshold is used.
            m_repeatTime1 = ApplicationContainer.Instance.IsDebugMode 
                ? m_globalConst.OFFERS_REPEAT_TIME_1_DEBUG : m_globalConst.OFFERS_REPEAT_TIME_1;
            
            m_repeatTime2 = ApplicationContainer.Instance.IsDebugMode 
                ? m_globalConst.OFFERS_REPEAT_TIME_2_DEBUG : m_globalConst.OFFERS_REPEAT_TIME_2;
        }

        private void SwitchOfferAnimation(SpecialOfferStateType offerStateType)
        {
            // Takes the first entry configured for the state; if none exists, the method returns
            // and the current animation keeps playing.
            var foundedSpecialOfferAnimationData = m_offersAnimationStateTypes.AnimationStatesData.Find(it => it.OfferStateType == offerStateType);
            if (foundedSpecialOfferAnimationData == null)
            {
                return;
            }
            
            // Sets the clip on Spine track 1, looping, and replaces whatever is playing on that
            // track.
            m_animator.AnimationState.SetAnimation(1, foundedSpecialOfferAnimationData.AnimationClip, true);
        }

        private void ResetOfferLabel()
        {
            // Because the field starts at -1, the first call from Initialize always runs; once a
            // positive stage threshold is stored, a reset does not undo the escalated animation.
            if (m_currentSpecialOfferMilestone > 0)
            {
                return;
            }

            m_currentSpecialOfferMilestone = 0;
            
            SwitchOfferAnimation(SpecialOfferStateType.RegularAnimation);
        }

        private void SetUpCorrectSkin()
        {
            var currentOfferType = m_snakeOfferService.GetCurrentOfferType();

            // Any offer type other than Desert or Garden throws ArgumentOutOfRangeException from
            // both Initialize and UpdateElement.
            var correctSkinName = currentOfferType switch
            {
                SnakeOfferType.Desert => DESERT_OFFER_SKIN_NAME,
                SnakeOfferType.Garden => GARDEN_OFFER_SKIN_NAME,
                _ => throw new ArgumentOutOfRangeException()
            };
            
            m_animator.Skeleton.SetSkin(correctSkinName);
            // Slots are put back to the setup pose after the skin change.
            m_animator.Skeleton.SetSlotsToSetupPose();
        }

        private void UpdateOfferLabel(TimeSpan timeSpan)
        {
            // Example with m_repeatTime1 = 60 and m_repeatTime2 = 15: at 40 min the closing-soon
            // animation is set once and the milestone becomes 60; at 10 min the closing animation
            // is set and the milestone becomes 15. At exactly 15.0 min, or at 60 min and above,
            // neither branch runs.
            if (timeSpan.TotalMinutes < m_repeatTime1 && timeSpan.TotalMinutes > m_repeatTime2)
            {
                if (m_currentSpecialOfferMilestone != m_repeatTime1)
                {
                    m_currentSpecialOfferMilestone = m_repeatTime1;
                
                    SwitchOfferAnimation(SpecialOfferStateType.ClosingSoonAnimation);
                }
            }
            else if (timeSpan.TotalMinutes < m_repeatTime2 && m_currentSpecialOfferMilestone != m_repeatTime2)
            {
                m_currentSpecialOfferMilestone = m_repeatTime2;

                SwitchOfferAnimation(SpecialOfferStateType.ClosingAnimation);
            }
        }
    }
}
