/*
 * Mediator contract for the Sison window: initialize and show steps, panel handlers, closing, and
 * a tutorial toggle that takes a name and an index.
 */
namespace Assets.Scripts.UI.Window.SisonWindow.Mediators
{
  public interface ISisonWindowObjectMediator : IMediator
  {
    void ExecutInitialize();

    void ExecutShow();

    void OnChangePanel();

    void OnCloseButtonClick();

    void OnClose();

    void OnSelectPanel();

    void ShowTutorial(string name, int index, bool isActive);
  }
}
