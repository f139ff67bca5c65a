/*
 * Seven tab view states, from the default view to a tasks-completed controller state.
 */
namespace UI.Window.MainTasksWindow
{
    /// <summary>
    /// Describes state types
    /// </summary>
    public enum TabView
    {
        DefaultView,
        AchievementView,
        LeaderboardView,
        TasksView,
        NoTasksView,
        MapTaskView,
        TasksCompletedStateController
    }
}
