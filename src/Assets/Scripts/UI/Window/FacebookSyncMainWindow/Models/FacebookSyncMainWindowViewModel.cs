/*
 * Holds inspector-assigned text labels for two areas, a tip and the main window, each showing a
 * level number, a star count and a crystal count. Mediators read them through read-only
 * properties, and ThisWindow is the only member filled at runtime.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models
{
    [Serializable]
    public class FacebookSyncMainWindowViewModel : IFacebookSyncMainWindowViewModel
    {
        #region tip
        [Header("Tip Content Data")]
        [SerializeField]
        private TextMeshProUGUI m_tipLevelNumberText;
        [SerializeField]
        private TextMeshProUGUI m_tipStarsCountText;
        [SerializeField]
        private TextMeshProUGUI m_tipCrystalsCountText;
        #endregion

        #region window
        [Header("Window Content Data")]
        [SerializeField]
        private TextMeshProUGUI m_windowLevelNumberText;
        [SerializeField]
        private TextMeshProUGUI m_windowStarsCountText;
        [SerializeField]
        private TextMeshProUGUI m_windowCrystalsCountText;
        #endregion

        /// <summary>
        /// An auto-property is not serialized by Unity, so this stays null until the owning window
        /// assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public TextMeshProUGUI TipLevelNumberText => m_tipLevelNumberText;
        public TextMeshProUGUI TipStarsCountText => m_tipStarsCountText;
        public TextMeshProUGUI TipCrystalsCountText => m_tipCrystalsCountText;
        public TextMeshProUGUI WindowLevelNumberText => m_windowLevelNumberText;
        public TextMeshProUGUI WindowStarsCountText => m_windowStarsCountText;
        public TextMeshProUGUI WindowCrystalsCountText => m_windowCrystalsCountText;
    }
}
