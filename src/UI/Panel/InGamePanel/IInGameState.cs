/*
 * State contract with Initialize, Enter, Exit and Dispose, none of which take arguments.
 */
namespace UI.Panel.InGamePanel
{
    public interface IInGameState
    {
        void Initialize();
        void Enter();
        void Exit();
        void Dispose();
    }
}
