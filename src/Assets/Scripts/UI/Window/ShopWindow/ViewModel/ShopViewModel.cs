/*
 * Gathers the shop window's inspector-assigned references into one serializable object: prefabs
 * for large and small shop elements, tab models and tab button lists, scroll and layout objects,
 * counter texts, energy bar parts, seasonal sprites and the first-purchase offer widgets. Every
 * serialized field is private and exposed only through a getter property, so other code can read
 * these references but cannot reassign the fields. Two settable properties, the owning window and
 * an energy count handler, are not serialized and must be filled in at runtime.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Tools.EnergyCountHandler;
using Assets.Scripts.UI.Window.ShopWindow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow.ViewModel
{
    /// <summary>
    /// Serializable lets Unity store this plain class as a field inside a component, so its
    /// SerializeField members appear in the inspector and their assignments are saved; without the
    /// attribute every reference below would be lost.
    /// </summary>
    [Serializable]
    public class ShopViewModel : IShopViewModel
    {
        /// <summary>
        /// Header only adds a label in the inspector and changes nothing at runtime.
        /// </summary>
        [SerializeField, Header("Shop elements (BIG)")]
        private WOFShopWindowElement m_bigWOFPrefab;
        [SerializeField]
        private BigBoostExclusiveShopWindowElement m_bigBoostExclusivePrefab;
        /// <summary>
        /// This slot has the same type as the one above, so code that picks a prefab must go
        /// through the matching property; the type alone does not tell the two apart.
        /// </summary>
        [SerializeField]
        private BigBoostExclusiveShopWindowElement m_alchemistPackPrefab;
        [SerializeField]
        private BigCrystalExclusiveShopWindowElement m_bigCrystalExclusivePrefab;
        [SerializeField]
        private FreeShopWindowElement m_bigFreeEnergyPrefab;
        [SerializeField]
        private FreeShopWindowElement m_bigFreeCrystalPrefab;
        [SerializeField]
        private UnlimitEnergyShopWindowElement m_bigUnlimEnergyPrefab;
        /// <summary>
        /// These two seasonal slots share their type with the crystal exclusive prefab, so they
        /// differ only by what is assigned in the inspector.
        /// </summary>
        [SerializeField]
        private BigCrystalExclusiveShopWindowElement m_halloweenOfferPrefab;
        [SerializeField]
        private BigCrystalExclusiveShopWindowElement m_newYearOfferPrefab;
        /// <summary>
        /// A separate first-purchase type, unlike the plain big crystal exclusive slot.
        /// </summary>
        [SerializeField]
        private BigCrystalExclusiveShopWindowElementFirstPurchase m_x3BigCrystalExclusivePrefab;

        [SerializeField, Header("Shop elements  (small)")]
        private SmallCrystalShopWindowElement m_smallSrystalOfferPrefab;
        [SerializeField]
        private SmallBoostShopWindowElement m_smallBoostOfferPrefab;
        [SerializeField]
        private SmallEnergyShopWindowElement m_smallEnergyOfferPrefab;
        /// <summary>
        /// Both show-more slots use one type, so the general and booster variants are told apart
        /// only by which property is read.
        /// </summary>
        [SerializeField]
        private ShowMoreShopWindowElement m_smallShowMorePrefab;
        [SerializeField]
        private ShowMoreShopWindowElement m_smallBoosterShowMorePrefab;
        [SerializeField]
        private SmallCrystalShopWindowElementFirstPurchase m_x3SmallSrystalOfferPrefab;

        [SerializeField]
        private Image m_panelBlock;
        /// <summary>
        /// The list fields return the same List instance that Unity serializes, so a caller that
        /// adds or removes items changes the stored list itself.
        /// </summary>
        [SerializeField, Header("Tab Models")]
        private List<ShopTabModel> m_shopTabModels;
        [SerializeField]
        private List<Button> m_energyTabButtonList;
        [SerializeField]
        private List<Button> m_crystalTabButtonList;
        [SerializeField]
        private List<Button> m_boosterTabButtonList;
        [SerializeField]
        private RectTransform m_scroll;
        [SerializeField]
        private ContentSizeFitter m_shopContentFitter;
        [SerializeField]
        private Transform m_shopVerticalLayout;
        [SerializeField]
        private Button m_buttonExit;
        [SerializeField]
        private Button m_buttonCrystalTab;
        [SerializeField]
        private Button m_buttonEnergyTab;
        [SerializeField]
        private Button m_toggleEnergyViewButton;
        [SerializeField]
        private Button m_closeButton;
        [SerializeField]
        private RectTransform m_elementsParent;
        [SerializeField]
        private TextMeshProUGUI m_crystalCount;
        [SerializeField]
        private TextMeshProUGUI m_energyCount;
        [SerializeField]
        private RectTransform m_energyFillRect;
        [SerializeField]
        private RectTransform m_energyBarMask;
        [SerializeField]
        private Image m_energyFillImage;
        [SerializeField]
        private Image m_infinityEnergySign;
        [SerializeField]
        private Button m_buttonCollapsTab;
        /// <summary>
        /// These initial values of 1 apply only to a freshly created instance; once a value is
        /// saved in the inspector, the saved value replaces them on load.
        /// </summary>
        [SerializeField]
        private float m_amplitude = 1;
        [SerializeField]
        private float m_period = 1;

        [SerializeField]
        private Sprite m_halloweenBack;
        [SerializeField]
        private Sprite m_newYearTil;

        /// <summary>
        /// Ribbon and timer plate are referenced as whole GameObjects, separate from the text,
        /// image and button references that follow.
        /// </summary>
        [ SerializeField, Header("First Purchase Offer") ]
        private GameObject m_firstPurchaseOfferRibbon;
        [ SerializeField ]
        private GameObject m_firstPurchaseOfferTimerPlate;
        
        [ SerializeField ]
        private TextMeshProUGUI m_firstPurchaseOfferRibbonText;
        [ SerializeField ]
        private TextMeshProUGUI m_firstPurchaseOfferTimerText;
        
        [ SerializeField ]
        private Image m_firstPurchaseOfferRibbonImage;
        
        [ SerializeField ]
        private Button m_firstPurchaseOfferButton;
        
        /// <summary>
        /// Each getter reads its field on every call, so an inspector slot left empty comes back as
        /// a reference that compares equal to null.
        /// </summary>
        public WOFShopWindowElement BigWofPrefab => m_bigWOFPrefab;

        public BigBoostExclusiveShopWindowElement BigBoostExclusivePrefab => m_bigBoostExclusivePrefab;

        public BigBoostExclusiveShopWindowElement AlchemistPackPrefab => m_alchemistPackPrefab;

        public BigCrystalExclusiveShopWindowElement BigCrystalExclusivePrefab => m_bigCrystalExclusivePrefab;

        public BigCrystalExclusiveShopWindowElementFirstPurchase X3BigCrystalExclusivePrefab => m_x3BigCrystalExclusivePrefab;

        public FreeShopWindowElement BigFreeEnergyPrefab => m_bigFreeEnergyPrefab;
        public FreeShopWindowElement BigFreeCrystalPrefab => m_bigFreeCrystalPrefab;
        public UnlimitEnergyShopWindowElement BigUnlimEnergyPrefab => m_bigUnlimEnergyPrefab;

        public BigCrystalExclusiveShopWindowElement HalloweenOfferPrefab => m_halloweenOfferPrefab;
        public BigCrystalExclusiveShopWindowElement NewYearOfferPrefab => m_newYearOfferPrefab;

        public SmallCrystalShopWindowElement SmallSrystalOfferPrefab => m_smallSrystalOfferPrefab;

        public SmallCrystalShopWindowElementFirstPurchase X3SmallSrystalOfferPrefab => m_x3SmallSrystalOfferPrefab;

        public SmallBoostShopWindowElement SmallBoostOfferPrefab => m_smallBoostOfferPrefab;
        public SmallEnergyShopWindowElement SmallEnergyOfferPrefab => m_smallEnergyOfferPrefab;

        public ShowMoreShopWindowElement SmallShowMorePrefab => m_smallShowMorePrefab;
        public ShowMoreShopWindowElement SmallBoosterShowMorePrefab => m_smallBoosterShowMorePrefab;

        public Image PanelBlock => m_panelBlock;

        /// <summary>
        /// The getter gives no copy, so changes made through it reach the serialized list.
        /// </summary>
        public List<ShopTabModel> ShopTabModels => m_shopTabModels;
        public List<Button> EnergyTabButtonList => m_energyTabButtonList;
        public List<Button> CrystalTabButtonList => m_crystalTabButtonList;
        public List<Button> BoostersTabButtonList => m_boosterTabButtonList;

        public RectTransform Scroll => m_scroll;

        public ContentSizeFitter ShopContentFitter => m_shopContentFitter;

        public Transform ShopVerticalLayout => m_shopVerticalLayout;

        public Button ButtonExit => m_buttonExit;

        public Button ButtonCrystalTab => m_buttonCrystalTab;

        public Button ButtonEnergyTab => m_buttonEnergyTab;

        public Button ToggleEnergyViewButton => m_toggleEnergyViewButton;

        public Button CloseButton => m_closeButton;

        public RectTransform ElementsParent => m_elementsParent;

        public TextMeshProUGUI CrystalCount => m_crystalCount;
        public TextMeshProUGUI EnergyCount => m_energyCount;
        public RectTransform EnergyFillRect => m_energyFillRect;
        public RectTransform EnergyBarMask => m_energyBarMask;
        public Image EnergyFillImage => m_energyFillImage;
        public Image InfinityEnergySign => m_infinityEnergySign;
        public Button ButtonCollapsTab => m_buttonCollapsTab;

        /// <summary>
        /// Both values are passed through unchecked, so zero or negative numbers set in the
        /// inspector reach callers unchanged.
        /// </summary>
        public float Amplitude => m_amplitude;
        public float Period => m_period;

        public Sprite HalloweenBack => m_halloweenBack;
        public Sprite NewYearTil => m_newYearTil;

        /// <summary>
        /// Unity does not serialize auto-properties, so this value and the handler below stay null
        /// until runtime code assigns them, and anything that reads them first must allow for null.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public EnergyUpdateCountHandler EnergyUpdateCountHandler { get; set; }
        
        /// <summary>
        /// These first-purchase getters, like the rest, expose the references read-only, but
        /// callers can still change the objects they point to.
        /// </summary>
        public GameObject FirstPurchaseOfferRibbon => m_firstPurchaseOfferRibbon;

        public GameObject FirstPurchaseOfferTimerPlate => m_firstPurchaseOfferTimerPlate;

        public TextMeshProUGUI FirstPurchaseOfferRibbonText => m_firstPurchaseOfferRibbonText;
        public TextMeshProUGUI FirstPurchaseOfferTimerText => m_firstPurchaseOfferTimerText;

        public Image FirstPurchaseOfferRibbonImage => m_firstPurchaseOfferRibbonImage;
        public Button FirstPurchaseOfferButton => m_firstPurchaseOfferButton;
    }
}
