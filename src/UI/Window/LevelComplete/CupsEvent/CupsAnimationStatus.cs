/*
 * Two states, idle and show; idle is the zero default.
 */
namespace UI.Window.LevelComplete.CupsEvent
{
    public enum CupsAnimationStatus
    {
        Idle,
        Show
    }
}
