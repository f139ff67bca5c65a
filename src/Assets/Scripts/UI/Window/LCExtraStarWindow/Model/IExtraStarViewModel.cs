/*
 * Declares what the extra-star offer window's view model exposes: two trigger strings, the watched
 * extra-star count, the after-level runtime data, and scene references and timings for the cloud,
 * star, text and button animations. IsSkipOfferClickValid and ExtraStarAdWatched are the only
 * members with setters, so they are the view model's writable state, and everything else is
 * read-only through this interface.
 */
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;
using AdaptiveTapToContinueAnimator = Assets.Scripts.System.Tools.TapToContinueAnimator.AdaptiveTapToContinueAnimator;

namespace Assets.Scripts.UI.Window.LCExtraStarWindow.Model
{
    public interface IExtraStarViewModel : IViewModel
    {
        string ShowFirstTrigger { get; }
        string ShowSecondTrigger { get; }
        int CurrentExtraStarsWatchedCount { get; }
        AfterLevelRunTimeData AfterLevelRunTimeData { get; }
        bool IsSkipOfferClickValid { get; set; }
        bool ExtraStarAdWatched { get; set; }
        
        GameObject CloudObject { get; }
        GameObject StarObject { get; }
        GameObject TextObject { get; }
        GameObject ButtonObject {get; }
        GameObject DecoratedButtonObject { get; }
        Button SkipOfferButton { get; }
        Button CloseOfferButton { get; }
        Button ADButton { get; }
        Button SecondAdButton { get; }
        TextMeshProUGUI StarText { get; }
        SkeletonGraphic CloudAnimator { get; }
        AnimationReferenceAsset ShowClip { get; } 
        /// <summary>
        /// HiddenPosition and ShownPosition are Transforms rather than vectors, so their positions
        /// are read from the scene.
        /// </summary>
        Transform HiddenPosition { get; }
        Transform ShownPosition { get; }
        Vector2 ContentStartScale { get; }
        Vector2 ContentEndScale { get; }
        float CloudFlyDuration { get; }
        float CloudScaleDuration { get; }
        float ElementsShowDuration { get; }
        /// <summary>
        /// Both skip delays are WaitForSeconds instances, which a coroutine yields instead of
        /// reading a number, and NumberOfFirstEntries sits beside them as a plain int count.
        /// </summary>
        WaitForSeconds RegularSkipButtonTapDelay { get; }
        WaitForSeconds FirstEntriesSkipButtonTapDelay { get; }
        int NumberOfFirstEntries { get; }
        GameObject AdIcon { get; }
        AnimatedRoyalElement AnimatedRoyalElement { get; }
        AdaptiveTapToContinueAnimator TapToContinueAnimator { get; }
        Transform AdButtonToPulseTransform { get; }
    }
}
