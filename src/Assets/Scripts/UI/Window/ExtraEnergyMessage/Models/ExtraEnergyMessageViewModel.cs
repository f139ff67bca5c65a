/*
 * Serializable view model that gives the mediator the close button, the energy counter text and an
 * optional tap-to-continue animator. ThisWindow is assigned at runtime by the window itself.
 */
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ExtraEnergyMessage.Models
{
    [global::System.Serializable]
    public class ExtraEnergyMessageViewModel : IExtraEnergyMessageViewModel
    {
        public BaseWindow ThisWindow { get; set; }

        [SerializeField]
        private Button m_closeButton;

        [SerializeField]
        private TextMeshProUGUI m_energyCounter;

        [SerializeField]
        private TapToContinueAnimatorController m_tapToContinueAnimator;

        public TextMeshProUGUI EnergyCounter => m_energyCounter;
        /// <summary>
        /// May be left unassigned; the mediator checks it for null before each use.
        /// </summary>
        public TapToContinueAnimatorController TapToContinueAnimator => m_tapToContinueAnimator;
        public Button CloseButton => m_closeButton;
    }
}
