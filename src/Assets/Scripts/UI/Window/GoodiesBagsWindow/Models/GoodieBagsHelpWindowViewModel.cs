/*
 * Inspector-assigned close button for the goodie bags help window, plus a reference to the window,
 * set in code by GoodieBagsHelpWindow.Construct.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Models
{
    [Serializable]
    public class GoodieBagsHelpWindowViewModel : IGoodieBagsHelpWindowViewModel
    {
        [SerializeField] private Button m_closeButton = null;
        public BaseWindow ThisWindow { get; set; }
        public Button CloseButton { get { return m_closeButton; } }
    }
}
