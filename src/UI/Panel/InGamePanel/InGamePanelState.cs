/*
 * Base state with empty virtual hooks, so each controller overrides only the lifecycle steps it
 * needs.
 */
using Assets.Scripts.System.DataBase.Models.Level;

namespace UI.Panel.InGamePanel
{
    public class InGamePanelState : IInGameState
    {
        public virtual void Initialize() { }
        public virtual void Enter() { }
        public virtual void Enter(LevelModel levelModel) { }
        public virtual void Exit() { }
        public virtual void Dispose() { }
    }
}
