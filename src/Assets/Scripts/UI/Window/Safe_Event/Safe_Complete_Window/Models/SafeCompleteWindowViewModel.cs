/*
 * Serializable inspector references for the strongbox-complete window, exposed through read-only
 * getters. They cover the tap-to-continue button and its pulse animator, the crystal count text,
 * and the flying-crystal start point. They also cover the dragon's Spine graphic with its complete
 * and idle clips, and the Royal Club badge with its percent text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Spine.Unity;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models
{
    [global::System.Serializable]
    public class SafeCompleteWindowViewModel : ISafeCompleteWindowViewModel
    {
        [Header("Window Components")]
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimator;
        [SerializeField] private Button m_tapToContinueButton;
        [SerializeField] private TextMeshProUGUI m_crystalCountText;

        [Header("Animated Prefabs")]
        [SerializeField] private RectTransform m_crystalStartPosition;
        [SerializeField] private RectTransform m_dragonRect;
        [SerializeField] private SkeletonGraphic m_dragonAnimator;
        /// <summary>
        /// This clip's duration sets how long the mediator waits before switching the dragon to
        /// idle.
        /// </summary>
        [SerializeField] private AnimationReferenceAsset m_dragonCompleteAnimation;
        [SerializeField] private AnimationReferenceAsset m_dragonIdleAnimation;

        [Header("Royal Club")]
        [SerializeField] private GameObject m_royalClubBonusBadge;
        [SerializeField] private TextMeshProUGUI m_royalClubBonusPercentText;

        /// <summary>
        /// This is an auto-property, so it is not serialized and stays null until code assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public TapToContinueAnimatorController TapToContinueAnimator => m_tapToContinueAnimator;
        public Button TapToContinueButton => m_tapToContinueButton;
        public TextMeshProUGUI CrystalCountText => m_crystalCountText;

        public RectTransform CrystalStartPosition => m_crystalStartPosition;
        public RectTransform DragonRect => m_dragonRect;
        public SkeletonGraphic DragonAnimator => m_dragonAnimator;
        public AnimationReferenceAsset DragonCompleteAnimation => m_dragonCompleteAnimation;
        public AnimationReferenceAsset DragonIdleAnimation => m_dragonIdleAnimation;

        public GameObject RoyalClubBonusBadge => m_royalClubBonusBadge;
        public TextMeshProUGUI RoyalClubBonusPercentText => m_royalClubBonusPercentText;
    }
}
