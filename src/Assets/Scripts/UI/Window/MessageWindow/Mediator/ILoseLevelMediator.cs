/*
 * Declares two mediator contracts. The lose-level one takes an ILoseLevelController through
 * SetUpController and handles setup, display, reset, and ad, close and shop clicks. The message
 * window one has a show call and an OK click.
 */
using Assets.Scripts.UI.Window.MessageWindow.Controller;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MessageWindow.Mediator
{
    public interface ILoseLevelMediator : IMediator
    {
        void SetUpController(ILoseLevelController controller);
        void SetUpWindow();
        void DisplayWindowContent();
        void OnShowAdsButtonClick();
        void OnCloseButtonClick();
        void OnShopButtonClick();
        void ResetWindow();
    }

    public interface IMessageWindowMediator : IMediator
    {
        ///<summary>
        ///<para>Execut Show window</para>
        ///</summary>    
        void ExecutShow();
        void OnOkButtonClick();
    }
}
