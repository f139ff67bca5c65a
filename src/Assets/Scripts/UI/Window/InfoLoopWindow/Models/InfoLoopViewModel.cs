/*
 * Inspector-set tap-to-continue animator and close button used by both info loop windows; the
 * animator defaults to null and the mediator checks it before use.
 */
using System;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.InfoLoopWindow.Models
{
    [Serializable]
    public class InfoLoopViewModel : IInfoLoopViewModel
    {
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimator = null;
        [SerializeField] private Button m_buutonClose;
        public BaseWindow ThisWindow { get; set; }
        public TapToContinueAnimatorController TapToContinueAnimator { get { return m_tapToContinueAnimator; } }
        public Button BuutonClose { get { return m_buutonClose; } }
    }
}
