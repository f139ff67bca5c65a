/*
 * A tab state adding no behavior: Enter and Exit only call the SbTabState versions.
 */
using UI.Window.MainTasksWindow;

namespace Assets.Scripts.UI.Window.NoTasks
{
    public class NoTasksStateController : SbTabState
    {
        public override void Enter()
        {
            base.Enter();
        }

        public override void Exit()
        {
            base.Exit();
        }
    }
}
