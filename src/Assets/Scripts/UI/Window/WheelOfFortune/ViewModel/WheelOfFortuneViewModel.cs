/*
 * Inspector-filled reference bag for the wheel-of-fortune window. As a Serializable plain class,
 * its fields are stored inline in the owning window's serialized data. It exposes read-only
 * accessors to two alternative spin-button layouts, one with a free spin and one without, plus
 * royal-club badges, a crystal button and the wheel transform. It also holds a settable
 * spin-in-progress flag and a back-reference to the window.
 */
using System;
using Assets.Scripts.System.Application;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.WheelOfFortune.ViewModel
{
    [Serializable]
    public class WheelOfFortuneViewModel : IWheelOfFortuneViewModel
    {
        /// <summary>
        /// Header only groups the following fields under a label in the Inspector.
        /// </summary>
        [Header("Common Window Components")]
        [SerializeField] private Transform m_wheelTransform;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_crystalButton;
        [SerializeField] private TextMeshProUGUI m_crystalCountText;

        [Header("With Free Spin Model")]
        [SerializeField] private GameObject m_withFreeSpinButtonsPanel;
        [SerializeField] private Button m_freeSpinButtonOne;
        [SerializeField] private GameObject m_freeSpinOneCounter;
        [SerializeField] private TextMeshProUGUI m_freeSpinOneCounterText;
        [SerializeField] private Button m_adSpinButtonOne;
        [SerializeField] private Button m_coinSpinButtonOne;
        [SerializeField] private TextMeshProUGUI m_spinButtonTextOne;
        [SerializeField] private TextMeshProUGUI m_nextSpinCounterOne;
        [SerializeField] private TextMeshProUGUI m_freeSpinTextOne;

        [Header("Without Free Spin Model")]
        [SerializeField] private GameObject m_withoutFreeSpinButtonsPanel;
        [SerializeField] private Button m_freeSpinButtonTwo;
        [SerializeField] private GameObject m_freeSpinTwoCounter;
        [SerializeField] private TextMeshProUGUI m_freeSpinTwoCounterText;
        [SerializeField] private Button m_adSpinButtonTwo;
        [SerializeField] private Button m_coinSpinButtonTwo;
        [SerializeField] private GameObject m_adsTimerLabelTwo;
        [SerializeField] private TextMeshProUGUI m_spinButtonTextTwo;
        [SerializeField] private TextMeshProUGUI m_nextAdTimerTextTwo;
        [SerializeField] private Material m_bwShaderImageMaterialTwo;

        [Header("Royal Club")] 
        [SerializeField] private GameObject m_adIconFree;
        [SerializeField] private AnimatedRoyalElement m_royalElementFree;
        [SerializeField] private GameObject m_adIconNoFree;
        [SerializeField] private AnimatedRoyalElement m_royalElementNotFree;

        public Transform WheelTransform => m_wheelTransform;
        public Button CloseButton => m_closeButton;
        public Button CrystalButton => m_crystalButton;
        public TextMeshProUGUI CrystalCountText => m_crystalCountText;
        /// <summary>
        /// Plain flag with no logic; whatever code sets it decides when a spin counts as running.
        /// </summary>
        public bool IsSpinAnimationInProgress { get; set; }
        /// <summary>
        /// Read from game state on every access: the tutorial counts as finished only when the
        /// stored value is exactly 1, and a missing key falls back to 0, giving false.
        /// </summary>
        public bool IsWheelOfFortuneTutorFinished => ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF, 0) == 1;
        
        public GameObject WithFreeSpinButtonsPanel => m_withFreeSpinButtonsPanel;
        public Button FreeSpinButtonOne => m_freeSpinButtonOne;
        public GameObject FreeSpinOneCounter => m_freeSpinOneCounter;
        public TextMeshProUGUI FreeSpinOneCounterText => m_freeSpinOneCounterText;
        public Button ADSpinButtonOne => m_adSpinButtonOne;
        public Button CoinSpinButtonOne => m_coinSpinButtonOne;
        public TextMeshProUGUI SpinButtonTextOne => m_spinButtonTextOne;
        public TextMeshProUGUI NextSpinCounterOne => m_nextSpinCounterOne;
        public TextMeshProUGUI FreeSpinTextOne => m_freeSpinTextOne;
        
        public GameObject WithoutFreeSpinButtonsPanel => m_withoutFreeSpinButtonsPanel;
        public Button FreeSpinButtonTwo => m_freeSpinButtonTwo;
        public GameObject FreeSpinTwoCounter => m_freeSpinTwoCounter;
        public TextMeshProUGUI FreeSpinTwoCounterText => m_freeSpinTwoCounterText;
        public Button ADSpinButtonTwo => m_adSpinButtonTwo;
        public Button CoinSpinButtonTwo => m_coinSpinButtonTwo;
        public GameObject AdsTimerLabelTwo => m_adsTimerLabelTwo;
        public TextMeshProUGUI SpinButtonTextTwo => m_spinButtonTextTwo;
        public TextMeshProUGUI NextAdTimerTextTwo => m_nextAdTimerTextTwo;
        public Material BwShaderImageMaterialTwo => m_bwShaderImageMaterialTwo;

        /// <summary>
        /// Set by WheelOfFortuneWindow in Construct before the model is handed to the mediator.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public GameObject AdIconFree => m_adIconFree;
        public AnimatedRoyalElement RoyalElementFree => m_royalElementFree;
        public GameObject AdIconNoFree => m_adIconNoFree;
        public AnimatedRoyalElement RoyalElementNotFree => m_royalElementNotFree;
    }
}
