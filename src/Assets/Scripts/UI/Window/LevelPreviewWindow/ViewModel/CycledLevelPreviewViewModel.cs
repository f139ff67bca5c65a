/*
 * Holds inspector-assigned scene references for a level preview window and hands them out through
 * read-only properties that implement ICycledLevelPreviewViewModel. It has no logic: Header
 * attributes group the fields into main layout, game events, energy, crystals, difficulty decor,
 * the booster test element and unlimited boosters. Each property returns its field. The one
 * settable member is ThisWindow, and the one property with a side effect is
 * EventFirstLabelPunchForce.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersIdle.Model;
using DG.Tweening;
using TMPro;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel
{
    /// <summary>
    /// Inside Assets.Scripts, the name System would resolve to the Assets.Scripts.System namespace.
    /// global:: reaches the base library's SerializableAttribute, so Unity can serialize this class
    /// inline in the component that holds it.
    /// </summary>
    [global::System.Serializable]
    public class CycledLevelPreviewViewModel : ICycledLevelPreviewViewModel
    {
        /// <summary>
        /// Unity stores serialized fields by name, so renaming any field here, numberText included,
        /// drops its saved inspector value unless FormerlySerializedAs keeps the old name.
        /// </summary>
        [Header("Main")]
        [SerializeField] private TextMeshProUGUI numberText;
		/// <summary>
		/// Related lists such as m_mainModeImages and m_mainModeButtons are separate, and nothing
		/// here checks that their lengths match. Code that pairs them by index must get equal
		/// counts from the inspector.
		/// </summary>
		[SerializeField] private List<Image> m_mainModeImages;
        [SerializeField] private List<Button> m_mainModeButtons;
        [SerializeField] private List<Image> m_subMods;
        [SerializeField] private List<Button> m_subModButtons;
        [SerializeField] private GameObject m_backSubMods;
        [SerializeField] private List<Sprite> m_listImage;
        [SerializeField] private Button m_playButtonCentral;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Material m_greyTextColorMaterial;
        [SerializeField] private Material m_greenTextColorMaterial;
        [SerializeField] private GameObject m_boostContainer;
        /// <summary>
        /// The five boost lists (buttons, counters, images, highlights and counter texts) are
        /// independent, and their counts come only from the inspector.
        /// </summary>
        [SerializeField] private List<Button> m_boostButtons;
        [SerializeField] private List<Image> m_boosterCounters;
        [SerializeField] private List<Image> m_boostImages;
        [SerializeField] private List<Image> m_boostHighliteImage;
        [SerializeField] private List<TextMeshProUGUI> m_boostCounterText;
        [SerializeField] private GameObject m_starImagesHolder;
        [SerializeField] private List<Image> m_stars;
        /// <summary>
        /// This is a DOTween component configured in the inspector. Nothing in this class plays it.
        /// </summary>
        [SerializeField] private DOTweenAnimation m_energyAndCrystalPanel;
        
        [Header("Game Events")]
        [SerializeField] private GameObject m_commonEventImageHolder;

        [Header("First Cell")]
        [SerializeField] private GameObject m_eventFirstTimerHolderObject;
        [SerializeField] private Button m_eventFirstInfoButton;
        [SerializeField] private TextMeshProUGUI m_eventFirstTimerHolder;
        [SerializeField] private RectTransform m_eventFirstItemHolder;

        [Header("Events Progress Model")]
        [SerializeField] private EventProgressBarModel m_eventProgressBarModel;

        [Header("Cups Event")]
        [SerializeField] private GameObject m_cupsImageHolder;
        [SerializeField] private List<GameObject> m_cupImages;

        [Header("Bags Event")]
        [SerializeField] private BagUpgradeModel m_bagEventModel;
        
        [Header("Flowers Event")]
        [SerializeField] private FlowerIdleModel m_flowersEventModel;
        
        [Header("Energy")]
        [SerializeField] private TextMeshProUGUI m_energyCount;
        [SerializeField] private Image m_energyFill;
        [SerializeField] private Image m_rightEnergySide;
        [SerializeField] private RectTransform m_energyBarRect;
        [SerializeField] private Image m_infinityEnergySign;
        [SerializeField] private Image m_energyIcon;
        [SerializeField] private Button m_energyButton;
        [SerializeField] private Button m_energyShopButton;

        [Header("Crystals")]
        [SerializeField] private TextMeshProUGUI m_crystalCount;
        [SerializeField] private Button m_crystalsButton;
        
        [Header("Sprites")]
        [SerializeField] private Sprite m_hardLableSprite;
        [SerializeField] private Sprite m_veryHardLableSprite;
        
        /// <summary>
        /// Defaults apply to new instances and on reset. A value saved in a scene or prefab
        /// overrides them, so changing 0.7f here leaves existing assets unchanged.
        /// </summary>
        [SerializeField] private float m_eventLabelPunchDuration = 0.7f;
        [SerializeField] private float m_evenLabelShowDuration = 0.7f;
        /// <summary>
        /// (0, 0.2, 0) punches along Y only.
        /// </summary>
        [SerializeField] private Vector3 m_eventFirstLabelPunchForce = new Vector3(0f, 0.2f, 0f);
        
        [Header("Difficulty Sprite Textures")]
        [SerializeField] private Image m_windowFrameImage;
        [SerializeField] private Image m_headerFrameImage;
        [SerializeField] private Image m_okButtonFrameImage;
        [SerializeField] private Image m_adBoostButtonFrameImage;
        [SerializeField] private LevelDifficultyDecorContainer m_decorContainer;
        [SerializeField] private Image m_diffucultyLableImage;
        [SerializeField] private TextMeshProUGUI m_currentDifficultyCrystalText;
        
        [Header("AB Testing")]
        [SerializeField] private LevelPreviewBoosterElement m_levelPreviewBoosters; 
        
        [Header("Unlimited View")]
        [SerializeField] private List<UnlimitedBoosterViewModel> m_unlimitedBoosterViewModels;
        
        /// <summary>
        /// Unlike every other member, this has a public setter and is not serialized, so it stays
        /// null until runtime code assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public TextMeshProUGUI NumberText => numberText;
        /// <summary>
        /// The properties return the serialized List objects themselves, so callers that add or
        /// remove elements change this model's lists directly.
        /// </summary>
        public List<Image> MainModeImages => m_mainModeImages;
        public List<Button> MainModeButtons => m_mainModeButtons;
        public List<Image> SubMods => m_subMods;
        public List<Button> SubModButtons => m_subModButtons;
        public GameObject BackSubMods => m_backSubMods;
        public List<Sprite> ListImage => m_listImage; 
        public Button PlayButtonCentral => m_playButtonCentral; 
        public Button CloseButton => m_closeButton;
        public Material GreyTextColorMaterial => m_greyTextColorMaterial;
        public Material GreenTextColorMaterial => m_greenTextColorMaterial;
        public GameObject BoostContainer => m_boostContainer;
        public List<Button> BoostButtons => m_boostButtons;
        public List<Image> BoosterCounters => m_boosterCounters;
        public List<Image> BoostImages => m_boostImages;
        public List<Image> BoostHighliteImage => m_boostHighliteImage;
        public List<TextMeshProUGUI> BoostCounterText => m_boostCounterText;
        public GameObject StarImagesHolder => m_starImagesHolder;
        public List<Image> Stars => m_stars;
        public DOTweenAnimation EnergyAndCrystalPanel => m_energyAndCrystalPanel;
        public GameObject CommonEventImageHolder => m_commonEventImageHolder;
        public RectTransform EventFirstItemHolder => m_eventFirstItemHolder; 
        public float EventLabelPunchDuration => m_eventLabelPunchDuration;
        public float EvenLabelShowDuration => m_evenLabelShowDuration;
        public EventProgressBarModel EventProgressBarModel => m_eventProgressBarModel;
        public GameObject CupsImageHolder => m_cupsImageHolder;
        public List<GameObject> CupImages => m_cupImages;
        public BagUpgradeModel BagEventModel => m_bagEventModel;
        public FlowerIdleModel FlowersEventModel => m_flowersEventModel;
        public TextMeshProUGUI EnergyCount => m_energyCount;
        public Image EnergyFill => m_energyFill;
        public Image RightEnergySide => m_rightEnergySide;
        public RectTransform EnergyBarRect => m_energyBarRect;
        public Image InfinityEnergySign => m_infinityEnergySign;
        public Image EnergyIcon => m_energyIcon;
        public Button EnergyButton => m_energyButton;
        public Button EnergyShopButton => m_energyShopButton;
        public TextMeshProUGUI CrystalCount => m_crystalCount;
        public Button CrystalsButton => m_crystalsButton;
        public Sprite HardLableSprite => m_hardLableSprite;
        public Sprite VeryHardLableSprite => m_veryHardLableSprite;
        public Image WindowFrameImage => m_windowFrameImage;
        public Image HeaderFrameImage => m_headerFrameImage;
        public Image OkButtonFrameImage => m_okButtonFrameImage;
        public Image AdBoostButtonFrameImage => m_adBoostButtonFrameImage;
        public LevelDifficultyDecorContainer DecorContainer => m_decorContainer;
        public Image DiffucultyLableImage => m_diffucultyLableImage;
        public TextMeshProUGUI CurrentDifficultyCrystalText => m_currentDifficultyCrystalText;
        public LevelPreviewBoosterElement LevelPreviewBoosters => m_levelPreviewBoosters;
        public List<UnlimitedBoosterViewModel> UnlimitedBoosterViewModels => m_unlimitedBoosterViewModels;

        public GameObject EventFirstTimerHolderObject => m_eventFirstTimerHolderObject;
        public Button EventFirstInfoButton => m_eventFirstInfoButton;
        public TextMeshProUGUI EventFirstTimerHolder => m_eventFirstTimerHolder;
        /// <summary>
        /// Each read writes (0, 0.2, 0) into m_eventFirstLabelPunchForce and returns it. Callers
        /// therefore get that vector whatever value the inspector holds.
        /// </summary>
        public Vector3 EventFirstLabelPunchForce => m_eventFirstLabelPunchForce = new Vector3(0f, .2f, 0f);
    }
}
