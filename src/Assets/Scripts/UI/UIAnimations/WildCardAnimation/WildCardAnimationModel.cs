/*
 * Serializable holder of inspector-assigned references for the wildcard booster UI and of the
 * timing, scale and rotation values its animations use. The references are the button, animator
 * wrapper, counter, flying card, extra flying card, six card slots, container and bubbles effect.
 * WildcardAnimationRegularMediator reads everything through the read-only properties, and the card
 * count is the single value it also writes back. The serialized defaults apply only until the
 * inspector overrides them.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Tools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIAnimations.WildCardAnimation
{
    [Serializable]
    public class WildCardAnimationModel
    {
        [Header("Wildcard Boost")]
        [SerializeField]
        private PaintInBlackGroup m_wildCardImagesGroup;
        [SerializeField]
        private Button m_wildcardButton;
        [SerializeField]
        private AnimationEventHolder m_wildcardAnimator;
        [SerializeField]
        private GameObject m_wildCardCounterObject;
        [SerializeField]
        private TextMeshProUGUI m_wildCardCounterText;
        [SerializeField]
        private GameObject m_wildcardFlyingObject;
        /// <summary>
        /// The mediator shows and hides the slots by position: the first through fifth are hidden
        /// one at a time as cards are spent, while the sixth is hidden only when everything is
        /// reset.
        /// </summary>
        [SerializeField]
        private GameObject m_firstWildCard;
        [SerializeField]
        private GameObject m_secondWildCard;
        [SerializeField]
        private GameObject m_thirdWildCard;
        [SerializeField]
        private GameObject m_fourthWildCard;
        [SerializeField]
        private GameObject m_fifthWildCard;
        [SerializeField]
        private GameObject m_sixthWildCard;
        [SerializeField]
        private GameObject m_wildcardContainer;
        [SerializeField]
        private GameObject m_extraFlyingCard;
        [SerializeField]
        private GameObject m_bubblesEffectObject;
        /// <summary>
        /// Not serialized, so it starts at zero; the mediator caps it at six when adding and lowers
        /// it by one for each visible card spent.
        /// </summary>
        private int m_totalWildCards;

        public PaintInBlackGroup WildCardImagesGroup => m_wildCardImagesGroup;
        public Button WildcardButton => m_wildcardButton;
        public AnimationEventHolder WildcardAnimator => m_wildcardAnimator;
        public GameObject WildCardCounterObject => m_wildCardCounterObject;
        public TextMeshProUGUI WildCardCounterText => m_wildCardCounterText;
        public GameObject WildcardFlyingObject => m_wildcardFlyingObject;
        public GameObject FirstWildCard => m_firstWildCard;
        public GameObject SecondWildCard => m_secondWildCard;
        public GameObject ThirdWildCard => m_thirdWildCard;
        public GameObject FourthWildCard => m_fourthWildCard;
        public GameObject FifthWildCard => m_fifthWildCard;
        public GameObject SixthWildCard => m_sixthWildCard;
        public GameObject WildcardContainer => m_wildcardContainer;
        public GameObject ExtraFlyingCard => m_extraFlyingCard;
        public GameObject BubblesEffectObject => m_bubblesEffectObject;
        public int TotalWildCardsCount
        {
            get => m_totalWildCards;
            set => m_totalWildCards = value;
        }

        [Header("Animations Settings")]
        [SerializeField]
        private float m_wildCardPreDelay = 2.28f;
        [SerializeField]
        private float m_wildCardFlyDuration = 0.71f;
        [SerializeField]
        private float m_wildCardEndDelay = 1.0f;
        /// <summary>
        /// Uniform scale factors for the extra flying card: it starts at StartScale, grows to
        /// NormalScale during the pre-delay and shrinks to EndScale while flying.
        /// </summary>
        [SerializeField]
        private float m_wildCardStartScale = 0.2f;
        [SerializeField]
        private float m_wildCardNormalScale = 0.9f;
        [SerializeField]
        private float m_wildCardEndScale = 0.7f;
        [SerializeField]
        private Vector3 m_wildCardStartRotation = new Vector3(0, 0, 0);
        [SerializeField]
        private Vector3 m_wildCardMiddleRotation = new Vector3(0, 0, 17.0f);
        public float WildCardPreDelay => m_wildCardPreDelay;
        public float WildCardFlyDuration => m_wildCardFlyDuration;
        public float WildCardEndDelay => m_wildCardEndDelay;
        public float WildCardStartScale => m_wildCardStartScale;
        public float WildCardNormalScale => m_wildCardNormalScale;
        public float WildCardEndScale => m_wildCardEndScale;
        /// <summary>
        /// Converted to a Quaternion on each read because it is assigned straight to
        /// transform.rotation, while the middle rotation stays in Euler angles for DORotate.
        /// </summary>
        public Quaternion WildCardStartRotation => Quaternion.Euler(m_wildCardStartRotation);
        public Vector3 WildCardMiddleRotation => m_wildCardMiddleRotation;
    }
}
