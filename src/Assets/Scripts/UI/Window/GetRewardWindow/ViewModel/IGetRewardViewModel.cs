using UnityEngine;

namespace Assets.Scripts.UI.Window.GetRewardWindow.ViewModel
{
    /// <summary>
    /// View interface for the Get Reward window.
    /// </summary>
    public interface IGetRewardViewModel : IViewModel
    {
        /// <summary>
        /// Defines the CanvasGroup reference that is used to increase 
        /// interactability of elements.
        /// </summary>
        CanvasGroup CanvasAlpha { get; }
        
        /// <summary>
        /// Returns the object that exhibits the window's label.
        /// </summary>
        TMPro.TextMeshProUGUI WindowLabel { get; }

        /// <summary>
        /// Represents the first group's object's holder where they are initialized
        /// on the window as child objects.
        /// </summary>
        Transform FirstGroupRewardsHolder { get; }
        
        /// <summary>
        /// Represents the second group's object's holder where they are initialized
        /// on the window as child objects.
        /// </summary>
        Transform SecondGroupRewardsHolder { get; }

        /// <summary>
        /// Represents the third group's object's holder where they are initialized
        /// on the window as child objects.
        /// </summary>
        Transform ThirdGroupUpperHolder { get; }
        
        
        /// <summary>
        /// Represents the third group's object's horizontal layout component reference
        /// that can be toggled for layout reasons.
        /// </summary>
        UnityEngine.UI.HorizontalLayoutGroup ThirdHorizontalLayout { get; }

        /// <summary>
        /// The close window button that is present on the 'Get Reward'
        /// window as an overlay button.
        /// </summary>
        UnityEngine.UI.Button TapToCloseButton { get; }
        
        /// <summary>
        /// Referance to the tap to continue animator
        /// </summary>
        Assets.Scripts.System.Tools.TapToContinueAnimator.TapToContinueAnimatorController TapToContinueAnimator { get; }

        /// <summary>
        /// Returns the 'Layout element' object reference.
        /// </summary>
        GetRewardObject LayoutElement { get; }
    }
}
