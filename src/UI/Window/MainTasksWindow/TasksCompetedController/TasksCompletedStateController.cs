/*
 * Declares the completed-tasks tab state, adding nothing to the base SbTabState.
 */
namespace UI.Window.MainTasksWindow.TasksCompetedController
{
    public class TasksCompletedStateController : SbTabState
    {
    }
}
