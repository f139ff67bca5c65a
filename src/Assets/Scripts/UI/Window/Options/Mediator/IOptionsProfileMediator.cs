/*
 * Profile options mediator with separate initialize and show calls, plus close, confirm and
 * change-name clicks.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Mediator 
{
    public interface IOptionsProfileMediator : IMediator
    {
        void ExecutInitialize();
        void ExecutShow();
        void OnCloseButtonClick();
        void OnConfirmButtonClick();
        void OnChangeNameButtonClick();
    }
}
