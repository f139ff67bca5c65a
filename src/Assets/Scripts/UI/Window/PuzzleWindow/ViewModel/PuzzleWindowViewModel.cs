/*
 * Serializable bundle of the puzzle window's UI references, assigned in the Unity inspector and
 * exposed read-only, plus a runtime ThisWindow back-reference that PuzzleWindow.Construct sets.
 */
using System;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.PuzzleWindow.ViewModel
{
    /// <summary>
    /// Serializable lets Unity store this class inline as the window's SerializeField, so its
    /// private fields show in the inspector.
    /// </summary>
    [Serializable]
    public class PuzzleWindowViewModel : IPuzzleWindowViewModel, IViewModel
    {
        [SerializeField] private RectTransform m_puzzleWindowRect;
        [SerializeField] private TextMeshProUGUI m_congratulationText;
        [SerializeField] private TextMeshProUGUI m_tapToContinueText;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimator;
        
        /// <summary>
        /// An auto-property without SerializeField is not saved by Unity, so it is null until the
        /// owning window assigns it at runtime.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        
        public RectTransform PuzzleWindowRect
        {
            get { return m_puzzleWindowRect; }
        }

        public TextMeshProUGUI CongratulationText
        {
            get { return m_congratulationText; }
        }

        public TextMeshProUGUI TapToContinueText
        {
            get { return m_tapToContinueText; }
        }
        
        public Button CloseButton
        {
            get { return m_closeButton; }
        }

        /// <summary>
        /// May be null when not assigned in the inspector; PuzzleWindow.Close checks for that
        /// before stopping its routine.
        /// </summary>
        public TapToContinueAnimatorController TapToContinueAnimator
        {
            get { return m_tapToContinueAnimator; }
        }
    }
}
