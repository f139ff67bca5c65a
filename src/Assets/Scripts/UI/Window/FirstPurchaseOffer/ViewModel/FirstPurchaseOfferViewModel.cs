/*
 * Inspector-set references for the offer window: the two offer cards, three anchored positions for
 * the one-card and two-card layouts, and the close button, all exposed read-only. The window
 * assigns ThisWindow when it is constructed.
 */
using Assets.Scripts.UI.Window.FirstPurchaseOffer;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer.ViewModel
{
    [Serializable]
    public class FirstPurchaseOfferViewModel : IFirstPurchaseOfferViewModel
    {
        #region  offer elements
        [Header("Offer elements")]
        [SerializeField]
        private FirstPurchaseOfferElement m_boostersOffer;
        [SerializeField]
        private FirstPurchaseOfferElement m_crystalsOffer;
        #endregion

        #region window settings
        [Header("Window Settings")]
        [SerializeField]
        private Vector2 m_singleElementPosition = Vector2.one;
        [SerializeField]
        private Vector2 m_doubleElementLeftPosition = Vector2.one;
        [SerializeField]
        private Vector2 m_doubleElementRightPosition = Vector2.one;
        [SerializeField]
        private Button m_closeButton;
        #endregion

        public BaseWindow ThisWindow { get; set; }
        public Vector2 SingleElementPosition => m_singleElementPosition;
        public Vector2 DoubleElementLeftPosition => m_doubleElementLeftPosition;
        public Vector2 DoubleElementRightPosition => m_doubleElementRightPosition;
        public Button CloseButton => m_closeButton;
        public FirstPurchaseOfferElement BoostersOffer => m_boostersOffer;
        public FirstPurchaseOfferElement CrystalsOffer => m_crystalsOffer;
    }
}
