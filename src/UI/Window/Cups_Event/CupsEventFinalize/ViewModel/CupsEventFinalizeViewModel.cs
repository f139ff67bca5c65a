/*
 * Serializable bundle of the finalize window's buttons, texts and objects. The inspector fills
 * these, and they are exposed read-only, apart from the window reference that is assigned at
 * runtime.
 */
using System;
using Assets.Scripts.UI.Window;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.Cups_Event.CupsEventFinalize.ViewModel
{
    [Serializable]
    public class CupsEventFinalizeViewModel : ICupsEventFinalizeViewModel
    {
        [Header("Buttons Components")]
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_confirmButton;
        
        [Header("Text Components")]
        [SerializeField] private TextMeshProUGUI m_timerText;
        [SerializeField] private TextMeshProUGUI m_bodyText;

        [Header("Object Components")] 
        [SerializeField] private GameObject m_decorationObject;
        [SerializeField] private GameObject m_confirmButtonObject;
        
        /// <summary>
        /// Not serialized; the owning window assigns it in Construct so the mediator can refer back
        /// to the window.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public TextMeshProUGUI TimerText => m_timerText;
        
        public TextMeshProUGUI BodyText => m_bodyText;

        public Button CloseButton => m_closeButton;

        public Button ConfirmButton => m_confirmButton;
        
        public GameObject DecorationsObject => m_decorationObject;

        /// <summary>
        /// A GameObject kept apart from the ConfirmButton component, so it can be toggled without
        /// touching the button's listeners.
        /// </summary>
        public GameObject ConfirmObject => m_confirmButtonObject;
    }
}
