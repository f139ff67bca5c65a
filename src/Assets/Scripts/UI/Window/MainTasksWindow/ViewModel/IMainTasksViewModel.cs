/*
 * References for the main tasks window: its transform, one state controller per tab or state, the
 * stars count text and button, a tabs holder, the close button, and three-tab versions of the
 * tasks and leaderboard buttons with their backgrounds.
 */
using TMPro;
using UI.Window.MainTasksWindow.LeaderboardController;
using UI.Window.MainTasksWindow.TasksCompetedController;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.NoTasks;

namespace Assets.Scripts.UI.Window.MainTasksWindow.ViewModel
{
    public interface IMainTasksViewModel : IViewModel
    {
        Transform WindowTransform { get;}
        /// <summary>
        /// Five state controllers are exposed (SbTasks, Leaderboard, NoTasks, MapTasks and
        /// TasksCompleted), each of its own type.
        /// </summary>
        SBTasksStateController SbTasksStateController { get;}
        LeaderboardStateController LeaderboardStateController { get;}
        NoTasksStateController NoTasksStateController { get;}
        MapTasksStateController MapTasksStateController { get;}
        TasksCompletedStateController TasksCompletedStateController { get; }
        TextMeshProUGUI StarsCountText { get; }
        RectTransform TabsHolder { get; }
        Button CloseButton { get;}
        Button StarsButton { get;}
        Button TasksButtonThreeTabs { get; }
        Button LeaderboardButtonThreeTabs { get; }
        GameObject TasksBackgroundThreeTabs { get; }
        GameObject LeaderboardBackgroundThreeTabs { get; }
    }
}
