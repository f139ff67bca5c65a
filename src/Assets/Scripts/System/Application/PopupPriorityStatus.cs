/*
 * Stages of popup priority: none, first show, initial, main.
 */
namespace Assets.Scripts.System.Application
{
    public enum PopupPriorityStatus
    {
        None = 0,
        FirstShow = 1,
        Initial = 2,
        Main = 3
    }
}
