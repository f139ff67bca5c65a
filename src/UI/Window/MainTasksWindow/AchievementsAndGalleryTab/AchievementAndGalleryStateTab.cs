/*
 * Runs a two-tab panel that switches between an achievements view and a gallery view through a
 * nested StarbuildingStateMachine. InitializeState builds that machine once and wires the two
 * buttons. Enter then selects the achievements tab, and Exit tells the nested machine to leave
 * every state. Each button handler enters its controller on the nested machine, plays the click
 * sound, records the selected tab in m_isFirstTab, and refreshes the header objects and label
 * materials from that flag. InitializeState must run before Enter, because the handlers use the
 * machine without a null check.
 */
using Assets.Scripts.System.Application;
using TMPro;
using UI.Window.MainTasksWindow.AchievementsAndGalleryTab.AhievementsController;
using UI.Window.MainTasksWindow.AchievementsAndGalleryTab.GalleryController;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab
{
    public class AchievementAndGalleryStateTab : SbTabState
    {
        [Header("Tab Controllers"), SerializeField]
        private AchievementsStateController m_achievementStateController;
        [SerializeField] private GalleryStateController m_galleryStateController;

        [Header("Window Content"), SerializeField]
        private GameObject m_achievementHeaderTab;
        [SerializeField] private GameObject m_achievementContentHolder;
        [SerializeField] private GameObject m_galleryHeaderTab;
        [SerializeField] private Button m_achievementsButton;
        [SerializeField] private Button m_galleryButton;
        [SerializeField] private TextMeshProUGUI m_achievementText;
        [SerializeField] private TextMeshProUGUI m_galleryText;

        [Header("Font Materials"), SerializeField]
        private Material m_activeFontMaterial;
        [SerializeField] private Material m_inActiveFontMaterial;

        private StarbuildingStateMachine m_stateMachine;
        /// <summary>
        /// True while the achievements tab is selected and false for the gallery; the header and
        /// font updates read only this flag.
        /// </summary>
        private bool m_isFirstTab;

        public override void InitializeState()
        {
            base.InitializeState();
            RegisterStateMachine();
        }

        public override void Enter()
        {
            base.Enter();
            InitializeFirstTab();
        }

        public override void Exit()
        {
            base.Exit();
            // The null-conditional lets Exit run even if InitializeState never created the
            // machine.
            m_stateMachine?.ExitAllStates();
        }

        private void RegisterStateMachine()
        {
            // Returning here on repeat calls also keeps InitializeButtons from adding a second
            // listener to each button.
            if (m_stateMachine != null) return;

            m_stateMachine = new StarbuildingStateMachine();

            // Both controllers are registered and initialized here, before either tab can be
            // entered.
            m_stateMachine.RegisterNewState(m_achievementStateController);
           m_stateMachine.InitializeState(m_achievementStateController);

            m_stateMachine.RegisterNewState(m_galleryStateController);
            m_stateMachine.InitializeState(m_galleryStateController);

            InitializeButtons();
        }

        private void InitializeButtons()
        {
            m_achievementsButton.onClick.AddListener(OnAchievementsButtonClick);
            m_galleryButton.onClick.AddListener(OnGalleryButtonClick);
        }

        private void InitializeFirstTab()
        {
            // Opening the panel lands on achievements unless the achievements content holder is
            // already active.
            OnAchievementsButtonClick();
        }

        private void OnAchievementsButtonClick()
        {
            // An active achievements holder means that tab is already showing, so entering it
            // again and the click sound are skipped.
            if (m_achievementContentHolder.activeSelf)
            {
                return;
            }
            
            m_stateMachine.Enter<AchievementsStateController>();
            ApplicationContainer.Instance.AudioController.OnButtonClickSound();

            // Like the gallery path, this one refreshes the header and font after setting
            // the flag.
            m_isFirstTab = true;
            UpdateTabHeader();
            UpdateHeaderFont();
        }

        private void OnGalleryButtonClick()
        {
            m_stateMachine.Enter<GalleryStateController>();
            ApplicationContainer.Instance.AudioController.OnButtonClickSound();
            
            m_isFirstTab = false;
            UpdateTabHeader();
            UpdateHeaderFont();
        }

        private void UpdateTabHeader()
        {
            // Exactly one header object is left active, chosen only by the flag set in the click
            // handlers.
            if (m_isFirstTab)
            {
                m_achievementHeaderTab.SetActive(true);
                m_galleryHeaderTab.SetActive(false);
            }
            else
            {
                m_galleryHeaderTab.SetActive(true);
                m_achievementHeaderTab.SetActive(false);
            }
        }

        private void UpdateHeaderFont()
        {
            // The active material goes to the selected tab's label and the inactive one to the
            // other, so one label at a time looks highlighted.
            if (m_isFirstTab)
            {
                m_achievementText.fontMaterial = m_activeFontMaterial;
                m_galleryText.fontMaterial = m_inActiveFontMaterial;
            }
            else
            {
                m_galleryText.fontMaterial = m_activeFontMaterial;
                m_achievementText.fontMaterial = m_inActiveFontMaterial;
            }
        }
    }
}
