/*
 * Serializable holder for the inspector-assigned references and tuning values of the snake offer
 * popup, exposed read-only, plus one window reference set at runtime. SnakeOfferPopup fills
 * ThisWindow during injection and passes the whole object to its mediator through SetModel. The
 * popup itself reads the two buttons from here to attach click handlers.
 */
using Assets.Scripts.UI.Window;
using DG.Tweening;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Popup.ViewModel
{
    [Serializable]
    public sealed class SnakeOfferPopupViewModel : ISnakeOfferPopupViewModel
    {
        [Header("Content")]
        [SerializeField]
        private RectTransform m_headerSpawnPosition = default;
        [SerializeField]
        private RectTransform m_plateSpawnParent = default;
        [SerializeField]
        private Button m_closeButton = default;
        [SerializeField]
        private Button m_hideAllTipsButton = default;

        [Header("Animation")]
        [SerializeField]
        private float m_plateMoveSpeed = default;
        /// <summary>
        /// Ease is the DOTween easing curve type applied to plate moves.
        /// </summary>
        [SerializeField]
        private Ease m_plateMoveEase = default;
        [SerializeField]
        private float m_delayForRewardAnimation = default;

        [Header("Positions")]
        [SerializeField]
        private List<SnakeOfferMovePositionData> m_regularPositionsData = default;
        [SerializeField]
        private List<SnakeOfferMovePositionData> m_centeredPositionsData = default;
        [SerializeField]
        private RectTransform m_outOfScreenLeftPosition = default;

        /// <summary>
        /// Assigned by SnakeOfferPopup.Construct, so it is null before injection.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public RectTransform HeaderSpawnPosition => m_headerSpawnPosition;
        public RectTransform PlateSpawnParent => m_plateSpawnParent;
        public Button CloseButton => m_closeButton;
        public Button HideAllTipsButton => m_hideAllTipsButton;

        public float PlateMoveSpeed => m_plateMoveSpeed;
        public Ease PlateMoveEase => m_plateMoveEase;
        public float DelayForRewardAnimation => m_delayForRewardAnimation;

        public List<SnakeOfferMovePositionData> RegularPositionsData => m_regularPositionsData;
        public List<SnakeOfferMovePositionData> CenteredPositionsData => m_centeredPositionsData;
        public RectTransform OutOfScreenLeftPosition => m_outOfScreenLeftPosition;
    }
}
