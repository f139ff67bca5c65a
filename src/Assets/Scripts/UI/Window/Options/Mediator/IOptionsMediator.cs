/*
 * Mediator contract for the options window. It covers music and sound buttons, Fb and Apple
 * sign-in, language and profile changes, rate-us, privacy policy, exit, close, and a show call.
 */
using Assets.Scripts.UI.Window.Options.Models;

namespace Assets.Scripts.UI.Window.Options.Mediator 
{
    public interface IOptionsMediator : IMediator
    {
        /// <summary>
        /// Music and sound each get two handlers, one per enabled and disabled button, rather than
        /// one toggle taking a bool.
        /// </summary>
        void OnMusicEnabledButtonClick();
        void OnSoundEnabledButtonClick();
        void OnMusicDisabledButtonClick();
        void OnSoundDisabledButtonClick();
        void OnFacebookButtonClick();
        void OnAppleButtonClick();
        void OnChangeLanguageButtonClick();
        void OnChangeProfileButtonClick();
        void OnRateUsButtonClick();
        void OnCloseButtonClick();
        ///<summary>
        ///<para>Execut Show window</para>
        ///</summary>    
        void ExecutShow();
        void OnPrivacyPolicyButtonClick();
        void OnExitButtonClick();
    }
}
