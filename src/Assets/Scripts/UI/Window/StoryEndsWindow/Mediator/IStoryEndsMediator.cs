/*
 * Story-ends mediator contract: set the current season data and handle the OK button.
 */
namespace Assets.Scripts.UI.Window.StoryEndsWindow.Mediator
{
  public interface IStoryEndsMediator : IMediator
  {
    void SetCurrentSeasonData();
    void OnOkButtonClick();
  }
}
