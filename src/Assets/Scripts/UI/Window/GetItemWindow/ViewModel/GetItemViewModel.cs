/*
 * Serializable set of inspector-assigned UI references for the item reward window, exposed
 * read-only to GetItemMediator. It also holds a settable window reference that the mediator passes
 * to the close event.
 */
using System;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Window.GetRewardWindow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GetItemWindow.ViewModel
{
    [Serializable]
    public class GetItemViewModel : IGetItemViewModel
    {
        [SerializeField] private TextMeshProUGUI                      m_enjoyDisplayLableText;
        [SerializeField] private Image m_mainImage;
        /// <summary>
        /// Used only when there are more than six rewards, and then receives the first two.
        /// </summary>
        [SerializeField] private HorizontalLayoutGroup                m_upperLayoutGroup;
        /// <summary>
        /// Receives every reward when there are six or fewer, otherwise all rewards after the first
        /// two.
        /// </summary>
        [SerializeField] private HorizontalLayoutGroup                m_lowerLayoutGroup;
        /// <summary>
        /// Hidden on each setup.
        /// </summary>
        [SerializeField] private TextMeshProUGUI                      m_singularText;
        /// <summary>
        /// Made interactable only when the fade-in finishes.
        /// </summary>
        [SerializeField] private Button                               m_ttcButton;
        /// <summary>
        /// Faded from 0 to 1 alpha when the window is displayed.
        /// </summary>
        [SerializeField] private CanvasGroup                          m_canvasAlpha;
        /// <summary>
        /// Prefab cloned once per reward.
        /// </summary>
        [SerializeField] private GetRewardObject                      m_layoutElement;
        /// <summary>
        /// Optional; the mediator null-checks it before every use.
        /// </summary>
        [SerializeField] private TapToContinueAnimatorController      m_tapToContinueAnimator;

        public TextMeshProUGUI                      EnjoyDisplayLableText        => m_enjoyDisplayLableText;
        public Image MainImage         => m_mainImage;
        public HorizontalLayoutGroup                UpperLayoutGroup             => m_upperLayoutGroup;
        public HorizontalLayoutGroup                LowerLayoutGroup             => m_lowerLayoutGroup;
        public TextMeshProUGUI                      SingularText                 => m_singularText;
        public Button                               TtcButton                    => m_ttcButton;
        public CanvasGroup                          CanvasAlpha                  => m_canvasAlpha;
        public GetRewardObject                      LayoutElement                => m_layoutElement;
        public TapToContinueAnimatorController      TapToContinueAnimator        => m_tapToContinueAnimator;

        public BaseWindow ThisWindow { get; set; }
    }
}
