/*
 * Contract for a create-profile window mediator: show it, validate and react to text changes, and
 * handle OK and cancel.
 */
namespace Assets.Scripts.UI.Window.CreateProfile.Mediator
{
    public interface IOtionsCreateProfileMediator : IMediator
    {
        public void ExecutShow();
        public void ValidateChanges(string text);
        public void OnChangeText(string text);
        public void OnButtonOkClick();
        public void OnButtonCancleClick();
    }
}
