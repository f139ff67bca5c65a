using System;
using System.Collections.Generic;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using Spine.Unity;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using DG.Tweening;

namespace Assets.Scripts.UI.Window.LCExtraCrystalWindow.ViewModel
{
    /// <summary>
    /// Represents the view interface behavior for the extra rewards window.
    /// </summary>
    public interface IExtraCrystalViewModel : IViewModel
    {
        /// <summary>
        /// The object holding all the actual visible elements on the screen.  
        /// </summary>
        GameObject RegularViewObject { get; }

        /// <summary>
        /// Spine animator's first clip name.
        /// </summary>
        string ShowFirstTrigger { get;}

        /// <summary>
        /// Spine animator's second clip name.
        /// </summary>
        string ShowSecondTrigger { get;}

        /// <summary>
        /// Specifies the count of times the extra win has been exhusted.
        /// </summary>
        int CurrentExtraCrystalsWatchedCount { get; }

        /// <summary>
        /// The runtime data package of the finished level.
        /// </summary>
        AfterLevelRunTimeData AfterLevelRunTimeData { get; }

        /// <summary>
        /// Specifies wether a skip offer click is currently valid.
        /// </summary>
        bool IsSkipOfferClickValid { get; set; }

        /// <summary>
        /// Specifies weather the extra crystal ad has been watched.
        /// </summary>
        bool ExtraCrystalAdWatched { get; set; }

        /// <summary>
        /// Background element reference.
        /// </summary>
        GameObject CloudObject { get; }
        
        /// <summary>
        /// The decorated glowing close button object reference.
        /// </summary>
        GameObject DecoratedCloseButtonObject { get; }

        /// <summary>
        /// Specific currency reference to toggle SetActive.
        /// </summary>
        GameObject CrystalObject { get; }

        /// <summary>
        ///  Object displaying the currency's earn count.
        /// </summary>
        GameObject TextObject { get; }

        /// <summary>
        /// Object displaying the currency's doubled earn count.
        /// </summary>
        GameObject DoubleTextObject { get; }

        /// <summary>
        /// Decorated glowing CTA button object.
        /// </summary>
        GameObject ButtonObject { get; }

        /// <summary>
        /// The denying extra reward offer button.
        /// </summary>
        Button SkipOfferButton { get; }

        /// <summary>
        /// The decorative closed button at the 'X' mark corner.
        /// </summary>
        Button CloseOfferButton { get; }

        /// <summary>
        /// The glowing CTA button associated to an ad video.
        /// </summary>
        Button ADButton { get; }
        
        /// <summary>
        /// Returns the RectTransform reference of the window's 'Ad button'.
        /// </summary>
        RectTransform ADButtonRect { get; }
        
        /// <summary>
        /// Returns the Button reference of the window's 'Second Ad button'.
        /// </summary>
        Button SecondAdButton { get; }

        /// <summary>
        /// Multiplied value text reference.
        /// </summary>
        TextMeshProUGUI MultiplierText { get; }

        /// <summary>
        /// Spine animation controller.
        /// </summary>
        SkeletonGraphic CloudAnimator { get; }

        /// <summary>
        /// Clip data to animate.
        /// </summary>
        AnimationReferenceAsset ShowClip { get; }
        
        /// <summary>
        /// The start scale to animate the scaling up the background.
        /// </summary>
        Vector2 ContentStartScale { get; }
        
        /// <summary>
        /// The ending scale to animate the scaling up the background.
        /// </summary>
        Vector2 ContentEndScale { get; }
        
        /// <summary>
        /// The value representing the time taken to scale up the background.
        /// </summary>
        float CloudScaleDuration { get; }
        
        /// <summary>
        /// The duration it takes for the elements to apper.
        /// </summary>
        float ElementsShowDuration { get; }

        /// <summary>
        /// The delay before the skip button tap is accepted.
        /// </summary>
        WaitForSeconds RegularSkipButtonTapDelay { get; }
        
        /// <summary>
        /// The delay before the skip button tap is accepted on the first entries.
        /// </summary>
        WaitForSeconds FirstEntriesSkipButtonTapDelay { get; }

        /// <summary>
        /// The number of guaranteed starting sector entries per level.
        /// </summary>
        int NumberOfFirstEntries { get; }

        /// <summary>
        /// The state indicator icon for the video ad button.
        /// </summary>
        GameObject AdIcon { get; }

        /// <summary>
        /// A component that gives essential methods to initialize, toggle and animate
        /// sequence animations.
        /// </summary>
        AnimatedRoyalElement AnimatedRoyalElement { get; }

        /// <summary>
        /// Tap to continue animator reference to initialize.
        /// </summary>
        AdaptiveTapToContinueAnimator TapToContinueAnimator { get; }

        #region Daimond spin sector element objects
        
        /// <summary>
        /// The spinned state's object.
        /// </summary>
        GameObject SpinnedViewObject { get; }

        /// <summary>
        /// The object holder visible on the spinned view.
        /// </summary>
        GameObject SpinnedObjectHolder { get; }

        /// <summary>
        /// Collection of first tier multiplier texts.
        /// </summary>
        List<TextMeshProUGUI> FirstTierMultiplierText { get; }
        
        /// <summary>
        /// Collection of second tier multiplier texts.
        /// </summary>
        List<TextMeshProUGUI> SecondTierMultiplierText { get; }
        
        /// <summary>
        /// Collection of third tier multiplier texts.
        /// </summary>
        List<TextMeshProUGUI> ThirdTierMultiplierText { get; }
        
        /// <summary>
        /// Multiplied crystals holder reference.
        /// </summary>
        GameObject CrystalMultipliedHolder { get; }
        
        /// <summary>
        /// Multiplied reward to indicate to the user.
        /// </summary>
        TextMeshProUGUI CrystalMultipliedText { get; }
        
        /// <summary>
        /// The decorative frame to put focus on the selected sector.
        /// </summary>
        GameObject FirstSectorFrame { get; }
        
        /// <summary>
        /// Sectors for the daimond color wheel.
        /// </summary>
        GameObject SecondSectorFrame { get; }
        
        /// <summary>
        /// Sectors for the daimond color wheel.
        /// </summary>
        GameObject ThirdSectorFrame { get; }
        
        /// <summary>
        /// Sectors for the daimond color wheel.
        /// </summary>
        GameObject FourthSectorFrame { get; }
        
        /// <summary>
        /// Sectors for the daimond color wheel.
        /// </summary>
        GameObject FifthSectorFrame { get; }
        
        /// <summary>
        /// Rect transform reference to be used to tween the initial upward
        /// animation into the Ad button.
        /// </summary>
        RectTransform ArrowToAnimate { get; }
        
        /// <summary>
        /// Descirbes the tween ease to be used to animate the Arrow to and
        /// from initial state.
        /// </summary>
        Ease ArronAnimationEase { get; }
        
        /// <summary>
        /// Transform reference to be used to tween.
        /// </summary>
        Transform AdButtonToPulseTransform { get; }
        #endregion
    }
}
