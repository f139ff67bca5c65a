/*
 * Serializable pair of the rate-us window's close and rate buttons, assigned in the inspector,
 * with a runtime ThisWindow reference set during Construct.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.RateUsWindow.ViewModel
{
    [Serializable]
    public class RateUsWindowViewModel : IRateUsWindowViewModel, IViewModel
    {
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_rateButton;

        public BaseWindow ThisWindow { get; set; }

        public Button CloseButton
        {
            get { return m_closeButton; }
        }

        public Button RateButton
        {
            get { return m_rateButton; }
        }
    }
}
