/*
 * Groups the inspector-assigned references that an event offer window needs: left and right
 * holders for offer plates, a close button, the same countdown timeline fields as the ordinary
 * offer view model, and a PersonalOfferElement plate prefab. Fields are private and exposed
 * through read-only getters. ThisWindow is the only settable member, and because it lacks
 * SerializeField, it is never filled from the inspector.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel
{
    [Serializable]
    public class SpecialEventOfferViewModel : ISpecialEventOfferViewModel
    {
        [Header("Window Components")]
        [SerializeField] private Transform m_leftOfferHolder;
        [SerializeField] private Transform m_rightOfferHolder;
        [SerializeField] private Button m_closeWindowButton;

        [Header("Time Special")]
        [SerializeField] private TextMeshProUGUI m_timeCountText;
        [SerializeField] private RectTransform m_progressRect;
        [SerializeField] private Image m_timeLineSpecial;
        [SerializeField] private Image m_timeFinishLineSpecial;
        [SerializeField] private Image m_timeStartLineSpecial;
        /// <summary>
        /// The red and orange variants each come as three sprites, one for each timeline Image
        /// above by name.
        /// </summary>
        [SerializeField] private Sprite m_timeRedLineSpecial;
        [SerializeField] private Sprite m_timeRedFinishLineSpecial;
        [SerializeField] private Sprite m_timeRedStartLineSpecial;
        [SerializeField] private Sprite m_timeOrangeLineSpecial;
        [SerializeField] private Sprite m_timeOrangeFinishLineSpecial;
        [SerializeField] private Sprite m_timeOrangeStartLineSpecial;

        [Header("Offer Plate")]
        [SerializeField] private PersonalOfferElement m_offerPlatePrefab;
        
        
        /// <summary>
        /// Stays null until it is assigned at runtime.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        
        public Transform LeftOfferHolder => m_leftOfferHolder;
        public Transform RightOfferHolder => m_rightOfferHolder;
        public Button CloseWindowButton => m_closeWindowButton;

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
        
        public PersonalOfferElement OfferPlatePrefab => m_offerPlatePrefab;
    }
}
