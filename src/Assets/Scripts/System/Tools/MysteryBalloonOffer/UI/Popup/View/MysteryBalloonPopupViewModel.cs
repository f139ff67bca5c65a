/*
 * Serializable holder of the balloon popup's scene references and tuning values, exposed read-only
 * through the view model interface the mediator consumes. The mediator reads the four corner
 * anchors to build its path, moves ObjectToMove along it, and places it at the anchor from
 * RandomSpawnPositions. It also swaps the balloon and question sprites and toggles the ad button.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Assets.Scripts.UI.Window;
using UI.Spine_Elements;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.View
{
    [Serializable]
    public sealed class MysteryBalloonPopupViewModel : IMysteryBalloonPopupViewModel
    {
        /// <summary>
        /// The number of random edge-to-edge legs. The mediator makes two points per move and
        /// multiplies the balloon speed by this value for the loop time, so the default of 10 with
        /// speed 2 gives a 20 s pass; the value must be at least 1.
        /// </summary>
        [SerializeField] private int m_numberOfMoves = 10;
        [SerializeField] private float m_hideDuration = 0.6f;
        
        [Header("Random Spawn Pos")]
        [SerializeField] private List<MysteryBalloonSpawnData> m_randomSpawnPositions;
        
        [Header("Controlls")]
        [SerializeField] private Image m_balloonImage;
        [SerializeField] private Image m_regularQuestionImage;
        [SerializeField] private Image m_smallQuestionImage;
        
        [Header("Content")]
        [SerializeField] private Button m_adButton;

        [Header("Animation")] 
        [SerializeField] private RectTransform m_objectToMove;
        /// <summary>
        /// Corner anchors whose world positions bound the path. Each edge is the segment between
        /// two of them, and TopRight is also the path's last point.
        /// </summary>
        [SerializeField] private RectTransform m_bottomLeft;
        [SerializeField] private RectTransform m_bottomRight;
        [SerializeField] private RectTransform m_topLeft;
        [SerializeField] private RectTransform m_topRight;

        [Header("Fade Hide")]
        [SerializeField] private CanvasGroup m_bubbleCanvasGroup;
        
        [Header("Royal")]
        [SerializeField] private AnimatedRoyalElement m_animatedRoyalElement;
        
        #region IViewModelInterface

        public BaseWindow ThisWindow { get; set; }
        
        public List<MysteryBalloonSpawnData> RandomSpawnPositions => m_randomSpawnPositions;
        public Image BalloonImage => m_balloonImage;
        public Image RegularQuestionImage => m_regularQuestionImage;
        public Image SmallQuestionImage => m_smallQuestionImage;
        public Button AdButton => m_adButton;
        public RectTransform ObjectToMove => m_objectToMove;
        public RectTransform BottomLeft => m_bottomLeft;
        public RectTransform BottomRight => m_bottomRight;
        public RectTransform TopLeft => m_topLeft;
        public RectTransform TopRight => m_topRight;
        public int NumberOfMoves => m_numberOfMoves;
        public CanvasGroup BubbleCanvasGroup => m_bubbleCanvasGroup;
        public float HideDuration => m_hideDuration;
        /// <summary>
        /// The mediator constructs and then initializes this element, and awaits its click handling
        /// before the ad flow continues.
        /// </summary>
        public AnimatedRoyalElement AnimatedRoyalElement => m_animatedRoyalElement;

        #endregion
    }
}
