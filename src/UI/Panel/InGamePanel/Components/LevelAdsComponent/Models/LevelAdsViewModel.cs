using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Components.LevelAdsComponent.Models {
    /// <summary>
    /// Serializable holder for the Inspector references and tuning values that LevelAdsView reads
    /// through these properties. It covers the animated rect, progress and reward images, ads
    /// button object, price text and both offer buttons, plus the scale, fill and animation
    /// settings.
    /// </summary>
    [Serializable] public class LevelAdsViewModel: ILevelAdsViewModel
    {
        [SerializeField] private RectTransform m_objectToAnimateRect = null;
        [SerializeField] private Image m_progres = null;
        [SerializeField] private Image m_rewardImage = null;
        [SerializeField] private GameObject m_adsButtonObject = null;
        [SerializeField] private TextMeshProUGUI m_buttonPriceText = null;
        [SerializeField] private Button m_playOfferButton = null;
        [SerializeField] private Button m_secondPlayOfferButton = null;


        [HeaderAttribute("View Settings")]
        [SerializeField] private Vector3 m_hiddenOfferScaleValue = Vector3.zero;
        [SerializeField] private Vector3 m_activeOfferScaleValue = Vector3.one;
        /// <summary>
        /// Fill applied on reset; the default of 1 starts the progress bar full.
        /// </summary>
        [SerializeField] private float m_progressStartValue = 1f;

        [HeaderAttribute("Animation Settings")]
        [SerializeField] private float m_animationScaleDuration = 1f;
        [SerializeField] private float m_animationPunchDuration = 0.2f;
        /// <summary>
        /// This is the punch strength for both show and hide. At its default of zero the punch step
        /// changes nothing visually but still spends AnimationPunchDuration in the sequence.
        /// </summary>
        [SerializeField] private Vector3 m_animationPunchForceValue = Vector3.zero;

        /// <summary>
        /// This field is not serialized, so Unity leaves it null until something assigns it through
        /// ThisComponent.
        /// </summary>
        private LevelAdsView m_thisComponent;

        public LevelAdsView ThisComponent { get => m_thisComponent; set => m_thisComponent = value; }
        public RectTransform ObjectToAnimateRect { get => m_objectToAnimateRect; set => m_objectToAnimateRect = value; }
        public Image Progres { get => m_progres; set => m_progres = value; }
        public Image RewardImage { get => m_rewardImage; set => m_rewardImage = value; }
        public GameObject AdsButtonObject { get => m_adsButtonObject; set => m_adsButtonObject = value; }

        /// <summary>
        /// This is the only member here without a setter; the view only writes the text of the
        /// component.
        /// </summary>
        public TextMeshProUGUI ButtonPriceText => m_buttonPriceText;
        public Button PlayOfferButton { get => m_playOfferButton; set => m_playOfferButton = value; }
        public Button SecondPlayOfferButton { get => m_secondPlayOfferButton; set => m_secondPlayOfferButton = value; }
        public Vector3 HiddenOfferScaleValue { get => m_hiddenOfferScaleValue; set => m_hiddenOfferScaleValue = value; }
        public Vector3 ActiveOfferScaleValue { get => m_activeOfferScaleValue; set => m_activeOfferScaleValue = value; }
        public float ProgressStartValue { get => m_progressStartValue; set => m_progressStartValue = value; }
        public float AnimationScaleDuration { get => m_animationScaleDuration; set => m_animationScaleDuration = value; }
        public float AnimationPunchDuration { get => m_animationPunchDuration; set => m_animationPunchDuration = value; }
        public Vector3 AnimationPunchForceValue { get => m_animationPunchForceValue; set => m_animationPunchForceValue = value; }


    }
}
