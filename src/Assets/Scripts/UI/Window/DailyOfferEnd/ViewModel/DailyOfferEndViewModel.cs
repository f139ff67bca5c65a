/*
 * Serializable inspector data for the end window. It holds the Gotcha button and the owning window
 * reference that the window assigns in Construct.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.DailyOfferEnd.ViewModel
{
    [Serializable]
    public sealed class DailyOfferEndViewModel : IDailyOfferEndViewModel
    {
        #region Serialize Variables

        [SerializeField] private Button m_gotchaButton;

        #endregion Serialize Variables

        #region Public Variables

        public BaseWindow ThisWindow { get; set; }

        public Button GotchaButton => m_gotchaButton;

        #endregion Public Variables
    }
}
