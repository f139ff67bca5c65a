/*
 * Holds the menu-side UI references shared across the game, map, star-building, common and puzzle
 * panels. These cover their DOTween animation components, the menu and star buttons, chapter and
 * star texts, energy and crystal counters with their purchase buttons, fly prefabs, glow effects
 * and reward VFX objects. Most fields are serialized and filled by Unity from the embedding
 * component. AllPanelAnimations, the open-after-loading flag and the hidden flag are plain runtime
 * state that starts empty or false and changes only through setters. Like the level model it has
 * no logic, so any ordering lives in the code that reads and writes it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace UI.Panel.InGamePanel.Models
{
    /// <summary>
    /// Unity matches saved values by field name, so renaming any SerializeField field here loses
    /// its stored assignment.
    /// </summary>
    [Serializable]
    public class CommonMenuViewModel
    {

        /// <summary>
        /// Auto-properties are not serialized by Unity, so this list starts empty on every load and
        /// holds only what code adds at runtime; the initializer keeps it non-null, and the setter
        /// can swap in a different list that all readers then share.
        /// </summary>
        public List<DOTweenAnimation> AllPanelAnimations { get; set; } = new List<DOTweenAnimation>();

        [SerializeField]
        private Transform m_inGamePanelRootTransform;

        /// <summary>
        /// Each panel reference is a DOTweenAnimation component rather than a GameObject, so
        /// callers get the tween configured in the inspector and reach the panel object through its
        /// gameObject.
        /// </summary>
        [Header("General Panels")]

        [SerializeField]
        private DOTweenAnimation m_gamePanel;

        [SerializeField]
        private DOTweenAnimation m_starBuildingPanel;

        [SerializeField]
        private DOTweenAnimation m_mapPanel;

        [SerializeField]
        private DOTweenAnimation m_commonPanel;

        [SerializeField]
        private DOTweenAnimation m_puzzlePanel;

        [Header("Button Objects")]

        [SerializeField]
        private Button m_buttonMenu;

        [SerializeField]
        private Button m_starsCountButton;

        [Header("Text Objects")]
        [SerializeField]
        private TextMeshProUGUI m_currentChapterText;
        [SerializeField]
        private TextMeshProUGUI m_starCountText;

        [Header("General Objects")]

        [SerializeField]
        private GameObject m_tutorialPanelObject;

        [Header("Energy")]

        [SerializeField]
        private Image m_infinityEnergySign;

        [SerializeField]
        private TextMeshProUGUI m_energyCount;
        
        [SerializeField]
        private Button m_buyEnergyButton;
        
        [SerializeField]
        private Button m_toggleEnergyViewButton;
        
        /// <summary>
        /// The default of 0.4 applies only where no value is stored, and
        /// RewardOnMapAnimationDuration exposes it read-only, so it can only be changed through the
        /// inspector, not by code at runtime.
        /// </summary>
        [SerializeField]
        private float m_rewardOnMapAnimationDuration = 0.4f;
        
        [SerializeField]
        private RectTransform m_energyProgressRect;
        
        [SerializeField]
        private Transform m_energyCounterPosition;

        /// <summary>
        /// The animated energy, crystal, crystal reward and booster prefabs each have a setter, so
        /// a caller can swap which asset is stored; the glow objects and particle systems have
        /// read-only properties.
        /// </summary>
        [SerializeField]
        private GameObject m_animatedEnergyPrefab;

        [SerializeField]
        private GameObject m_energyGlowEffect;

        [SerializeField]
        private ParticleSystem m_energyGlowParticleEffect;

        [Header("Crystals")]

        [SerializeField]
        private TextMeshProUGUI m_crystalCount;

        [SerializeField]
        private Transform m_crystalCounterPosition;

        [SerializeField]
        private Button m_buyCrystalButton;

        [SerializeField]
        private GameObject m_animatedCrystalPrefab;

        [SerializeField]
        private GameObject m_animatedCrystalRewardPrefab;

        [SerializeField]
        private GameObject m_crystalGlowEffect;

        [SerializeField]
        private ParticleSystem m_crystalGlowParticleEffect;
        [Header("Boosters")]

        [SerializeField]
        private GameObject m_animatedBoosterPrefab;

        [SerializeField]
        private Transform m_BoosterPosition;

        [Header("Reward VFX Settings")]
        [SerializeField] 
        private GameObject m_crystalFlyVFXObject;

        [SerializeField] 
        private GameObject m_energyFlyVFXObject;

        [SerializeField]
        private GameObject m_boosterFlyVFXObject;

        /// <summary>
        /// This field is private and not marked SerializeField, so Unity never saves it; it is
        /// false on each new or loaded instance until OpenSbWindowAfterLoading is set.
        /// </summary>
        private bool m_openSBWindowAfterLoading;

        /// <summary>
        /// PanelsHidden follows the same runtime-only rule: it starts false and records nothing by
        /// itself, changing only when a caller assigns it.
        /// </summary>
        private bool m_panelsHidden;
        public Transform InGamePanelRootTransform { 
            get => m_inGamePanelRootTransform; set => m_inGamePanelRootTransform = value; }

        public TextMeshProUGUI StarCountText { get => m_starCountText; set => m_starCountText = value; }

        public DOTweenAnimation GamePanelTween { get => m_gamePanel; set => m_gamePanel = value; }
        public DOTweenAnimation StarBuildingPanelTween { get => m_starBuildingPanel; set => m_starBuildingPanel = value; }
        public DOTweenAnimation MapPanelTween { get => m_mapPanel; set => m_mapPanel = value; }
        public DOTweenAnimation CommonPanelTween { get => m_commonPanel; set => m_commonPanel = value; }
        public DOTweenAnimation PuzzlePanelTween { get => m_puzzlePanel; set => m_puzzlePanel = value; }
        public Button ButtonMenu { get => m_buttonMenu; set => m_buttonMenu = value; }
        public Button StarsCountButton { get => m_starsCountButton; set => m_starsCountButton = value; }
        public TextMeshProUGUI CurrentChapterText { get => m_currentChapterText; set => m_currentChapterText = value; }
        public GameObject TutorialPanelObject { get => m_tutorialPanelObject; set => m_tutorialPanelObject = value; }
        public Image InfinityEnergySign { get => m_infinityEnergySign; set => m_infinityEnergySign = value; }
        public TextMeshProUGUI EnergyCount { get => m_energyCount; set => m_energyCount = value; }
        public Button BuyEnergyButton { get => m_buyEnergyButton; set => m_buyEnergyButton = value; }
        public Button ToggleEnergyViewButton { get => m_toggleEnergyViewButton; set => m_toggleEnergyViewButton = value; }
        public RectTransform EnergyProgressRect { get => m_energyProgressRect; set => m_energyProgressRect = value; }
        public TextMeshProUGUI CrystalCount { get => m_crystalCount; set => m_crystalCount = value; }
        public GameObject CrystalGlowEffect => m_crystalGlowEffect;
        public ParticleSystem CrystalGlowParticleEffect => m_crystalGlowParticleEffect;
        public Transform CrystalCounterPosition { get => m_crystalCounterPosition; set => m_crystalCounterPosition = value; }
        public Transform EnergyCounterPosition { get => m_energyCounterPosition; set => m_energyCounterPosition = value; }
        public Button BuyCrystalButton { get => m_buyCrystalButton; set => m_buyCrystalButton = value; }
        public GameObject AnimatedCrystalPrefab { get => m_animatedCrystalPrefab; set => m_animatedCrystalPrefab = value; }
        public GameObject AnimatedCrystalRewardPrefab { get => m_animatedCrystalRewardPrefab; set => m_animatedCrystalRewardPrefab = value; }
        public GameObject AnimatedEnergyPrefab { get => m_animatedEnergyPrefab; set => m_animatedEnergyPrefab = value; }
        public GameObject EnergyGlowEffect => m_energyGlowEffect;
        public ParticleSystem EnergyGlowParticleEffect => m_energyGlowParticleEffect;
        public GameObject AnimatedBoosterPrefab { get => m_animatedBoosterPrefab; set => m_animatedBoosterPrefab = value; }
        public Transform BoosterPosition { get => m_BoosterPosition; set => m_BoosterPosition = value; }

        public bool OpenSbWindowAfterLoading { get => m_openSBWindowAfterLoading; set => m_openSBWindowAfterLoading = value; }

        public bool PanelsHidden { get => m_panelsHidden; set => m_panelsHidden = value; }

        #region RewardVfx
        /// <summary>
        /// The reward VFX objects and the duration are read-only, so callers can act on the stored
        /// objects but cannot replace them.
        /// </summary>
        public GameObject CrystalFlyVFXObject => m_crystalFlyVFXObject;
        public GameObject EnergyFlyVFXObject => m_energyFlyVFXObject;
        public GameObject BoosterFlyVFXObject => m_boosterFlyVFXObject;
        public float RewardOnMapAnimationDuration => m_rewardOnMapAnimationDuration;
        #endregion
    }
}
