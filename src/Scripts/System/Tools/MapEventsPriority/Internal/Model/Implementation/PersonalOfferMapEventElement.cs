/*
 * Drives the map button for the personal offer. It shows the time left, changes the button's look
 * as the end nears, and retires the button when the time runs out. Construct stores the services,
 * and Initialize subscribes to event-holder events and the button click, loads the two minute
 * thresholds and applies the regular look; Dispose removes those subscriptions. On every time tick
 * both timer texts update. For the active offer type (single or double), the Spine skin, the font
 * material and the looping clip also change as the remaining minutes cross a threshold.
 * m_currentSpecialOfferMilestone is shared by the reset and update paths so that each look is
 * applied once per stage rather than on every tick.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.ConfigContainer;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data;
using Assets.Scripts.System.Tools;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using Spine.Unity;
using TMPro;
using UI.Window.Sale;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class PersonalOfferMapEventElement : AbstractMapEventElement
    {
        /// <summary>
        /// Written into both timer texts once the countdown reaches zero.
        /// </summary>
        private const String END_TIME_TEXT = "--:--";
        /// <summary>
        /// Prefix joined with SaleTimeData.SkinName to build the skin name for the single-offer
        /// animator.
        /// </summary>
        private const String ORDINARY_OFFER_SKIN_NAME = "A";
        /// <summary>
        /// Prefix for the double-offer animator's skin name, built the same way as the single one.
        /// </summary>
        private const String DOUBLE_OFFER_SKIN_NAME = "B";
        
        [SerializeField] private Button m_personalOfferButton;
        [SerializeField] private TextMeshProUGUI m_personalOfferTimerText;
        [SerializeField] private TextMeshProUGUI m_doubleOfferTimerText;
        [SerializeField] private SkeletonGraphic m_ordinaryOfferAnimator;
        [SerializeField] private SkeletonGraphic m_doubleOfferAnimator;
        /// <summary>
        /// Searched by SaleColorType in GetCurrentModel. The first entry of a color wins, and a
        /// color with no entry leaves the current look in place.
        /// </summary>
        [SerializeField] private List<SaleTimeData> m_saleTimeWindowList;
        /// <summary>
        /// Maps each SpecialOfferStateType to the clip that SwitchPersonalOfferAnimation loops on
        /// track 1.
        /// </summary>
        [SerializeField] private SpecialOfferAnimationContainer m_offersAnimationStateTypes;
        
        private EventHolder m_eventsHolder;
        private DataBaseHolder m_dataBaseHolder;
        private GlobalConst m_globalConst;
        private PersonalOfferController m_personalOfferController;
        private AudioController m_audioController;
        private IMapsEventPriorityService m_mapEventsSystem;
        
        /// <summary>
        /// Minute threshold: below it, and still above m_repeatTime2, the orange look and
        /// closing-soon clip apply.
        /// </summary>
        private int m_repeatTime1;
        /// <summary>
        /// Lower minute threshold: below it the red look and closing clip apply.
        /// </summary>
        private int m_repeatTime2;
        /// <summary>
        /// -1 means no look applied yet, 0 means the regular look, and any other value is the
        /// threshold whose look is active.
        /// </summary>
        private int m_currentSpecialOfferMilestone = -1;
        
        private string m_commonLocalizationPath;
        private string m_daysLocalizationPath;
        private string m_daysLocalizationText;
        
        /// <summary>
        /// Called by Zenject before Initialize; the offer and audio controllers come from the
        /// ApplicationContainer singleton instead of injection.
        /// </summary>
        [Inject]
        private void Construct(EventHolder eventHolder,
                               DataBaseHolder dataBaseHolder,
                               GlobalConst globalConst,
                               IMapsEventPriorityService mapsEventPriorityService)
        {
            m_eventsHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_mapEventsSystem = mapsEventPriorityService;
            var applicationContainer = ApplicationContainer.Instance;
            m_personalOfferController = applicationContainer.PersonalOfferController;
            m_audioController = applicationContainer.AudioController;
            m_currentSpecialOfferMilestone = -1;
        }
        
        public override void Initialize()
        {
            m_commonLocalizationPath = m_globalConst.COMMON_LOCALIZATION_PATH;
            m_daysLocalizationPath = m_globalConst.DAYS_TEXT_LOCALIZATION;
            // The translation key is the common localization path followed by the days path.
            m_daysLocalizationText = I2.Loc.LocalizationManager.GetTranslation($"{m_commonLocalizationPath}{m_daysLocalizationPath}");

            // The tick event gets two handlers below: OnPersonalOfferTimeTick updates the texts
            // and UpdateCurrentSpecialOffer updates the look.
            m_eventsHolder.OnSwitchPersonalOfferButtonEvent += SwitchPersonalOfferButton;
            m_eventsHolder.OnPersonalOfferTimeTickEvent += OnPersonalOfferTimeTick;
            m_eventsHolder.OnResetSpecialOfferMapButtonEvent += ResetCurrentSpecialOffer;
            m_eventsHolder.OnPersonalOfferTimeTickEvent += UpdateCurrentSpecialOffer;
            
            m_personalOfferButton.onClick.AddListener(OnPersonalOfferButtonClick);
            
            // Thresholds must be set before the first tick, because the update methods compare the
            // remaining minutes against them.
            InitializeOffersRepeatTimers();
            // The milestone is 0 after this call, which is not above 0, so the double reset that
            // follows still runs; each reset asks for the clip of the current type only.
            ResetOrdinaryOfferLabel();
            ResetDoubleOfferLabel();
        }

        public override void UpdateElement()
        {
            // Re-evaluates visibility and restarts the timer when the offer is available.
            SwitchPersonalOfferButton();
        }

        public override void Dispose()
        {
            m_eventsHolder.OnSwitchPersonalOfferButtonEvent -= SwitchPersonalOfferButton;
            m_eventsHolder.OnPersonalOfferTimeTickEvent -= OnPersonalOfferTimeTick;
            m_eventsHolder.OnResetSpecialOfferMapButtonEvent -= ResetCurrentSpecialOffer;
            m_eventsHolder.OnPersonalOfferTimeTickEvent -= UpdateCurrentSpecialOffer;
            m_personalOfferButton.onClick.RemoveListener(OnPersonalOfferButtonClick);
        }

        private void InitializeOffersRepeatTimers()
        {
            // Debug mode swaps in the debug variants of both thresholds.
            m_repeatTime1 = ApplicationContainer.Instance.IsDebugMode ? m_globalConst.OFFERS_REPEAT_TIME_1_DEBUG : m_globalConst.OFFERS_REPEAT_TIME_1;
            m_repeatTime2 = ApplicationContainer.Instance.IsDebugMode ? m_globalConst.OFFERS_REPEAT_TIME_2_DEBUG : m_globalConst.OFFERS_REPEAT_TIME_2;
        }

        private void OnPersonalOfferTimeTick(TimeSpan span)
        {
            // Anything above 0.1 seconds counts as running. For example, 90.7 s is shown as 90
            // seconds, because the cast truncates.
            if (span.TotalSeconds > 0.1)
            {
                m_personalOfferTimerText.text = Fmt.FmtInterval((int)span.TotalSeconds);
                m_doubleOfferTimerText.text = Fmt.FmtInterval((int)span.TotalSeconds);
                return;
            }

            // At 0.1 s or less the offer is treated as ended: the button hides and the element is
            // reported finished.
            m_personalOfferButton.gameObject.SetActive(false);
            m_mapEventsSystem.CloseFinishedElement(Internal.Data.MapEventType.PersonalOfferEvent);
            m_personalOfferTimerText.text = END_TIME_TEXT;
            m_doubleOfferTimerText.text = END_TIME_TEXT;
            // With this flag at 0, later SwitchPersonalOfferButton calls keep the button hidden
            // for as long as it stays 0.
            m_dataBaseHolder.GameState.SetState(m_globalConst.PERSONAL_OFFER_WAS_SHOWN, 0);
        }

        private void SwitchPersonalOfferButton()
        {
            // The button shows only when the offer is available and this stored value is exactly
            // 1.
            var wasOfferShowed = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.PERSONAL_OFFER_WAS_SHOWN) == 1;
            var isPersonalOfferAvailable = m_personalOfferController.IsPersonalOfferAvailable();
            
            m_personalOfferButton.gameObject.SetActive(isPersonalOfferAvailable && wasOfferShowed);
            // An unavailable offer is reported finished, and no timer is started for it.
            if (isPersonalOfferAvailable == false)
            {
                m_mapEventsSystem.CloseFinishedElement(Internal.Data.MapEventType.PersonalOfferEvent);
                return;
            }
            
            // The timer starts whenever the offer is available, even when the button stays hidden
            // because the shown flag is not 1.
            m_eventsHolder.OnStartPersonalOfferTimer();
            
            SetPersonalOfferImage();
        }

        private void SwitchPersonalOfferAnimation(SpecialOfferStateType offerStateType)
        {
            // Find returns the first match, or null when no clip is configured for that state, in
            // which case nothing changes.
            var currentAnimationData = m_offersAnimationStateTypes.AnimationStatesData.Find(it => it.OfferStateType == offerStateType);
            if (currentAnimationData == null)
            {
                return;
            }

            // Any event type other than Single or Double leaves both animators as they are.
            switch (m_personalOfferController.GetCurrentEventType())
            {
                case SpecialEventOfferCountType.Single:
                    m_ordinaryOfferAnimator.AnimationState.SetAnimation(1, currentAnimationData.AnimationClip, true);
                    break;
                case SpecialEventOfferCountType.Double:
                    m_doubleOfferAnimator.AnimationState.SetAnimation(1, currentAnimationData.AnimationClip, true);
                    break;
            }
        }

        private void SetPersonalOfferImage()
        {
            // Both animators are hidden first, so only the one for the current type ends up
            // visible, or neither for any other type.
            m_ordinaryOfferAnimator.gameObject.SetActive(false);
            m_doubleOfferAnimator.gameObject.SetActive(false);
            switch (m_personalOfferController.GetCurrentEventType())
            {
                case SpecialEventOfferCountType.Single:
                    m_ordinaryOfferAnimator.gameObject.SetActive(true);
                    break;
                case SpecialEventOfferCountType.Double:
                    m_doubleOfferAnimator.gameObject.SetActive(true);
                    break;
            }
        }

        private void OnPersonalOfferButtonClick()
        {
            m_audioController.PlaySound(m_globalConst.BUTTON_CLICK);
            // Plays the click sound, then asks the event holder to show the offer.
            m_eventsHolder.ShowPersonalOfferIfNeeded();
        }
        
        /// <summary>
        /// Only the reset for the active offer type runs. The milestone is cleared first, so the
        /// regular look is applied again even after a countdown threshold has been passed.
        /// </summary>
        private void ResetCurrentSpecialOffer()
        {
            m_currentSpecialOfferMilestone = -1;
            switch (m_personalOfferController.GetCurrentEventType())
            {
                case SpecialEventOfferCountType.Single:
                    ResetOrdinaryOfferLabel();
                    break;
                case SpecialEventOfferCountType.Double:
                    ResetDoubleOfferLabel();
                    break;
            }
        }
        
        /// <summary>
        /// Runs on each tick after OnPersonalOfferTimeTick; other event types do nothing.
        /// </summary>
        private void UpdateCurrentSpecialOffer(TimeSpan span)
        {
            switch (m_personalOfferController.GetCurrentEventType())
            {
                case SpecialEventOfferCountType.Single:
                    UpdateOrdinaryOfferLabel(span);
                    break;
                case SpecialEventOfferCountType.Double:
                    UpdateDoubleOfferLabel(span);
                    break;
            }
        }

        private void ResetOrdinaryOfferLabel()
        {
            // Skips while a threshold look is active. ResetCurrentSpecialOffer sets -1 beforehand,
            // so a call from it always passes this check.
            if (m_currentSpecialOfferMilestone > 0)
            {
                return;
            }
            
            var currentModel = GetCurrentModel(SaleColorType.JustColor);
            if (currentModel == null)
            {
                return;
            }
            
            m_ordinaryOfferAnimator.Skeleton.SetSkin($"{ORDINARY_OFFER_SKIN_NAME}{currentModel.SkinName}");
            m_ordinaryOfferAnimator.Skeleton.SetSlotsToSetupPose();
            m_personalOfferTimerText.fontMaterial = currentModel.FontStyleMaterial;
            
            // Marks the regular look; a later tick below a threshold then replaces it.
            m_currentSpecialOfferMilestone = 0;
            SwitchPersonalOfferAnimation(SpecialOfferStateType.RegularAnimation);
        }
        
        private void UpdateOrdinaryOfferLabel(TimeSpan timeSpan)
        {
            // Example with thresholds 60 and 10: 45 minutes left gives orange, and 5 minutes gives
            // red. The milestone check makes each look apply once. At exactly 60 or exactly 10
            // minutes, neither branch matches.
            if (timeSpan.TotalMinutes < m_repeatTime1
                && timeSpan.TotalMinutes > m_repeatTime2
                && m_currentSpecialOfferMilestone != m_repeatTime1)
            {
                var currentModel = GetCurrentModel(SaleColorType.OrangeColor);
                if (currentModel == null)
                {
                    // If the color model is missing, the milestone is not updated, so the same
                    // branch is tried again on the next tick.
                    return;
                }
                
                m_ordinaryOfferAnimator.Skeleton.SetSkin($"{ORDINARY_OFFER_SKIN_NAME}{currentModel.SkinName}");
                m_ordinaryOfferAnimator.Skeleton.SetSlotsToSetupPose();
                m_personalOfferTimerText.fontMaterial = currentModel.FontStyleMaterial;
                
                m_currentSpecialOfferMilestone = m_repeatTime1;
                SwitchPersonalOfferAnimation(SpecialOfferStateType.ClosingSoonAnimation);
            }
            else if (timeSpan.TotalMinutes < m_repeatTime2
                     && m_currentSpecialOfferMilestone != m_repeatTime2)
            {
                // Reached below m_repeatTime2 minutes. In the orange band this branch cannot
                // match, because the remaining minutes are still above m_repeatTime2.
                var currentModel = GetCurrentModel(SaleColorType.RedColor);
                if (currentModel == null)
                {
                    return;
                }
                
                m_ordinaryOfferAnimator.Skeleton.SetSkin($"{ORDINARY_OFFER_SKIN_NAME}{currentModel.SkinName}");
                m_ordinaryOfferAnimator.Skeleton.SetSlotsToSetupPose();
                m_personalOfferTimerText.fontMaterial = currentModel.FontStyleMaterial;
                
                // Storing the threshold value stops this branch from re-running on later ticks
                // below m_repeatTime2.
                m_currentSpecialOfferMilestone = m_repeatTime2;
                SwitchPersonalOfferAnimation(SpecialOfferStateType.ClosingAnimation);
            }
        }
        
        /// <summary>
        /// Same steps as the ordinary reset, but applied to the double animator with the "B" prefix
        /// and the double timer text.
        /// </summary>
        private void ResetDoubleOfferLabel()
        {
            if (m_currentSpecialOfferMilestone > 0)
            {
                return;
            }
            
            var currentModel = GetCurrentModel(SaleColorType.JustColor);
            if (currentModel == null)
            {
                return;
            }
            
            m_doubleOfferAnimator.Skeleton.SetSkin($"{DOUBLE_OFFER_SKIN_NAME}{currentModel.SkinName}");
            m_doubleOfferAnimator.Skeleton.SetSlotsToSetupPose();
            m_doubleOfferTimerText.fontMaterial = currentModel.FontStyleMaterial;
            
            m_currentSpecialOfferMilestone = 0;
            SwitchPersonalOfferAnimation(SpecialOfferStateType.RegularAnimation);
        }

        /// <summary>
        /// Mirrors UpdateOrdinaryOfferLabel for the double animator and its timer text, with the
        /// same thresholds and milestone.
        /// </summary>
        private void UpdateDoubleOfferLabel(TimeSpan timeSpan)
        {
            if (timeSpan.TotalMinutes < m_repeatTime1
                && timeSpan.TotalMinutes > m_repeatTime2
                && m_currentSpecialOfferMilestone != m_repeatTime1)
            {
                var currentModel = GetCurrentModel(SaleColorType.OrangeColor);
                if (currentModel == null)
                {
                    return;
                }
                
                m_doubleOfferAnimator.Skeleton.SetSkin($"{DOUBLE_OFFER_SKIN_NAME}{currentModel.SkinName}");
                m_doubleOfferAnimator.Skeleton.SetSlotsToSetupPose();
                m_doubleOfferTimerText.fontMaterial = currentModel.FontStyleMaterial;
                
                m_currentSpecialOfferMilestone = m_repeatTime1;
                SwitchPersonalOfferAnimation(SpecialOfferStateType.ClosingSoonAnimation);
            }
            else if (timeSpan.TotalMinutes < m_repeatTime2
                     && m_currentSpecialOfferMilestone != m_repeatTime2)
            {
                var currentModel = GetCurrentModel(SaleColorType.RedColor);
                if (currentModel == null)
                {
                    return;
                }
                
                m_doubleOfferAnimator.Skeleton.SetSkin($"{DOUBLE_OFFER_SKIN_NAME}{currentModel.SkinName}");
                m_doubleOfferAnimator.Skeleton.SetSlotsToSetupPose();
                m_doubleOfferTimerText.fontMaterial = currentModel.FontStyleMaterial;
                
                m_currentSpecialOfferMilestone = m_repeatTime2;
                SwitchPersonalOfferAnimation(SpecialOfferStateType.ClosingAnimation);
            }
        }

        private SaleTimeData GetCurrentModel(SaleColorType colorType)
        {
            // Returns the first entry with the given color, or null when none matches.
            return m_saleTimeWindowList.Find(it => it.SaleColorType == colorType);
        }
    }
}
