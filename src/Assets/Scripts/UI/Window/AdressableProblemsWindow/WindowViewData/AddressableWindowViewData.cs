/*
 * One Inspector-configured content entry for the addressable-problem window, matched to the
 * current problem by its type, setting the header and body sprites, which images show, the body
 * text layout and the localization keys.
 */
using System;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.WindowViewData
{
    [Serializable]
    public class AddressableWindowViewData
    {
        #region Header Area

        [Header("Window Type")]
        [SerializeField] private AdressableProblemType m_problemType;

        [Header("Header Area")]
        [SerializeField] private bool m_hasDifferentHeaderImage;

        [SerializeField] private Sprite m_headerImageSprite;

        #endregion

        #region Body Area

        [Header("Body Area")]
        [SerializeField] private Sprite m_bodyDecorImageSprite;

        [SerializeField] private bool m_hasLongSpider;

        #endregion

        #region Down Area

        [SerializeField] private bool m_hasShortSpider;

        #endregion

        #region Body Content Area

        /// <summary>
        /// Defaults to true, so new entries use the big body text template unless switched off.
        /// </summary>
        [SerializeField] private bool m_isBigBodyText = true;

        #endregion

        #region Localization Keys

        [Header("Localization Keys")]
        [SerializeField] private string m_headerLocalizationKey = string.Empty;

        [SerializeField] private string m_bodyLocalizationKey = string.Empty;

        #endregion

        #region Content Properties

        public AdressableProblemType ProblemType => m_problemType;
        public bool HasDifferentHeaderImage => m_hasDifferentHeaderImage;
        public Sprite HeaderImageSprite => m_headerImageSprite;
        public Sprite BodyDecorImageSprite => m_bodyDecorImageSprite;
        public bool HasLongSpider => m_hasLongSpider;
        public bool HasShortSpider => m_hasShortSpider;
        public bool IsBigBodyText => m_isBigBodyText;
        public string HeaderLocalizationKey => m_headerLocalizationKey;
        public string BodyLocalizationKey => m_bodyLocalizationKey;

        #endregion
    }
}
