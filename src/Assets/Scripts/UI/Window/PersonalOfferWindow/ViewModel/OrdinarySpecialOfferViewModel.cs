/*
 * Groups the inspector-assigned references that an ordinary offer window needs: the close and buy
 * buttons, the price, currency and discount labels, the holder for the offer plate, a no-ads
 * badge, a countdown timeline, and the plate prefab. Each serialized field is private and exposed
 * only through a read-only getter, so callers can use a reference but cannot replace it.
 * ThisWindow is the only settable member, and because it is an auto-property without
 * SerializeField, the inspector never fills it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel
{
    [Serializable]
    public class OrdinarySpecialOfferViewModel : IOrdinarySpecialOfferViewModel
    {
        /// <summary>
        /// Header only groups the following fields in the inspector and has no effect at runtime.
        /// </summary>
        [Header("Window Components")]
        [SerializeField] private Button m_closeWindowButton;
        [SerializeField] private Button m_buyButton;
        [SerializeField] private TextMeshProUGUI m_buttonPriceText;
        [SerializeField] private TextMeshProUGUI m_buttonCurrencyText;
        [SerializeField] private TextMeshProUGUI m_discountLabelText;
        [SerializeField] private Transform m_offerHolder;
        [SerializeField] private GameObject m_noAdsBadge;

        [Header("Time Special")]
        [SerializeField] private TextMeshProUGUI m_timeCountText;
        [SerializeField] private RectTransform m_progressRect;
        [SerializeField] private Image m_timeLineSpecial;
        [SerializeField] private Image m_timeFinishLineSpecial;
        [SerializeField] private Image m_timeStartLineSpecial;
        /// <summary>
        /// The red and orange variants each come as three sprites, one for each timeline Image
        /// above by name, so keep that pairing when assigning them in the inspector.
        /// </summary>
        [SerializeField] private Sprite m_timeRedLineSpecial;
        [SerializeField] private Sprite m_timeRedFinishLineSpecial;
        [SerializeField] private Sprite m_timeRedStartLineSpecial;
        [SerializeField] private Sprite m_timeOrangeLineSpecial;
        [SerializeField] private Sprite m_timeOrangeFinishLineSpecial;
        [SerializeField] private Sprite m_timeOrangeStartLineSpecial;

        [Header("Offer Plate")]
        [SerializeField] private OrdinaryOfferElement m_offerPlatePrefab;
        
        
        /// <summary>
        /// This is not serialized, so it stays null until code sets it at runtime.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        
        public Button CloseWindowButton => m_closeWindowButton;
        
        public Button BuyButton => m_buyButton;
        
        public TextMeshProUGUI ButtonPriceText => m_buttonPriceText;

        public TextMeshProUGUI ButtonCurrencyText => m_buttonCurrencyText;

        public TextMeshProUGUI DiscountLabelText => m_discountLabelText;

        public Transform OfferHolder => m_offerHolder;
        
        public TextMeshProUGUI TimeCountText => m_timeCountText;

        public RectTransform ProgressRect => m_progressRect;

        public Image TimeLineSpecial => m_timeLineSpecial;
        public Image TimeFinishLineSpecial => m_timeFinishLineSpecial;
        public Image TimeStartLineSpecial => m_timeStartLineSpecial;
        public Sprite TimeRedLineSpecial => m_timeRedLineSpecial;
        public Sprite TimeRedFinishLineSpecial => m_timeRedFinishLineSpecial;
        public Sprite TimeRedStartLineSpecial => m_timeRedStartLineSpecial;
        public Sprite TimeOrangeLineSpecial => m_timeOrangeLineSpecial;
        public Sprite TimeOrangeFinishLineSpecial => m_timeOrangeFinishLineSpecial;
        public Sprite TimeOrangeStartLineSpecial => m_timeOrangeStartLineSpecial;
        
        /// <summary>
        /// This prefab's type is OrdinaryOfferElement, unlike the event offer view model, which
        /// uses PersonalOfferElement.
        /// </summary>
        public OrdinaryOfferElement OfferPlatePrefab => m_offerPlatePrefab;
        
        public GameObject NoAdsBadge => m_noAdsBadge;
    }
}
