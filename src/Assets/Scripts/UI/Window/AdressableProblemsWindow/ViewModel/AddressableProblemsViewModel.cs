/*
 * Serializable holder for the scene references of the addressable-problem window, filled in the
 * Unity Inspector and exposed read-only to the mediators. Besides images, texts and buttons, it
 * holds two template rects that the body text copies its layout from and a list of content entries
 * that is searched by problem type. ThisWindow is the only settable property and is passed back
 * when a mediator asks for the window to close.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.WindowViewData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.ViewModel
{
    [Serializable]
    public class AddressableProblemsViewModel : IAddressableProblemsViewModel
    {
        #region Decoration Area

        [Header("Decorations")] [SerializeField]
        private Image m_headerImage;

        [SerializeField] private Image m_bodyDecorationImage;

        [SerializeField] private Image m_longSpiderImage;

        [SerializeField] private Image m_shortSpiderImage;

        #endregion

        #region  Texts Area

        [Header("Text Components")] [SerializeField]
        private TextMeshProUGUI m_headerText;

        [SerializeField] private TextMeshProUGUI m_bodyText;

        #endregion

        #region Buttons Area

        [Header("Buttons")] [SerializeField] private Button m_retryButton;

        [SerializeField] private Button m_confirmButton;

        #endregion

        #region Progress Bar Area

        [Header("Progress Bar")] [SerializeField]
        private Image m_progressBarImage;

        [SerializeField] private Image m_progressBarFillImage;

        #endregion

        #region Body text area

        [Header("Body Text Size Examples")] [SerializeField]
        private RectTransform m_bodyTextRect;

        /// <summary>
        /// Template whose anchored position and size delta are copied onto the body text when an
        /// entry asks for big text.
        /// </summary>
        [SerializeField] private RectTransform m_bigBodyTextExample;

        /// <summary>
        /// Template for the small layout, copied the same way when an entry's IsBigBodyText is
        /// false.
        /// </summary>
        [SerializeField] private RectTransform m_smallBodyTextExample;

        #endregion

        #region WindowContent Area

        [Header("Window Content Data List")] [SerializeField]
        private List<AddressableWindowViewData> m_windowContentData;

        #endregion

        #region IAddressableProblemsViewModel Interface Properties

        /// <summary>
        /// Set from outside after construction; mediators pass it to the event holder to close this
        /// window.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public List<AddressableWindowViewData> WindowContentData => m_windowContentData;
        public Image HeaderImage => m_headerImage;
        public Image BodyDecorationImage => m_bodyDecorationImage;
        public Image LongSpiderImage => m_longSpiderImage;
        public Image ShortSpiderImage => m_shortSpiderImage;
        public TextMeshProUGUI HeaderText => m_headerText;
        public TextMeshProUGUI BodyText => m_bodyText;
        public Button RetryButton => m_retryButton;
        public Button ConfirmButton => m_confirmButton;
        /// <summary>
        /// Exposes the progress bar's background image; the mediators toggle its GameObject to hide
        /// the bar.
        /// </summary>
        public Image LoadingProgressBar => m_progressBarImage;
        public Image ProgressBarFill => m_progressBarFillImage;
        public RectTransform BodyTextRectTransform => m_bodyTextRect;
        public RectTransform BigBodyTextExample => m_bigBodyTextExample;
        public RectTransform SmallBodyTextExample => m_smallBodyTextExample;

        #endregion
    }
}
