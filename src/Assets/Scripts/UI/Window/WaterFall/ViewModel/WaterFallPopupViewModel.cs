/*
 * Serializable set of Inspector references and animation settings for the waterfall popup, exposed
 * through read-only properties of IWaterFallPopupViewModel. WaterFallPopup owns the instance,
 * fills in ThisWindow when injected, and hands it to the mediator, so the popup and the mediator
 * both read the same scene objects. Apart from ThisWindow, every value comes from the serialized
 * fields and is never changed in code.
 */
using System;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Elements;
using Assets.Scripts.UI.Elements.WaterFall;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.WaterFall.ViewModel
{
    [Serializable]
    public sealed class WaterFallPopupViewModel : IWaterFallPopupViewModel
    {
        [Header("Window Animation")]
        [SerializeField] private RectTransform m_animationShowParent;
        /// <summary>
        /// Shared by the show and hide tweens, so changing it changes both directions.
        /// </summary>
        [SerializeField] private float m_animationDuration = 0.7f;
        [SerializeField] private Ease m_animationEase = Ease.Linear;
        /// <summary>
        /// Start scale of the show tween and end scale of the hide tween; with the default of zero,
        /// the content grows from nothing and shrinks back to nothing.
        /// </summary>
        [SerializeField] private Vector3 m_animationHiddenScale = Vector3.zero;
        /// <summary>
        /// End scale of the show tween and start scale of the hide tween.
        /// </summary>
        [SerializeField] private Vector3 m_animationShownScale = Vector3.one;
        
        [Header("Main Content")]
        [SerializeField] private TextMeshProUGUI m_timerText;
        [SerializeField] private GameObject m_raycastBlocker;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private RectTransform m_contentSpawnParent;
        [SerializeField] private WaterFallPopupElement m_elementPrefab;
        [SerializeField] private WaterFallPopupArrow m_arrowPrefab;
        [SerializeField] private WaterFallPopupText m_regularTextPrefab;
        [SerializeField] private WaterFallPopupText m_unlimitedTextPrefab;
        
        [Header("Tap To Continue")]
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimatorController;
        [SerializeField] private Button m_tapToContinueButton;
        
        /// <summary>
        /// Assigned by WaterFallPopup.Construct, so it stays null until injection has run.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public RectTransform AnimationShowParent => m_animationShowParent;
        public float AnimationDuration => m_animationDuration;
        public Ease AnimationEase => m_animationEase;
        public Vector3 AnimationHiddenScale => m_animationHiddenScale;
        public Vector3 AnimationShownScale => m_animationShownScale;
        public TextMeshProUGUI TimerText => m_timerText;
        public GameObject RaycastBlocker => m_raycastBlocker;
        public Button CloseButton => m_closeButton;
        public RectTransform ContentSpawnParent => m_contentSpawnParent;
        public WaterFallPopupElement ElementPrefab => m_elementPrefab;
        public WaterFallPopupArrow ArrowPrefab => m_arrowPrefab;
        public WaterFallPopupText RegularTextPrefab => m_regularTextPrefab;
        public WaterFallPopupText UnlimitedTextPrefab => m_unlimitedTextPrefab;
        public TapToContinueAnimatorController TapToContinueAnimatorController => m_tapToContinueAnimatorController;
        public Button TapToContinueButton => m_tapToContinueButton;
    }
}
