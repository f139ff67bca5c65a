/*
 * Serializable so Unity fills the text label and both buttons from the inspector when this model
 * is a field of the window. ThisWindow is an auto-property that Unity does not serialize, and the
 * window's Construct sets it at runtime.
 */
namespace Assets.Scripts.System.Tools.FreeCrystalWindow.UI.ViewModel
{
    using global::System;
    using TMPro;
    using Assets.Scripts.UI.Window;
    using UnityEngine;
    using UnityEngine.UI;
    
    [Serializable]
    public class FreeCrystalViewModel : IFreeCrystalViewModel
    {
        [SerializeField] private TextMeshProUGUI _crystalCountText;
        [SerializeField] private Button _claimButton;
        [SerializeField] private Button _closeButton;

        public TextMeshProUGUI CrystalCountText => _crystalCountText;

        public Button ClaimButton => _claimButton;

        public Button CloseButton => _closeButton;
        
        public BaseWindow ThisWindow { get; set; }
    }
}
