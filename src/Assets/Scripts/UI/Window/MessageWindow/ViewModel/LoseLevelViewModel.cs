/*
 * Serializable bundle of inspector references for the lose-level window, handed to its mediators
 * and to LoseLevelController. It holds no logic: each property returns its backing field, and only
 * ThisWindow is writable, assigned by the window in Construct. Header attributes group the fields
 * in the inspector into ad buttons, show animation, difficulty decor, event bubble, experimental
 * ad placement and royal club icons.
 */
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using System.Collections.Generic;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UI.Window.LevelExitWarningWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MessageWindow.ViewModel
{
    [global::System.Serializable]
    public class LoseLevelViewModel : ILoseLevelViewModel
    {
        /// <summary>
        /// Unity does not serialize an auto-property, so ThisWindow is null after loading until the
        /// owning window assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        [SerializeField]
        private TextMeshProUGUI m_headerText;

        /// <summary>
        /// Exposed as the same List instance, so any reader can change which text components it
        /// holds.
        /// </summary>
        [SerializeField]
        private List<TextMeshProUGUI> m_message;

        [SerializeField]
        private TextMeshProUGUI m_coinButtonCounter;

        [SerializeField]
        private List<GameObject> m_variants;

        /// <summary>
        /// Nothing here checks that the level-type image and sprite lists have matching lengths.
        /// </summary>
        [SerializeField]
        private List<Image> m_leveltypeImages;

        [SerializeField]
        private List<Sprite> m_leveltypeSprites;

        [SerializeField]
        private TextMeshProUGUI m_currentPairsCountText;

        [SerializeField]
        private Button m_closeButton;

        [SerializeField]
        private Button m_shopButton;

        /// <summary>
        /// A Header attribute applies to the next field, so this heading sits above m_adButton
        /// despite the blank line.
        /// </summary>
        [Header("Ads Buttons")]

        [SerializeField]
        private Button m_adButton;

        [SerializeField]
        private TextMeshProUGUI m_adsChargesCountText;

        [SerializeField]
        private TextMeshProUGUI m_adTimeLable;

        [SerializeField]
        private Image m_regularAdsButtonImage;

        [SerializeField]
        private GameObject m_regularAdsLabel;

        [SerializeField]
        private Image m_regularAdsLabelImage;

        [SerializeField]
        private Material m_bwMaterial;

        [SerializeField]
        private GameObject m_chargesCounterBackground;

        /// <summary>
        /// Header and SerializeField are stacked on each field that opens a later group.
        /// </summary>
        [Header("Show Animation")]
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [Header("Difficulty Sprite Textures")]
        [SerializeField]
        private Image m_windowFrameImage;

        [SerializeField]
        private LevelDifficultyDecorContainer m_decorContainer;

        [Header("Event bubble")]
        [SerializeField]
        private GameObject m_eventBubbleHolder;

        [SerializeField]
        private Image m_eventBubbleImage;

        [SerializeField]
        private Image m_eventBubbleImageSecond;

        [SerializeField]
        private Image m_eventBubbleImageThird;

        [SerializeField]
        private LevelExitBubbleSpriteSelector m_levelExitBubbleSpriteSelector;

        /// <summary>
        /// The window wires both LoseLevel ad buttons to the ads handler whichever mediator is
        /// chosen.
        /// </summary>
        [Header("Experimental Ad Placement")]
        [SerializeField]
        private GameObject m_loseLevelAdPlacementObject;

        [SerializeField]
        private TextMeshProUGUI m_loseLevelTimeText;

        [SerializeField]
        private Button m_loseLevelAdButton;

        [SerializeField]
        private Button m_loseLevelSecondAdButton;

        [SerializeField]
        private GameObject m_extraTimeRewardHolder;

        [SerializeField]
        private GameObject m_extraMatchRewardHolder;

        /// <summary>
        /// Regular and experimental placements each pair a GameObject icon with an
        /// AnimatedRoyalElement.
        /// </summary>
        [Header("Royal Club")]
        [SerializeField]
        private GameObject m_adIconRegular;

        [SerializeField]
        private AnimatedRoyalElement m_animatedRegularRoyalElement;

        [SerializeField]
        private GameObject m_adIconExperimental;

        [SerializeField]
        private AnimatedRoyalElement m_animatedExperimentalRoyalElement;

        /// <summary>
        /// These getters return the serialized references themselves, not copies.
        /// </summary>
        public TextMeshProUGUI HeaderText => m_headerText;
        public List<TextMeshProUGUI> Message => m_message;
        public TextMeshProUGUI CoinButtonCounter => m_coinButtonCounter;
        public List<GameObject> Variants => m_variants;
        public List<Image> LeveltypeImages => m_leveltypeImages;
        public List<Sprite> LeveltypeSprites => m_leveltypeSprites;
        public TextMeshProUGUI CurrentPairsCountText => m_currentPairsCountText;
        public Button CloseButton => m_closeButton;
        public Button ShopButton => m_shopButton;
        public Button ADButton => m_adButton;
        public TextMeshProUGUI AdsChargesCountText => m_adsChargesCountText;
        public TextMeshProUGUI ADTimeLable => m_adTimeLable;
        public Image RegularAdsButtonImage => m_regularAdsButtonImage;
        public GameObject RegularAdsLabel => m_regularAdsLabel;
        public Image RegularAdsLabelImage => m_regularAdsLabelImage;
        public Material BwMaterial => m_bwMaterial;
        public GameObject ChargesCounterBackground => m_chargesCounterBackground;
        public CanvasGroup CanvasGroup => m_canvasGroup;
        public Image WindowFrameImage => m_windowFrameImage;
        public LevelDifficultyDecorContainer DecorContainer => m_decorContainer;
        public GameObject EventBubbleHolder => m_eventBubbleHolder;
        public Image EventBubbleImage => m_eventBubbleImage;
        public Image EventBubbleImageSecond => m_eventBubbleImageSecond;
        public Image EventBubbleImageThird => m_eventBubbleImageThird;
        public LevelExitBubbleSpriteSelector LevelExitBubbleSpriteSelector => m_levelExitBubbleSpriteSelector;
        public GameObject LoseLevelAdPlacementObject => m_loseLevelAdPlacementObject;
        public TextMeshProUGUI LoseLevelTimeText => m_loseLevelTimeText;
        public Button LoseLevelAdButton => m_loseLevelAdButton;
        public Button LoseLevelSecondAdButton => m_loseLevelSecondAdButton;
        public GameObject ExtraTimeRewardHolder => m_extraTimeRewardHolder;
        public GameObject ExtraMatchRewardHolder => m_extraMatchRewardHolder;
        public GameObject AdIconRegular => m_adIconRegular;
        public AnimatedRoyalElement AnimatedRegularRoyalElement => m_animatedRegularRoyalElement;
        public GameObject AdIconExperimental => m_adIconExperimental;
        /// <summary>
        /// The property name drops the "Royal" that appears in its backing field's name.
        /// </summary>
        public AnimatedRoyalElement AnimatedExperimentalElement => m_animatedExperimentalRoyalElement;
    }
}
