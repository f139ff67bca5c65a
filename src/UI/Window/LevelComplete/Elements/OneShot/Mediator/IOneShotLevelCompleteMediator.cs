/*
 * Setup takes a one-hit flag and update takes a win flag; closing and force-hiding take no
 * arguments.
 */
namespace UI.Window.LevelComplete.Elements.OneShot.Mediator
{
    public interface IOneShotLevelCompleteMediator
    {
        void SetUp(bool isOneHitLevel);
        void UpdateElement(bool isWin);
        void CloseElement();
        void ForceHideAnimation();
    }
}
