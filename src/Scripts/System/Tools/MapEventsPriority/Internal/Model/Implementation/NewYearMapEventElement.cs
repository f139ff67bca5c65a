/*
 * Shows the New Year event button on the map with a countdown and a Spine animation that escalates
 * near the end, and opens the New Year popup when the button is tapped. Initialize attaches five
 * handlers: two to the event holder's New Year timer tick, one each to its reset and
 * animation-switch events, and the button click. Dispose removes exactly those five. Animation
 * changes are requested through the event holder and are applied by SwitchNewYearOfferAnimation
 * when the holder's switch event reaches it. UpdateElement shows the button only while an active
 * special event of type NewYear is listed.
 */
using System;
using System.Linq;
using Assets.Scripts.Core.SpecialEvent;
using Assets.Scripts.Core.SpecialEvent.Events;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.ConfigContainer;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data;
using Assets.Scripts.System.Tools;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class NewYearMapEventElement : AbstractMapEventElement
    {
        private const string END_TIME_TEXT = "--:--";
        private const string NEWYEAR_OFFER_SKIN_NAME = "sock";

        [SerializeField]
        private Button m_newYearButton;
        [SerializeField]
        private SkeletonGraphic m_newYearOfferAnimator;
        [SerializeField]
        private TextMeshProUGUI m_newYearTimerText;
        [SerializeField]
        private SpecialOfferAnimationContainer m_offersAnimationStateTypes;

        private EventHolder m_eventsHolder;
        private GlobalConst m_globalConst;
        private SpecialEventsHolder m_specialEventsHolder;
        /// <summary>
        /// Holds 0 after a reset; otherwise it holds the last stage threshold applied, so each
        /// stage switch happens only once.
        /// </summary>
        private int m_currentNewYearOfferMilestone;
        /// <summary>
        /// Thresholds in minutes, compared with TimeSpan.TotalMinutes.
        /// </summary>
        private int m_repeatTime1;
        private int m_repeatTime2;
        
        [Inject]
        private void Construct(EventHolder eventHolder, GlobalConst globalConst)
        {
            m_eventsHolder = eventHolder;
            m_globalConst = globalConst;
            m_specialEventsHolder = ApplicationContainer.Instance.SpecialEventsHolder;
        }

        public override void Initialize()
        {
            // All subscriptions are made before ResetNewYearOfferLabel runs, so the switch request
            // it sends through the holder can reach SwitchNewYearOfferAnimation.
            m_eventsHolder.OnResetNewYearOfferMapButtonEvent += ResetNewYearOfferLabel;
            // Two handlers share this tick event: this one moves the animation stage, and
            // OnNewYearTimerTick updates the text.
            m_eventsHolder.OnNewYearTimerTickEvent += UpdateNewYearOfferLabel;
            m_eventsHolder.OnSwitchNewYearOfferButtonAnimationEvent += SwitchNewYearOfferAnimation;
            m_eventsHolder.OnNewYearTimerTickEvent += OnNewYearTimerTick;
            m_newYearButton.onClick.AddListener(OnNewYearOfferButtonClick);
            InitializeOffersRepeatTimers();
            ResetNewYearOfferLabel();
        }
        
        public override void UpdateElement()
        {
            CheckExclusives();
        }

        public override void Dispose()
        {
            m_eventsHolder.OnResetNewYearOfferMapButtonEvent -= ResetNewYearOfferLabel;
            m_eventsHolder.OnNewYearTimerTickEvent -= UpdateNewYearOfferLabel;
            m_eventsHolder.OnSwitchNewYearOfferButtonAnimationEvent -= SwitchNewYearOfferAnimation;
            m_eventsHolder.OnNewYearTimerTickEvent -= OnNewYearTimerTick;
            m_newYearButton.onClick.RemoveListener(OnNewYearOfferButtonClick);
        }
        
        private void OnNewYearOfferButtonClick()
        {
            m_eventsHolder.OnShowNewYearPopup();
        }
        
        private void InitializeOffersRepeatTimers()
        {
            m_repeatTime1 = ApplicationContainer.Instance.IsDebugMode 
                ? m_globalConst.OFFERS_REPEAT_TIME_1_DEBUG : m_globalConst.OFFERS_REPEAT_TIME_1;
            
            m_repeatTime2 = ApplicationContainer.Instance.IsDebugMode 
                ? m_globalConst.OFFERS_REPEAT_TIME_2_DEBUG : m_globalConst.OFFERS_REPEAT_TIME_2;
        }

        private void OnNewYearTimerTick(TimeSpan span)
        {
            // When 0.1 s or less is left, the button is hidden; the next CheckExclusives shows it
            // again if a NewYear event is still listed as active.
            if (span.TotalSeconds > 0.1f)
            {
                // The float cast keeps the fractional seconds for the formatter.
                m_newYearTimerText.text = Fmt.FmtInterval((float)span.TotalSeconds);
            }
            else
            {
                m_newYearButton.gameObject.SetActive(false);
                m_newYearTimerText.text = END_TIME_TEXT;
            }
        }
        
        private void ResetNewYearOfferLabel()
        {
            // The skeleton is returned to the setup pose before the regular animation is
            // requested.
            m_newYearOfferAnimator.Skeleton.SetSlotsToSetupPose();

            m_currentNewYearOfferMilestone = 0;
            
            // The animation is not set here; it changes only when the holder raises the switch
            // event that this element subscribed to.
            m_eventsHolder.OnSwitchNewYearOfferButtonAnimation(SpecialOfferStateType.RegularAnimation);
        }

        private void UpdateNewYearOfferLabel(TimeSpan timeSpan)
        {
            // Example with thresholds 60 and 15: at 40 min the closing-soon animation is requested
            // once; at 10 min the closing animation is requested; at exactly 15.0 min neither
            // branch runs.
            if (timeSpan.TotalMinutes < m_repeatTime1 && timeSpan.TotalMinutes > m_repeatTime2)
            {
                if (m_currentNewYearOfferMilestone != m_repeatTime1)
                {
                    m_newYearOfferAnimator.Skeleton.SetSlotsToSetupPose();

                    m_currentNewYearOfferMilestone = m_repeatTime1;
                
                    m_eventsHolder.OnSwitchNewYearOfferButtonAnimation(SpecialOfferStateType.ClosingSoonAnimation);
                }
            }
            else if (timeSpan.TotalMinutes < m_repeatTime2 && m_currentNewYearOfferMilestone != m_repeatTime2)
            {
                m_newYearOfferAnimator.Skeleton.SetSlotsToSetupPose();

                m_currentNewYearOfferMilestone = m_repeatTime2;

                m_eventsHolder.OnSwitchNewYearOfferButtonAnimation(SpecialOfferStateType.ClosingAnimation);
            }
        }

        private void SwitchNewYearOfferAnimation(SpecialOfferStateType offerStateType)
        {
            // If no entry is configured for the state, the current animation on track 1 keeps
            // playing.
            var foundedSpecialOfferAnimationData = m_offersAnimationStateTypes.AnimationStatesData.Find(it => it.OfferStateType == offerStateType);
            if (foundedSpecialOfferAnimationData == null)
            {
                return;
            }
            
            m_newYearOfferAnimator.AnimationState.SetAnimation(1, foundedSpecialOfferAnimationData.AnimationClip, true);
        }
        private void CheckExclusives()
        {
            // The button is hidden first, so a return with no active events, or a list without a
            // NewYear event, leaves it hidden.
            m_newYearButton.gameObject.SetActive(false);

            if (!m_specialEventsHolder.IsAnyEventActive)
            {
                return;
            }
            
            if (m_specialEventsHolder.GetCurrentEventsList()
                .Where(g => g.eventType == SpecialEventType.NewYear).Any<EventBase>())
            {
                m_newYearButton.gameObject.SetActive(true);
            }
        }
    }
}
