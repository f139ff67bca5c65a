/*
 * Holds the Inspector-assigned references and tuning values for the cups leaderboard window. It
 * exposes them through read-only properties, so code using ICupsLeaderboardWindowViewModel can
 * read them but not reassign them. Only ThisWindow is writable; it is filled in code rather than
 * serialized.
 */
using System;
using DG.Tweening;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.System.Tools;
using UI.Window.Cups_Event.Cups_LeaderboardElement;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Models
{    [Serializable]
    public class CupsLeaderboardWindowViewModel : ICupsLeaderboardWindowViewModel
    {
        /// <summary>
        /// Header attributes only group the fields in the Inspector and have no runtime effect.
        /// </summary>
        [Header("Window Content")]
        [SerializeField] private GameObject m_windowRaycastBlocker;
        [SerializeField] private Button m_closeWindowButton;
        [SerializeField] private Button m_playButton;
        [SerializeField] private Button m_helpButton;
        [SerializeField] private TextMeshProUGUI m_timerText;
        [SerializeField] private TextMeshProUGUI m_playButtonText;

        [Header("Leaderboard List Content")]
        [SerializeField] private RectTransform m_scrollRectRect;
        [SerializeField] private Transform m_contentHolder;
        [SerializeField] private CupsLeaderboardElement m_leaderboardElement;
        /// <summary>
        /// The initializers 6 and 74 are defaults for a newly added component; values saved in the
        /// scene or prefab override them.
        /// </summary>
        [SerializeField] private int m_totalVisibleElementsCount = 6;
        [SerializeField] private float m_elementHeight = 74f;

        [Header("Animated Reward Element")]
        [SerializeField] private CupsRewardCollectElement m_rewardCollectElement;

        [Header("Leaderboard Animation Settings")]
        [SerializeField] private RectTransform m_scrollRect;
        [SerializeField] private AnimationCurve m_customEaseCurve;
        /// <summary>
        /// The serialized default of 1.45 is read through AnimationDuration, alongside
        /// CustomEaseCurve.
        /// </summary>
        [SerializeField] private float m_animationDuration = 1.45f;

        /// <summary>
        /// Unity does not serialize auto-properties, so this stays null until code assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public GameObject WindowRaycastBlocker => m_windowRaycastBlocker;
        public Button CloseWindowButton => m_closeWindowButton;
        public Button PlayButton => m_playButton;
        public Button HelpButton => m_helpButton;
        public TextMeshProUGUI TimerText => m_timerText;
        public TextMeshProUGUI PlayButtonText => m_playButtonText;

        public RectTransform ScrollRectRect => m_scrollRectRect;
        public Transform ContentHolder => m_contentHolder;
        public CupsLeaderboardElement LeaderboardElement => m_leaderboardElement;
        public CupsRewardCollectElement RewardCollectElement => m_rewardCollectElement;
        public RectTransform ScrollRect => m_scrollRect;

        public int TotalVisibleElementsCount => m_totalVisibleElementsCount;
        public float ElementHeight => m_elementHeight;
        public AnimationCurve CustomEaseCurve => m_customEaseCurve;
        public float AnimationDuration => m_animationDuration;
    }
}
