/*
 * Drives the Wheel of Fortune button on the map: it shows or hides the button, switches between a
 * free-spin look and a greyed cooldown look with a timer, and opens the wheel popup on click.
 * Zenject fills the dependencies through Construct. Initialize subscribes to the event holder and
 * button clicks, and Dispose removes the same handlers, so the two must stay paired. Visibility
 * depends on whether the wheel tutorial key exists, the always-on feature flag, completed levels
 * and the last ad try time stored in game state, which matches the rule in
 * MapEventsConditionHandler.
 */
using System;
using System.Globalization;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Assets.Scripts.System.WheelOfFortune;
using DG.Tweening;
using DG.Tweening.Core;
using JetBrains.Annotations;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class WheelOfFortuneMapEventElement : AbstractMapEventElement
    {
        private const string END_TIME_TEXT = "--:--";
        private const int HOURS_IN_DAY_COUNT = 24;

        [SerializeField] private GameObject m_mapWofButtonObject;
        [SerializeField] private Button m_wofButton;
        [SerializeField] private Button m_wofTutorButton;
        [SerializeField] private Image m_wofButtonImage;
        [SerializeField] private Image m_wofAdLabelImage;
        [SerializeField] private TextMeshProUGUI m_wofFreeLabelText;
        [SerializeField] private TextMeshProUGUI m_wofTimerLabelText;
        /// <summary>
        /// Applied to the button and ad label during the cooldown, and cleared back to null when
        /// the wheel is ready.
        /// </summary>
        [SerializeField] private Material m_bwImageMaterial;

        [Header("Spine")]
        [SerializeField] private GameObject m_animatedWheelSpine;

        private EventHolder m_eventsHolder;
        private DataBaseHolder m_dataBaseHolder;
        private FeatureConfigManager m_featureConfigManager;
        private IPopupShowController m_popupShowController;
        private GlobalConst m_globalConst;

        /// <summary>
        /// Method injection, run when the prefab is instantiated through the Zenject container.
        /// </summary>
        [Inject]
        private void Construct(
            [NotNull] EventHolder eventHolder,
            [NotNull] DataBaseHolder dataBaseHolder,
            [NotNull] FeatureConfigManager featureConfigManager,
            [NotNull] IPopupShowController popupShowController,
            [NotNull] GlobalConst globalConst)
        {
            m_eventsHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
            m_popupShowController = popupShowController;
            m_globalConst = globalConst;
        }
        
        public override void Initialize()
        {
            m_eventsHolder.OnSwitchWOFButtonIngamePanelEvent += SwitchWofButton;
            m_eventsHolder.OnLoadingScreenFinishEvent += OnLoadingFinished;
            m_eventsHolder.OnWOFTimeTickEvent += WOFTimeTick;
            m_eventsHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
            m_wofButton.onClick.AddListener(OnWOFButtonClick);
            m_wofTutorButton.onClick.AddListener(OnWOFButtonClick);
        }

        public override void UpdateElement() => 
            SwitchWofButton();

        public override void Dispose()
        {
            m_eventsHolder.OnSwitchWOFButtonIngamePanelEvent -= SwitchWofButton;
            m_eventsHolder.OnLoadingScreenFinishEvent -= OnLoadingFinished;
            m_eventsHolder.OnWOFTimeTickEvent -= WOFTimeTick;
            m_eventsHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
            m_wofButton.onClick.RemoveListener(OnWOFButtonClick);
            m_wofTutorButton.onClick.RemoveListener(OnWOFButtonClick);
        }
        
        //Private methods------------------

        private void OnWOFButtonClick()
        {
            // The popup opens first; the tutorial trigger below fires only while the tutorial key
            // does not hold 1.
            m_popupShowController.ShowPopup(PopupType.WOF, null);
            if (m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_WOF, 0) == 1)
            {
                return;
            }
            var controller = new WheelOfFortuneController();
            // Free state means either a free try or stored free spins; this picks which tutorial
            // trigger is sent.
            bool isFreeTryAvailable = controller.FreeTryAvailable() || controller.HasFreeSpinsAvailable();
            MapWheelOfFortuneTutorialTrigger(isFreeTryAvailable);
        }

        private void MapWheelOfFortuneTutorialTrigger(bool isFreeTryAvailable)
        {
            m_eventsHolder.TutorialTriggered(
                isFreeTryAvailable
                    ? TutorialTriggerType.WOF_CLICK_FREE_BTN
                    : TutorialTriggerType.WOF_CLICK_AD_BTN,
                m_globalConst.TUTORIAL_KEY_WOF);
        }
        
        private void OnLoadingFinished(bool isAnimated)
        {
            // A stored value of -1, or no key at all, means there is no unfinished spin animation
            // to resume.
            if (m_dataBaseHolder.GameState.HasKey(m_globalConst.WOF_ANIM_STATE) && m_dataBaseHolder.GameState.GetStateFloatValue(m_globalConst.WOF_ANIM_STATE, -1f) != -1f) //Open popup if not completed
            {
                m_popupShowController.ShowPopup(PopupType.WOF, null);
            }
        }
        
        private void SwitchWofButton()
        {
            // The button stays hidden until the wheel tutorial key exists, whatever value it
            // holds.
            if (!HasTutorialFinished())
            {
                m_mapWofButtonObject.SetActive(false);
                return;
            }
            
            // The tutorial copy of the button is hidden once the tutorial is finished;
            // SwitchTutorialObjects shows it during step 0.
            m_wofTutorButton.gameObject.SetActive(false);
            if (m_featureConfigManager.Config.IsEnableWhealOfFortune)
            {
                SwitchAlwaysActiveWOFButton();
            }
            else
            {
                SwitchNormalWOFButton();
            }
        }

        private void SwitchNormalWOFButton()
        {
            bool result = DateTime.TryParse(
                m_dataBaseHolder.GameState.GetStateStringValue(m_globalConst.LAST_AD_TRY_KEY),
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out DateTime lastAdTryDate);

            // The button is hidden first and shown again only if the 24-hour cooldown has passed
            // and enough levels are complete; an unparsable date counts as long past.
            m_mapWofButtonObject.SetActive(false);
            
            if (DateTime.UtcNow - lastAdTryDate >= TimeSpan.FromHours(HOURS_IN_DAY_COUNT) && m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_globalConst.WOF_ACTIVE_LEVEL)
            {
                m_mapWofButtonObject.SetActive(true);
            }
            var controller = new WheelOfFortuneController();
            bool isFreeTryAvailable = controller.FreeTryAvailable() || controller.HasFreeSpinsAvailable();
            // The ad label and the free label both follow free-try availability in this mode.
            m_wofAdLabelImage.gameObject.SetActive(isFreeTryAvailable);
            m_wofFreeLabelText.gameObject.SetActive(isFreeTryAvailable);
        }
        
        private void SwitchAlwaysActiveWOFButton()
        {
            if (m_dataBaseHolder.LevelDataController.GetLevelCountComplete() < m_globalConst.WOF_ACTIVE_LEVEL)
            {
                m_mapWofButtonObject.SetActive(false);
                return;
            }
            
            m_mapWofButtonObject.SetActive(true);
            // Cooldown in seconds, read from the feature config.
            float resloskyaTimout = m_featureConfigManager.Config.CuldaunADSWoF;
            
            bool result = DateTime.TryParse(
                m_dataBaseHolder.GameState.GetStateStringValue(m_globalConst.LAST_AD_TRY_KEY),
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out DateTime lastAdTryDate);

            // Remaining cooldown time. Example: a 3600-second cooldown with the last try 600
            // seconds ago gives 3000 seconds, so the greyed branch runs.
            var tick = (lastAdTryDate + TimeSpan.FromSeconds(resloskyaTimout)) - DateTime.UtcNow;
            // The 0.1-second margin treats tiny positive remainders as finished.
            if (tick.TotalSeconds > 0.1)
            {
                m_animatedWheelSpine.SetActive(false);
                m_wofButtonImage.material = m_bwImageMaterial;
                m_wofAdLabelImage.material = m_bwImageMaterial;
                m_wofTimerLabelText.gameObject.SetActive(true);
                m_wofFreeLabelText.gameObject.SetActive(false);
                m_wofTimerLabelText.text = Fmt.FmtInterval((int)tick.TotalSeconds, false, true);
                // Hands the remaining time and this method itself to the event holder; the time
                // ticks are handled by WOFTimeTick.
                m_eventsHolder.OnStartWOFTimeTick(tick, SwitchAlwaysActiveWOFButton);
            }
            else
            {
                // Ready state: the animation comes back, the normal materials are restored and the
                // free label shows even when no free try is available.
                m_animatedWheelSpine.SetActive(true);
                m_wofButtonImage.material = null;
                m_wofAdLabelImage.material =  null;
                var controller = new WheelOfFortuneController();
                bool isFreeTryAvailable = controller.FreeTryAvailable() || controller.HasFreeSpinsAvailable();
                m_wofAdLabelImage.gameObject.SetActive(isFreeTryAvailable);
                m_wofFreeLabelText.gameObject.SetActive(true);
                m_wofTimerLabelText.gameObject.SetActive(false);
            }
        }
        
        private void WOFTimeTick(TimeSpan span)
        {
            // Ticks at or below 0.1 seconds leave the last shown text in place.
            if (span.TotalSeconds > 0.1)
            {
                m_wofTimerLabelText.text = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
            }
        }
        
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if (name == m_globalConst.TUTORIAL_KEY_WOF)
            {
                if (!isActive)
                {
                    return;
                }
                // Only activation events for the wheel tutorial key are handled; deactivation is
                // ignored.
                if (index == 0) // First WoF Click - focus on button.
                {
                    m_eventsHolder.OnInGamePanelElementsInstantMove(0);
                    m_wofTutorButton.gameObject.SetActive(true);
                    m_eventsHolder.TutorialHighliteObjectsUI(new global::System.Collections.Generic.List<Transform>{m_wofTutorButton.transform});
                }
                else
                {
                    // Any later step returns to the real button and hides the tutorial copy.
                    m_wofButton.gameObject.SetActive(true);
                    m_wofTutorButton.gameObject.SetActive(false);
                }
                
            }
        }
        
        private bool HasTutorialFinished()
        {
            // Only the key's presence is checked, not its value, unlike the check against 1 in
            // OnWOFButtonClick.
            return m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_WOF);
        }
    }
}
