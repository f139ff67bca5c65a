/*
 * Serializable inspector data for the daily offer popup. It groups the window scale animation,
 * regular and no-internet content, two reward element lists, a progress bar, the tap-to-continue
 * controls and the character slide. Each group's fields are exposed through read-only properties,
 * except ThisWindow, which the popup assigns in its Construct before handing the model to its
 * mediator. The popup itself reads the window animation, character and button members.
 */
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Elements.DailyOffer;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.DailyOffer.ViewModel
{
    /// <summary>
    /// Serializable lets Unity store these fields inside the popup's inspector data, so the field
    /// initializers are only starting values that each prefab can override.
    /// </summary>
    [Serializable]
    public sealed class DailyOfferViewModel : IDailyOfferViewModel
    {
        
        [Header("Window Animation")]
        [SerializeField] private RectTransform m_animationShowParent;
        /// <summary>
        /// Duration in seconds shared by the show and hide scale tweens, applied to both the
        /// content parent and the core loop button.
        /// </summary>
        [SerializeField] private float m_animationDuration = 0.7f;
        [SerializeField] private Ease m_animationEase = Ease.Linear;
        /// <summary>
        /// The popup tweens between these two scales. On show it goes from hidden (zero by default)
        /// to shown (one by default), and on close it goes back the other way.
        /// </summary>
        [SerializeField] private Vector3 m_animationHiddenScale = Vector3.zero;
        [SerializeField] private Vector3 m_animationShownScale = Vector3.one;

        [Header("Regular Content")]
        [SerializeField] private GameObject m_regularViewParent;
        /// <summary>
        /// Scaled together with the content parent in both window tweens and wired to the
        /// mediator's core loop click.
        /// </summary>
        [SerializeField] private Button m_coreLoopButton;

        [Header("No Internet")]
        [SerializeField] private Button m_noInternetCloseButton;
        [SerializeField] private Button m_noInternetRefreshButton;
        [SerializeField] private GameObject m_noInternetViewParent;
        [SerializeField] private GameObject m_progressBarAreaViewParent;

        [Header("Daily Taro Rewards")]
        [SerializeField] private List<DailyOfferPopupElement> m_taroDailyRewardList;

        [Header("Daily Calendar Rewards")]
        [SerializeField] private List<DailyOfferMilestoneElement> m_dailyCalendarRewardsList;

        [Header("Progress")]
        [SerializeField] private RectTransform m_progressBarRect;
        /// <summary>
        /// Defaults to (1, 1), so it must be set in the inspector for a bar of real size.
        /// </summary>
        [SerializeField] private Vector2 m_progressBarMaxSize = Vector2.one;
        [SerializeField] private float m_progressBarFillSpeed = 0.65f;
        [SerializeField] private Ease m_progressBarFillEase = Ease.InCubic;

        [Header("Tap To Coninue")]
        [SerializeField] private TapToContinueAnimatorController m_tapToController;
        [SerializeField] private Button m_tapToButton;

        [Header("Character")]
        [SerializeField] private RectTransform m_characterObject;
        /// <summary>
        /// Marker rects whose anchoredPosition gives the off-screen and resting spots. When the
        /// character snaps to the start marker it copies the full position, but the tween moves
        /// only its x toward the end marker.
        /// </summary>
        [SerializeField] private RectTransform m_hidedCharacterPostion;
        [SerializeField] private RectTransform m_regularCharacterPostion;
        /// <summary>
        /// Duration in seconds of the character slide. The popup's initial 0.3-second delay is
        /// added on top of it.
        /// </summary>
        [SerializeField] private float m_characterAnimationDuration = 0.3f;
        [SerializeField] private Ease m_characterAnimationEase = Ease.Linear;

        /// <summary>
        /// Not serialized. The owning window sets it during injection, so code holding only the
        /// view model can still refer to that window.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        /// <summary>
        /// The root that the show and hide tweens scale as one unit.
        /// </summary>
        public RectTransform AnimationShowParent => m_animationShowParent;

        public float AnimationDuration => m_animationDuration;

        public Ease AnimationEase => m_animationEase;

        public Vector3 AnimationHiddenScale => m_animationHiddenScale;

        public Vector3 AnimationShownScale => m_animationShownScale;

        public GameObject RegularViewParent => m_regularViewParent;

        public Button CoreLoopButton => m_coreLoopButton;

        public Button NoInternetCloseButton => m_noInternetCloseButton;

        public Button NoInternetRefreshButton => m_noInternetRefreshButton;

        public GameObject NoInternetViewParent => m_noInternetViewParent;

        public GameObject ProgressBarAreaViewParent => m_progressBarAreaViewParent;

        public List<DailyOfferPopupElement> TaroDailyRewardList => m_taroDailyRewardList;

        public List<DailyOfferMilestoneElement> DailyCalendarRewardsList => m_dailyCalendarRewardsList;

        public RectTransform ProgressBarRect => m_progressBarRect;

        public Vector2 ProgressBarMaxSize => m_progressBarMaxSize;

        public float ProgressBarFillSpeed => m_progressBarFillSpeed;

        public Ease ProgressBarFillEase => m_progressBarFillEase;

        public TapToContinueAnimatorController TapToController => m_tapToController;

        public Button TapToButton => m_tapToButton;

        public RectTransform CharacterObject => m_characterObject;

        public RectTransform HidedCharacterPosition => m_hidedCharacterPostion;

        public RectTransform RegularCharacterPosition => m_regularCharacterPostion;

        public float CharacterAnimationDuration => m_characterAnimationDuration;

        public Ease CharacterAnimationEase => m_characterAnimationEase;
    }
}
