/*
 * Mediator contract for the language options window: show it, close, apply, and change language by
 * a string.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Mediator 
{
    public interface IOptionsLangueMediator : IMediator
    {
        ///<summary>
        ///<para>Execut Show window</para>
        ///</summary>    
        void ExecutShow();
        void OnCloseButtonClick();
        void OnApplyButtonClick();
        void OnClickChangLanguage(string language);
    }
}
