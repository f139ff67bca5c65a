/*
 * Drives the beginner-offer button on the map by reacting to EventHolder events for visibility,
 * countdown ticks, label reset, animation state and offer finish. It updates the timer text, the
 * Spine skin and animation, and tells the map-event priority service when the element is done.
 * Initialize subscribes the handlers and Dispose must remove the same set. Each countdown tick
 * goes to two handlers: one writes the remaining time and shuts the button at the end, the other
 * steps through two time milestones, swapping skins and raising an animation-state event that
 * comes back through the holder to SwitchBeginnerOfferAnimation.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.ConfigContainer;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Spine;
using Spine.Unity;
using TMPro;
using UI.Window.Sale;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class BeginnerOfferMapEventElement : AbstractMapEventElement
    {
        /// <summary>
        /// Placeholder written into both timer labels once the countdown has run out.
        /// </summary>
        private const string END_TIME_TEXT = "--:--";
        /// <summary>
        /// Skin-name prefix for the regular icon; the full Spine skin name is this prefix followed
        /// by SaleTimeData.SkinName.
        /// </summary>
        private const string BEGINNER_OFFER_SKIN_NAME = "С";
        private const string ALTERNATIVE_BEGINNER_OFFER_SKIN_NAME = "chest";
        [SerializeField] private Button m_beginnerOfferButton;
        [SerializeField] private TextMeshProUGUI m_beginnerOfferTimerText;
        [SerializeField] private TextMeshProUGUI m_alternativeBeginnerOfferTimerText;
        [SerializeField] private SkeletonGraphic m_beginnerOfferAnimator;
        [SerializeField] private GameObject m_regularBeginnerOfferView;
        [SerializeField] private GameObject m_alternativeBeginnerOfferView;
    
        /// <summary>
        /// Searched by SaleColorType in GetCurrentModel; the first entry with a matching color is
        /// used, and a missing color makes the skin update return early.
        /// </summary>
        [SerializeField] private List<SaleTimeData> m_saleTimeWindowList;

        /// <summary>
        /// Supplies the Spine clip for each SpecialOfferStateType in SwitchBeginnerOfferAnimation.
        /// </summary>
        [SerializeField] private SpecialOfferAnimationContainer m_offersAnimationStateTypes;

        private EventHolder m_eventsHolder;
        private FeatureConfigManager m_featureConfigManager;
        private IPopupShowController m_popupShowController;
        private GlobalConst m_globalConst;
        private IMapsEventPriorityService m_mapEventsSystem;
        /// <summary>
        /// Records which milestone look is applied: 0 after a reset, otherwise m_repeatTime1 or
        /// m_repeatTime2, so each milestone switch runs once per countdown instead of on every
        /// tick.
        /// </summary>
        private int m_currentBeginnerOfferMilestone;
        /// <summary>
        /// Thresholds in minutes, set by InitializeOffersRepeatTimers and compared against
        /// TimeSpan.TotalMinutes in UpdateBeginnerOfferLabel.
        /// </summary>
        private int m_repeatTime1;
        private int m_repeatTime2;
        /// <summary>
        /// Cached from the feature config on each reset; selects the visible view and the skin
        /// prefix.
        /// </summary>
        private bool m_isAlternativeBeginnerIconEnabled;

        /// <summary>
        /// Zenject method injection, which fills these fields before Initialize runs.
        /// </summary>
        [Inject]
        private void Construct(EventHolder eventHolder, FeatureConfigManager featureConfigManager,
            IPopupShowController popupShowController, GlobalConst globalConst,
            IMapsEventPriorityService mapsEventPriorityService)
        {
            m_eventsHolder = eventHolder;
            m_featureConfigManager = featureConfigManager;
            m_popupShowController = popupShowController;
            m_globalConst = globalConst;
            m_mapEventsSystem = mapsEventPriorityService;
        }

        /// <summary>
        /// The same tick event gets two handlers, so every tick first refreshes the timer text and
        /// then the milestone look, in subscription order; the final reset applies the base look at
        /// once without waiting for an event.
        /// </summary>
        public override void Initialize()
        {
            m_eventsHolder.OnSwitchBeginnerOfferButtonEvent += SwitchBeginnerOfferButton;
            m_eventsHolder.OnSwitchBeginnerOfferButtonAnimationEvent += SwitchBeginnerOfferAnimation;
            m_eventsHolder.OnBeginnerOfferTimeTickEvent += BeginnerOfferTimeTick;
            m_eventsHolder.OnResetBeginnerOfferMapButtonEvent += ResetBeginnerOfferLabel;
            m_eventsHolder.OnBeginnerOfferTimeTickEvent += UpdateBeginnerOfferLabel;
            m_eventsHolder.OnTriggerBeginnerOfferFinishEvent += OnEventFinishedTrigger;
            m_beginnerOfferButton.onClick.AddListener(OnBeginnerOfferButtonClick);
            InitializeOffersRepeatTimers();
            ResetBeginnerOfferLabel();
        }

        /// <summary>
        /// Visibility is re-checked whenever the priority system asks for an update.
        /// </summary>
        public override void UpdateElement()
        {
            SwitchBeginnerOfferButton();
        }

        /// <summary>
        /// Mirrors Initialize handler for handler; any subscription added there must be removed
        /// here or the holder keeps calling this element.
        /// </summary>
        public override void Dispose()
        {
            m_eventsHolder.OnSwitchBeginnerOfferButtonEvent -= SwitchBeginnerOfferButton;
            m_eventsHolder.OnSwitchBeginnerOfferButtonAnimationEvent -= SwitchBeginnerOfferAnimation;
            m_eventsHolder.OnBeginnerOfferTimeTickEvent -= BeginnerOfferTimeTick;
            m_eventsHolder.OnResetBeginnerOfferMapButtonEvent -= ResetBeginnerOfferLabel;
            m_eventsHolder.OnBeginnerOfferTimeTickEvent -= UpdateBeginnerOfferLabel;
            m_eventsHolder.OnTriggerBeginnerOfferFinishEvent -= OnEventFinishedTrigger;
            m_beginnerOfferButton.onClick.RemoveListener(OnBeginnerOfferButtonClick);
        }

        /// <summary>
        /// In debug mode (ApplicationContainer.IsDebugMode) the DEBUG variants of both repeat times
        /// are used.
        /// </summary>
        private void InitializeOffersRepeatTimers()
        {
            m_repeatTime1 = Singleton<ApplicationContainer>.Instance.IsDebugMode
                ? m_globalConst.OFFERS_REPEAT_TIME_1_DEBUG
                : m_globalConst.OFFERS_REPEAT_TIME_1;
            m_repeatTime2 = Singleton<ApplicationContainer>.Instance.IsDebugMode
                ? m_globalConst.OFFERS_REPEAT_TIME_2_DEBUG
                : m_globalConst.OFFERS_REPEAT_TIME_2;
        }

        /// <summary>
        /// The button follows the popup controller's icon visibility, and a hidden icon is also
        /// reported to the priority service as a finished element.
        /// </summary>
        private void SwitchBeginnerOfferButton()
        {
            bool beginnerOfferIconVisible = m_popupShowController.IsPopupIconVisible(PopupType.BeginnerOffer);

            m_beginnerOfferButton.gameObject.SetActive(beginnerOfferIconVisible);

            if (!beginnerOfferIconVisible)
            {
                m_mapEventsSystem.CloseFinishedElement(MapEventType.BeginnerOfferEvent);
            }
        }

        /// <summary>
        /// A state with no matching entry returns early and leaves the current clip playing.
        /// </summary>
        private void SwitchBeginnerOfferAnimation(SpecialOfferStateType offerStateType)
        {
            SpecialOfferAnimationData data = m_offersAnimationStateTypes.AnimationStatesData.Find(it => it.OfferStateType == offerStateType);
            if (data == null)
                return;

            // Loops the clip on track 1; setting the same track again replaces whatever clip was
            // playing there.
            m_beginnerOfferAnimator.AnimationState.SetAnimation(1, data.AnimationClip, true);
        }
        
        private void OnBeginnerOfferButtonClick()
        {
            m_popupShowController.ShowPopup(PopupType.BeginnerOffer);
        }

        /// <summary>
        /// Anything above half a second is formatted from whole seconds into the label of the
        /// active icon variant; for example 90.7 s is truncated to 90 before formatting.
        /// </summary>
        private void BeginnerOfferTimeTick(TimeSpan span)
        {
            if (span.TotalSeconds > 0.5)
            {
                if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config
                    .IsNewBeginnerOfferIconEnabled)
                {
                    m_alternativeBeginnerOfferTimerText.text = Fmt.FmtInterval((int) span.TotalSeconds, false, true);
                }
                else
                {
                    m_beginnerOfferTimerText.text = Fmt.FmtInterval((int) span.TotalSeconds, false, true);
                }
            }
            else
            {
                // At half a second or less the offer counts as over, so the button is hidden, the
                // element is closed and both labels show the placeholder.
                m_beginnerOfferButton.gameObject.SetActive(false);
                m_mapEventsSystem.CloseFinishedElement(MapEventType.BeginnerOfferEvent);
                m_beginnerOfferTimerText.text = END_TIME_TEXT;
                m_alternativeBeginnerOfferTimerText.text = END_TIME_TEXT;
            }
        }

        private string GetCurrentBeginnerSkinName()
        {
            // The regular prefix is used unless the alternative icon flag was set by the last
            // reset.
            if (!m_isAlternativeBeginnerIconEnabled)
                return BEGINNER_OFFER_SKIN_NAME;

            return ALTERNATIVE_BEGINNER_OFFER_SKIN_NAME;
        }

        /// <summary>
        /// Restores the starting look: picks the view from the feature flag, applies the JustColor
        /// skin and font, zeroes the milestone and requests the regular animation.
        /// </summary>
        private void ResetBeginnerOfferLabel()
        {
            m_isAlternativeBeginnerIconEnabled = m_featureConfigManager.Config.IsNewBeginnerOfferIconEnabled;
            
            m_regularBeginnerOfferView.SetActive(!m_isAlternativeBeginnerIconEnabled);
            m_alternativeBeginnerOfferView.SetActive(m_isAlternativeBeginnerIconEnabled);
            
            SaleTimeData sailData = GetCurrentModel(SaleColorType.JustColor);

            // Without a JustColor entry the views are still toggled, but the skin, font and
            // milestone stay as they were and no animation event is raised.
            if (sailData == null)
                return;

            m_beginnerOfferAnimator.Skeleton.SetSkin(GetCurrentBeginnerSkinName() + sailData.SkinName);
            // Resets the slots after the skin change so their attachments are taken from the newly
            // set skin.
            m_beginnerOfferAnimator.Skeleton.SetSlotsToSetupPose();
            // Only the regular timer label receives the color's font material.
            m_beginnerOfferTimerText.fontMaterial = sailData.FontStyleMaterial;
            m_currentBeginnerOfferMilestone = 0;
            // The state goes out through the holder event, which SwitchBeginnerOfferAnimation
            // handles.
            m_eventsHolder.OnSwitchBeginnerOfferButtonAnimation(SpecialOfferStateType.RegularAnimation);
        }

        /// <summary>
        /// Example with repeat times of 60 and 10 minutes: at 30 minutes left the first branch runs
        /// once and sets the milestone to 60; at 9 minutes the second branch runs once and sets it
        /// to 10. The alternative icon keeps the JustColor skin but still gets the closing
        /// animation states.
        /// </summary>
        private void UpdateBeginnerOfferLabel(TimeSpan timeSpan)
        {
            // Both bounds are strict, so a remainder of exactly m_repeatTime2 minutes matches
            // neither branch.
            if (timeSpan.TotalMinutes < m_repeatTime1 && timeSpan.TotalMinutes > m_repeatTime2 &&
                m_currentBeginnerOfferMilestone != m_repeatTime1)
            {
                SaleTimeData sailData = m_isAlternativeBeginnerIconEnabled
                    ? GetCurrentModel(SaleColorType.JustColor)
                    : GetCurrentModel(SaleColorType.OrangeColor);

                if (sailData == null)
                    return;

                m_beginnerOfferAnimator.Skeleton.SetSkin(GetCurrentBeginnerSkinName() + sailData.SkinName);
                m_beginnerOfferAnimator.Skeleton.SetSlotsToSetupPose();
                m_beginnerOfferTimerText.fontMaterial = sailData.FontStyleMaterial;
                m_currentBeginnerOfferMilestone = m_repeatTime1;
                m_eventsHolder.OnSwitchBeginnerOfferButtonAnimation(SpecialOfferStateType.ClosingSoonAnimation);
            }
            else if (timeSpan.TotalMinutes < m_repeatTime2 && m_currentBeginnerOfferMilestone != m_repeatTime2)
            {
                SaleTimeData sailData = m_isAlternativeBeginnerIconEnabled
                    ? GetCurrentModel(SaleColorType.JustColor)
                    : GetCurrentModel(SaleColorType.RedColor);

                if (sailData == null)
                    return;

                m_beginnerOfferAnimator.Skeleton.SetSkin(GetCurrentBeginnerSkinName() + sailData.SkinName);
                m_beginnerOfferAnimator.Skeleton.SetSlotsToSetupPose();
                m_beginnerOfferTimerText.fontMaterial = sailData.FontStyleMaterial;
                m_currentBeginnerOfferMilestone = m_repeatTime2;
                m_eventsHolder.OnSwitchBeginnerOfferButtonAnimation(SpecialOfferStateType.ClosingAnimation);
            }
        }

        /// <summary>
        /// Returns the first entry of that color, or null when none exists.
        /// </summary>
        private SaleTimeData GetCurrentModel(SaleColorType colorType)
        {
            return m_saleTimeWindowList.Find(it => it.SaleColorType == colorType);
        }
        
        /// <summary>
        /// A finish trigger only closes the element; the button and labels are left as they are.
        /// </summary>
        private void OnEventFinishedTrigger()
        {
            m_mapEventsSystem.CloseFinishedElement(MapEventType.BeginnerOfferEvent);
        }
    }
}
