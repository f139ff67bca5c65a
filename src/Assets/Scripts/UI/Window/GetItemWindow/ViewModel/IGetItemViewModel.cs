using Assets.Scripts.UI.Window.GetRewardWindow;
using UnityEngine;

namespace Assets.Scripts.UI.Window.GetItemWindow.ViewModel
{
    /// <summary>
    /// View interface for the Get Item window.
    /// </summary>
    public interface IGetItemViewModel : IViewModel
    {
        /// <summary>
        /// Returns TextMeshPro object reference that contains content for the window.
        /// </summary>
        TMPro.TextMeshProUGUI EnjoyDisplayLableText { get; }

        /// <summary>
        /// Returns Image reference that represents the main graphic of the window.
        /// </summary>
        UnityEngine.UI.Image MainImage { get; }
        
        /// <summary>
        /// Returns the box's upper panel area object reference.
        /// </summary>
        UnityEngine.UI.HorizontalLayoutGroup UpperLayoutGroup { get; }
        
        /// <summary>
        /// Returns the box's lower panel area object reference.
        /// </summary>
        UnityEngine.UI.HorizontalLayoutGroup LowerLayoutGroup { get; }
        
        /// <summary>
        /// Returns TextMeshPro object reference that contains rare reward's specific text
        /// to specify correct grammar usage.
        /// </summary>
        TMPro.TextMeshProUGUI SingularText { get; }
        
        /// <summary>
        /// Returns the TTC button reference.
        /// </summary>
        UnityEngine.UI.Button TtcButton { get; }
        
        /// <summary>
        /// Defines the CanvasGroup reference that is used to increase 
        /// interactability of elements.
        /// </summary>
        CanvasGroup CanvasAlpha { get; }
        
        /// <summary>
        /// Returns the 'Layout element' object reference.
        /// </summary>
        GetRewardObject LayoutElement { get; }
        
        /// <summary>
        /// Referance to the tap to continue animator
        /// </summary>
        Assets.Scripts.System.Tools.TapToContinueAnimator.TapToContinueAnimatorController TapToContinueAnimator { get; }
    }
}
