/*
 * Defines two inspector-filled data holders for the map screen. CrownCollectViewModel gathers the
 * crown progress slider, an animated progress bar, the reward chest and its tip pieces, and two
 * fixed limits. MapViewModel gathers the map's navigation and feature buttons, cup-event and
 * season texts, side event holders and content counters, and nests one CrownCollectViewModel as a
 * serialized field. Neither class runs logic: Unity fills the fields from the owning component's
 * saved data, and other code reads them, or in some cases swaps them, through the properties.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Spine_Elements.CrownCollectController;
using Scripts.System.Tools.ContentOperations.UI;
using TMPro;
using UI.Window.MainTasksWindow.GiftTip;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Models.MapModels
{
    /// <summary>
    /// [Serializable] is what lets this class be shown and saved as a nested field inside
    /// MapViewModel; without it Unity would skip m_crownCollectViewModel.
    /// </summary>
    [Serializable]
    public class CrownCollectViewModel
    {
        [SerializeField] 
        private GameObject m_crownCollectPanelHolder;
        [SerializeField] 
        private GameObject m_spawnObjectHolder;

        [Header("Slider")] 
        [SerializeField]
        private RectTransform m_progressBarSliderRect;
        [SerializeField] 
        private GameObject m_leftSliderEdge;
        [SerializeField] 
        private GameObject m_rightSliderEdge;
        [SerializeField] 
        private Button m_sliderButton;
        [SerializeField] 
        private TextMeshProUGUI m_currentCrownsText;
        /// <summary>
        /// The 1 second default, like the one on m_tipDisplayDuration, applies only until the field
        /// is saved; the inspector value replaces it afterwards.
        /// </summary>
        [SerializeField]
        private float m_progressBarFillDuration = 1f;

        [Header("Animated Crown Progress Bar")] 
        [SerializeField] 
        private AnimatedCrownCollectController m_animatedProgressBar;

        [Header("Reward Chest")] 
        [SerializeField]
        private GameObject m_starEndFlyPosition;
        [SerializeField] 
        private Button m_rewardChestButton;
        [SerializeField] 
        private GameObject m_rewardsTipHolder;
        [SerializeField]
        private float m_tipDisplayDuration = 1f;
        [SerializeField] 
        private GameObject m_animatedChestPrefab;
        /// <summary>
        /// Starts as an empty list, so it is not null even before Unity deserializes it.
        /// TipRewardsList returns this same list, so changes made through it edit the stored
        /// rewards.
        /// </summary>
        [SerializeField] 
        private List<GiftTipReward> m_tipRewardsList = new List<GiftTipReward>();

        [SerializeField] 
        private GameObject m_animatedStarParticleObject;

        //view holder
        public GameObject CrownCollectPanelHolder => m_crownCollectPanelHolder;
        public GameObject SpawnObjectHolder => m_spawnObjectHolder;
        
        public RectTransform ProgressBarSliderRect => m_progressBarSliderRect;
        public GameObject LeftSliderEdge => m_leftSliderEdge;
        public GameObject RightSliderEdge => m_rightSliderEdge;
        public Button SliderButton => m_sliderButton;
        public TextMeshProUGUI CurrentCrownsText => m_currentCrownsText;
        
        public float ProgressBarFillDuration => m_progressBarFillDuration;

        public AnimatedCrownCollectController AnimatedProgressBar => m_animatedProgressBar;

        public GameObject StarEndFlyPosition => m_starEndFlyPosition;
        public Button RewardChestButton => m_rewardChestButton;
        public GameObject RewardsTipHolder => m_rewardsTipHolder;
        public float TipDisplayDuration => m_tipDisplayDuration;
        public GameObject AnimatedChestPrefab => m_animatedChestPrefab;

        /// <summary>
        /// Public readonly fields are not serialized by Unity, so these two limits keep their
        /// initializer values of 261 and 12 and cannot be tuned in the inspector. Changing them
        /// requires editing this code.
        /// </summary>
        public readonly float MAX_PROGRESS_BAR_WIDTH = 261f;
        public List<GiftTipReward> TipRewardsList => m_tipRewardsList;
        public readonly int MAX_CROWNS_COUNT = 12;
        public GameObject AnimatedStarParticleObject => m_animatedStarParticleObject;
    }

    /// <summary>
    /// Also [Serializable] and not a MonoBehaviour, so it exists only as a nested field of
    /// whichever component declares it and cannot be added to a GameObject by itself.
    /// </summary>
    [Serializable]
    public class MapViewModel
    {
        [Header("Button Components")] 
        [SerializeField] 
        private Button m_leftMapButton;
        [SerializeField] 
        private Button m_rightMapButton;
        [SerializeField] 
        private Button m_mapTasksButton;
        [SerializeField] 
        private Button m_mapStarBuildingButton;
        [SerializeField] 
        private Button m_mapPuzzleButton;

        /// <summary>
        /// Of the four cup and season buttons, all but m_cupScoreFinalizeButton have setters, so
        /// that finalize button cannot be swapped from code.
        /// </summary>
        [SerializeField] 
        private Button m_seasonBtn;
        [SerializeField] 
        private Button m_cupEventEntryButton;
        [SerializeField] 
        private Button m_cupPlayButton;
        [SerializeField] 
        private Button m_cupScoreFinalizeButton;
        
        [Header("Text Components")] 
        [SerializeField] 
        private TextMeshProUGUI m_cupsEventTimerText;
        /// <summary>
        /// Unlike the other three texts here, this one is read-only through its property.
        /// </summary>
        [SerializeField] 
        private TextMeshProUGUI m_cupsEventScoreCountTimerText;
        [SerializeField] 
        private TextMeshProUGUI m_cupsCurrentLevelText;
        [SerializeField] 
        private TextMeshProUGUI m_seasonNumberText;

        [Header("Object Components")] 
        [SerializeField] 
        private Transform m_topLeftPanel;
        [SerializeField]
        private GameObject m_currentChapterObject;

        /// <summary>
        /// Holders on the left and right of the map for event panels, exposed read-only.
        /// </summary>
        [Header("Map Events Holders")] 
        [SerializeField] 
        private RectTransform m_leftEventsPanelHolder;
        [SerializeField]
        private RectTransform m_rightEventsPanelHolder;

        /// <summary>
        /// A nested serialized model whose fields appear under this header in the inspector. The
        /// read-only CrownCollectViewModel property returns this same instance, so every caller
        /// shares its state.
        /// </summary>
        [Header("Crown Collect Panel")] 
        [SerializeField] 
        private CrownCollectViewModel m_crownCollectViewModel;

        /// <summary>
        /// Counter elements for the Sb and puzzle content, both read-only.
        /// </summary>
        [Header("Content Counters")] 
        [SerializeField] 
        private ContentOperationsUIElement m_sbContentCounter;
        [SerializeField] 
        private ContentOperationsUIElement m_puzzleContentCounter;
        
        /// <summary>
        /// A setter replaces only the reference held in this model. Code that already read the old
        /// button keeps it, and listeners added to the old button are not moved to the new one.
        /// </summary>
        public Button LeftMapButton
        {
            get => m_leftMapButton;
            set => m_leftMapButton = value;
        }

        public Button RightMapButton
        {
            get => m_rightMapButton;
            set => m_rightMapButton = value;
        }

        public Button MapTasksButton
        {
            get => m_mapTasksButton;
            set => m_mapTasksButton = value;
        }

        public Button MapStarBuildingButton
        {
            get => m_mapStarBuildingButton;
            set => m_mapStarBuildingButton = value;
        }

        public Button MapPuzzleButton
        {
            get => m_mapPuzzleButton;
            set => m_mapPuzzleButton = value;
        }

        public Button SeasonBtn
        {
            get => m_seasonBtn;
            set => m_seasonBtn = value;
        }

        public Button CupEventEntryButton
        {
            get => m_cupEventEntryButton;
            set => m_cupEventEntryButton = value;
        }

        public Button CupPlayButton
        {
            get => m_cupPlayButton;
            set => m_cupPlayButton = value;
        }

        public Button CupScoreFinalizeButton => m_cupScoreFinalizeButton;

        public TextMeshProUGUI CupsEventTimerText
        {
            get => m_cupsEventTimerText;
            set => m_cupsEventTimerText = value;
        }

        public TextMeshProUGUI CupsEventScoreCountTimerText => m_cupsEventScoreCountTimerText;

        public TextMeshProUGUI CupsCurrentLevelText
        {
            get => m_cupsCurrentLevelText;
            set => m_cupsCurrentLevelText = value;
        }

        public TextMeshProUGUI SeasonNumberText
        {
            get => m_seasonNumberText;
            set => m_seasonNumberText = value;
        }

        public Transform TopLeftPanel
        {
            get => m_topLeftPanel;
            set => m_topLeftPanel = value;
        }

        public GameObject CurrentChapterObject
        {
            get => m_currentChapterObject;
            set => m_currentChapterObject = value;
        }

        public RectTransform LeftEventsPanelHolder => m_leftEventsPanelHolder;
        public RectTransform RightEventsPanelHolder => m_rightEventsPanelHolder;

        public CrownCollectViewModel CrownCollectViewModel => m_crownCollectViewModel;

        public ContentOperationsUIElement SbContentCounter => m_sbContentCounter;

        public ContentOperationsUIElement PuzzleContentCounter => m_puzzleContentCounter;
    }
}
