/*
 * Exposes the popup's CanvasGroup, whose alpha the mediator tweens to show and hide it, and the
 * window reference that is passed back when closing.
 */
using System;
using Assets.Scripts.UI.Tools;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.AdsNotReadyPopup.ViewModel
{
    [Serializable]
    public class AdsNotReadyViewModel : IAdsNotReadyViewModel
    {
        #region Header Area

        [SerializeField] private CanvasGroup m_canvasGroup;

        #endregion

        #region IAdsNotReadyViewModel Interface Properties

        public CanvasGroup CanvasGroup => m_canvasGroup;
        public BaseWindow ThisWindow { get; set; }

        #endregion
    }
}
