/*
 * Serializable view model for the main tasks window. Unity fills its private fields from the
 * inspector, and the properties hand those references to other code. Most properties are
 * read-only, but the five state controllers also have setters, so code can swap the
 * inspector-assigned references. ThisWindow is a plain auto-property that Unity does not
 * serialize, so it must be assigned in code before anything reads it.
 */
using System;
using Assets.Scripts.UI.Window.NoTasks;
using TMPro;
using UI.Window.MainTasksWindow;
using UI.Window.MainTasksWindow.LeaderboardController;
using UI.Window.MainTasksWindow.TasksCompetedController;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MainTasksWindow.ViewModel
{
    [Serializable]
    public class MainTasksViewModel : IMainTasksViewModel
    {
        [Header("Window Rect")] 
        [SerializeField] private Transform m_windowTransform;

        [Header("Window Controllers")] 
        [SerializeField] private SBTasksStateController m_sbTasksStateController;
        [SerializeField] private LeaderboardStateController m_leaderboardStateController;
        [SerializeField] private NoTasksStateController m_noTasksStateController;
        [SerializeField] private MapTasksStateController m_mapTasksStateController;
        [SerializeField] private TasksCompletedStateController m_tasksCompletedStateController;

        [Header("Stars Count Component")]
        [SerializeField] private TextMeshProUGUI m_starsCountText;


        /// <summary>
        /// These three fields carry no Header of their own, so the inspector shows them under the
        /// Stars Count Component heading above.
        /// </summary>
        [SerializeField] private RectTransform m_tabsHolder;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_starsButton;

        [Header("Buttons")] 
        [SerializeField] private Button m_tasksButtonThreeTabs;
        [SerializeField] private Button m_leaderboardButtonThreeTabs;

        [Header("Button Backgrounds")] 
        [SerializeField] private GameObject m_tasksBackgroundThreeTabs;
        [SerializeField] private GameObject m_leaderboardBackgroundThreeTabs;


        /// <summary>
        /// Holds null until code assigns it, so anything that reads it to close the window must run
        /// after that assignment.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public Transform WindowTransform => m_windowTransform;

        /// <summary>
        /// Getters and setters wrap the serialized fields directly, so a controller assigned here
        /// replaces the inspector reference rather than shadowing it.
        /// </summary>
        public SBTasksStateController SbTasksStateController
        {
            get => m_sbTasksStateController;
            set => m_sbTasksStateController = value;
        }

        public LeaderboardStateController LeaderboardStateController
        {
            get => m_leaderboardStateController;
            set => m_leaderboardStateController = value;
        }

        public NoTasksStateController NoTasksStateController
        {
            get => m_noTasksStateController;
            set => m_noTasksStateController = value;
        }

        public MapTasksStateController MapTasksStateController
        {
            get => m_mapTasksStateController;
            set => m_mapTasksStateController = value;
        }

        public TasksCompletedStateController TasksCompletedStateController
        {
            get => m_tasksCompletedStateController;
            set => m_tasksCompletedStateController = value;
        }

        public TextMeshProUGUI StarsCountText => m_starsCountText;

        public RectTransform TabsHolder => m_tabsHolder;
        public Button CloseButton => m_closeButton;
        public Button StarsButton => m_starsButton;
        /// <summary>
        /// Each tab has a button and a separate background object, exposed as plain references;
        /// nothing in this class switches between them.
        /// </summary>
        public Button TasksButtonThreeTabs => m_tasksButtonThreeTabs;
        public Button LeaderboardButtonThreeTabs => m_leaderboardButtonThreeTabs;
        public GameObject TasksBackgroundThreeTabs => m_tasksBackgroundThreeTabs;
        public GameObject LeaderboardBackgroundThreeTabs => m_leaderboardBackgroundThreeTabs;
    }
}
