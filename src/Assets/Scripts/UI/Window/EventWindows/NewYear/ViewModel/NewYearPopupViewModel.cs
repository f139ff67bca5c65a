/*
 * Serializable view model for the New Year popup that exposes its Inspector-assigned start and
 * close buttons and its duration and discount labels as read-only properties. ThisWindow is the
 * only settable member and is left for the owning window code to fill.
 */
using System;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.MessageWindow.ViewModel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.EventWindows.NewYear.ViewModel
{
    [Serializable]
    public class NewYearPopupViewModel : global::UI.Window.EventWindows.NewYear.ViewModel.INewYearPopupViewModel
    {
        [SerializeField] Button m_startButton;
        [SerializeField] Button m_closeButton;
        [SerializeField] TextMeshProUGUI m_eventDurationText;
        [SerializeField] TextMeshProUGUI m_eventDiscountText;

        public BaseWindow ThisWindow { get; set; }
        public Button StartButton => m_startButton;
        public Button CloseButton => m_closeButton;
        public TextMeshProUGUI EventDurationText => m_eventDurationText;
        public TextMeshProUGUI EventDiscountText => m_eventDiscountText;
    }
}
