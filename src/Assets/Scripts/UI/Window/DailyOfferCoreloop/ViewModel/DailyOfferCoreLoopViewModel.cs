/*
 * Serializable inspector data for the core loop window. It holds the tap-to-continue button, its
 * animator controller, and the owning window reference assigned during injection.
 */
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.DailyOfferCoreloop.ViewModel
{
    [Serializable]
    public sealed class DailyOfferCoreLoopViewModel : IDailyOfferCoreLoopViewModel
    {
        #region Serialize Variables

        [Header("Content")]
        [SerializeField] private Button m_tapToContinueButton;

        [SerializeField] private TapToContinueAnimatorController m_tapToController;

        #endregion Serialize Variables

        #region Public Variables

        /// <summary>
        /// Not serialized; the core loop window assigns it in Construct.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public Button TapToContinueButton => m_tapToContinueButton;

        public TapToContinueAnimatorController TapToController => m_tapToController;

        #endregion Public Variables
    }
}
