/*
 * Holds the scene references for the safe main window: holders, texts, buttons, images, progress
 * bar data, materials and badges. Each reference is a private serialized field that is assigned in
 * the Unity inspector. Each one is exposed through a read-only property, so other code can read
 * these references but cannot replace them. ThisWindow is the only property with a setter, so it
 * is the one reference that is filled in at runtime instead of in the inspector.
 */
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Data;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model
{
    /// <summary>
    /// Marking the class as serializable lets Unity show and store these private fields when the
    /// class is used as a field of a component.
    /// </summary>
    [global::System.Serializable]
    public class SafeMainWindowViewModel : ISafeMainWindowViewModel
    {
        /// <summary>
        /// The Header attributes only group the fields under captions in the inspector and have no
        /// effect at runtime.
        /// </summary>
        [Header("Window Holders")]
        [SerializeField] private GameObject m_progressBarHolder;

        [Header("Text Components")]
        [SerializeField] private TextMeshProUGUI m_mainBodyText;
        [SerializeField] private TextMeshProUGUI m_currentCrystalsText;
        [SerializeField] private TextMeshProUGUI m_minCrystalProgressText;
        [SerializeField] private TextMeshProUGUI m_neededCrystalProgressText;
        [SerializeField] private TextMeshProUGUI m_maxCrystalProgressText;
        [SerializeField] private TextMeshProUGUI m_safePriceText;
        [SerializeField] private TextMeshProUGUI m_safeCurrencyText;

        [Header("Button Components")]
        [SerializeField] private Button m_helpButton;
        [SerializeField] private Button m_buyButton;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_firstTimeOpenButton;

        [Header("Image Components")]
        [SerializeField] private Image m_buyButtonImage;
        [SerializeField] private Image m_closeButtonImage;

        [Header("Progress Bar Components")]
        [SerializeField] private List<SafeProgressBarData> m_progressBarsData;

        [Header("Materials")]
        [SerializeField] private Material m_bwButtonMaterial;
        [SerializeField] private Material m_grayTextMaterial;
        [SerializeField] private Material m_greenTextMaterial;

        [Header("Dragon Animation")]
        [SerializeField] private GameObject m_currentCrystalsCounter;

        [Header("Royal Club")]
        [SerializeField] private GameObject m_bonusBadge;
        [SerializeField] private TextMeshProUGUI m_bonusCrystalsText;
        [SerializeField] private TextMeshProUGUI m_bonusPercentText;
    
        [Header("No Ads")]
        [SerializeField] private GameObject m_noAdsBadge;
    
        /// <summary>
        /// This is the only member without a serialized backing field, so it is null until some
        /// other code assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public GameObject ProgressBarHolder { get => m_progressBarHolder; }
        public TextMeshProUGUI MainBodyText { get => m_mainBodyText; }
        public TextMeshProUGUI CurrentCrystalsText { get => m_currentCrystalsText; }
        public TextMeshProUGUI MinCrystalProgressText { get => m_minCrystalProgressText; }
        public TextMeshProUGUI NeededCrystalProgressText { get => m_neededCrystalProgressText; }
        public TextMeshProUGUI MaxCrystalProgressText { get => m_maxCrystalProgressText; }
        public TextMeshProUGUI SafePriceText { get => m_safePriceText; }
        public TextMeshProUGUI SafeCurrencyText { get => m_safeCurrencyText; }

        public Button HelpButton { get => m_helpButton; }
        public Button BuyButton { get => m_buyButton; }
        public Button CloseButton { get => m_closeButton; }
        public Button FirstTimeOpenButton { get => m_firstTimeOpenButton; }

        public Image BuyButtonImage { get => m_buyButtonImage; }
        public Image CloseButtonImage { get => m_closeButtonImage; }
        public List<SafeProgressBarData> ProgressBarsData { get => m_progressBarsData; }

        public Material BwButtonMaterial { get => m_bwButtonMaterial; }
        public Material GrayTextMaterial { get => m_grayTextMaterial; }
        public Material GreenTextMaterial { get => m_greenTextMaterial; }

        public GameObject CurrentCrystalsCounter { get => m_currentCrystalsCounter; }
        
        public GameObject BonusBadge { get => m_bonusBadge; }
        public TextMeshProUGUI BonusCrystalsText { get => m_bonusCrystalsText; }
        public TextMeshProUGUI BonusPercentText { get => m_bonusPercentText; }
        
        public GameObject NoAdsBadge { get => m_noAdsBadge; }
    }
}
