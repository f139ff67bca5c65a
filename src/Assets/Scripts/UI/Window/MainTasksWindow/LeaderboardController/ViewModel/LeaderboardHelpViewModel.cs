/*
 * A serializable model holding the help window's close button and a settable reference back to its
 * window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.ViewModel
{
    [Serializable]
    public class LeaderboardHelpViewModel : ILeaderboardHelpViewModel
    {
        [SerializeField] private Button m_closeWindowButton;
        
        public BaseWindow ThisWindow { get; set; }
        public Button CloseWindowButton => m_closeWindowButton;
    }
}
