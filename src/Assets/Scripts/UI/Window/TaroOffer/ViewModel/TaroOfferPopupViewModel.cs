/*
 * Collects the scene references and tuning values a Taro offer popup uses: buttons and texts, the
 * card prefab and configuration, board layouts, and tip elements. Unity fills the private fields
 * from the Inspector. The class exposes them through read-only properties that implement
 * ITaroOfferPopupViewModel, so callers reach everything through the interface. The class itself
 * holds no behaviour.
 */
using System;
using Assets.Scripts.System.Tools.DailyRewardOffer.Configurations;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Elements.TaroOffer;
using Assets.Scripts.UI.Window;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TaroOffer.ViewModel
{
	/// <summary>
	/// [Serializable] lets Unity store this plain class as a field inside a component, so its
	/// private [SerializeField] references are assigned in the Inspector rather than in code.
	/// </summary>
	[Serializable]
	public sealed class TaroOfferPopupViewModel : ITaroOfferPopupViewModel
    {
        /// <summary>
        /// Header attributes only group the fields visually in the Inspector and have no effect at
        /// runtime.
        /// </summary>
        [Header("Content")]
		
        [SerializeField] 
        private GameObject m_buttonsHolder;
		
        [SerializeField] 
        private CanvasGroup m_buttonsFade;

        [SerializeField] 
        private TapToContinueAnimatorController m_chooseACardAnimator;
		
        [SerializeField] 
        private Button m_getRewardButton;

        [SerializeField] 
        private TextMeshProUGUI m_getRewardText;
		
        [SerializeField] 
        private Button m_watchAdButton;
		
        [SerializeField] 
        private Button m_tutorialWatchButton;
		
        [SerializeField] 
        private TextMeshProUGUI _crystalPriceText;
        
        [SerializeField] 
        private RectTransform m_particleEndFlyPosition;
		
        [Header("Cards")]
		
        [SerializeField] 
        private RectTransform m_cardPreviewPosition;
		
        [SerializeField] 
        private TarotCardConfiguration m_cardsViewConfig;
		
        [SerializeField] 
        private TaroCardElement m_taroCardPrefab;
		
        [SerializeField] 
        private RectTransform m_taroParent;
		
        [Header("Cards Animation")]
		
        [SerializeField] 
        private RectTransform m_deckFoldedPosition;
		
        /// <summary>
        /// This initializer is only a default for new instances; a value saved in the Inspector
        /// replaces it when the object is deserialized.
        /// </summary>
        [SerializeField]
        private float m_flySpeedDuration = 0.3f;
        
        [SerializeField]
        private Vector3 m_regularViewRotation = Vector3.zero;
		
        /// <summary>
        /// By default the folded rotation differs from the regular one, Vector3.zero, only in its z
        /// component, which is -180.
        /// </summary>
        [SerializeField]
        private Vector3 m_foldedViewRotation = new Vector3(0, 0, -180);
		
        /// <summary>
        /// Boards come as pairs of a RectTransform and its HorizontalLayoutGroup: a top and a
        /// bottom pair for the double layout, and one pair for the single layout.
        /// </summary>
        [Header("Board")]
		
        [SerializeField] 
        private RectTransform m_doubleTopBoard;
        [SerializeField] 
        private HorizontalLayoutGroup m_doubleTopBoardGroup;
        [SerializeField] 
        private RectTransform m_doubleBottomBoard;
        [SerializeField] 
        private HorizontalLayoutGroup m_doubleBottomBoardGroup;
        [SerializeField] 
        private RectTransform m_singleBoard;
        [SerializeField] 
        private HorizontalLayoutGroup m_singleBoardGroup;
		
        [Header("Tip")]
		
        [SerializeField] 
        private Button m_tipButton;
        
        [SerializeField] 
        private GameObject m_tipObject;
        
        [SerializeField] 
        private TaroTipElement m_tipElementPrefab;
        
        [SerializeField] 
        private RectTransform m_tipElementParent;
        
        /// <summary>
        /// As with the animation values above, 0.8 is only the default until the Inspector
        /// overrides it.
        /// </summary>
        [SerializeField] 
        private float m_tipOpenDuration = 0.8f;
        
        /// <summary>
        /// ThisWindow is the only property with a setter and is not serialized, so it stays null
        /// until code assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        /// <summary>
        /// Every other property is a getter over a serialized field, so code that uses the
        /// interface can read these references but never replace them.
        /// </summary>
        public GameObject ButtonsHolder => m_buttonsHolder;
        public CanvasGroup ButtonsFade => m_buttonsFade;
        public TapToContinueAnimatorController ChooseACardAnimator => m_chooseACardAnimator;
        public Button GetRewardButton => m_getRewardButton;
        public TextMeshProUGUI GetRewardText => m_getRewardText;
        public Button WatchAdButton => m_watchAdButton;
        public Button TutorialWatchButton => m_tutorialWatchButton;
        public TextMeshProUGUI CrystalPriceText => _crystalPriceText;
        public RectTransform ParticleEndFlyPosition => m_particleEndFlyPosition;
        public RectTransform CardPreviewPosition => m_cardPreviewPosition;
        public TarotCardConfiguration CardConfiguration => m_cardsViewConfig;
        public TaroCardElement TaroCardPrefab => m_taroCardPrefab;
        public RectTransform TaroParent => m_taroParent;
        public RectTransform DoubleTopBoard => m_doubleTopBoard;
        public HorizontalLayoutGroup DoubleTopBoardGroup => m_doubleTopBoardGroup;
        public RectTransform DoubleBottomBoard => m_doubleBottomBoard;
        public HorizontalLayoutGroup DoubleBottomBoardGroup => m_doubleBottomBoardGroup;
        public RectTransform SingleBoard => m_singleBoard;
        public HorizontalLayoutGroup SingleBoardGroup => m_singleBoardGroup;
        public RectTransform DeckFoldedPosition => m_deckFoldedPosition;
        public float FlySpeedDuration => m_flySpeedDuration;
        public Vector3 RegularViewRotation => m_regularViewRotation;
        public Vector3 FoldedViewRotation => m_foldedViewRotation;
        public Button TipButton => m_tipButton;
        public GameObject TipObject => m_tipObject;
        public TaroTipElement TipElementPrefab => m_tipElementPrefab;
        public RectTransform TipElementParent => m_tipElementParent;
        public float TipOpenDuration => m_tipOpenDuration;
    }
}
