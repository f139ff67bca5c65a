/*
 * Serializable holder of the crown collection window's close button and a settable link to the
 * owning window, which the mediator closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.ViewModel
{
    [Serializable]
    public class CrownCollectionCoreLoopViewModel : ICrownCollectionCoreLoopViewModel
    {
        [SerializeField] private Button m_closeWindowButton = null;

        public Button CloseWindowButton => m_closeWindowButton;

        public BaseWindow ThisWindow { get; set; }
    }
}
