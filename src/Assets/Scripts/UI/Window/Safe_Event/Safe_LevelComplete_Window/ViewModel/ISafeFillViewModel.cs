/*
 * Supplies the safe fill window's view and tuning: a crystal counter, tap-to-continue controls, a
 * safe purchase offer, a Spine dragon with four animations, a progress bar and a royal multiplier
 * badge. Besides scene references it exposes float timings, a win crystal count, a first-open flag
 * and two localized tap strings.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.ViewModel
{
    using Scripts.System.Tools.TapToContinueAnimator;
    using Spine.Unity;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public interface ISafeFillViewModel : IViewModel
    {
        /// <summary>
        /// The float members, here and below, are timing values for text and label fades, the tap
        /// label and tap button delays, a start delay and the fill progress duration and delay.
        /// </summary>
        float TextFadeDuration { get; }
        TextMeshProUGUI CrystalCounterText { get; }
        Image CrystalCounterImage { get; }
        CanvasGroup LabelCanvasGroup { get; }
        GameObject TapToContinueTextObject { get; }
        TextMeshProUGUI TapToText { get; }
        CanvasGroup TapToContinueFadeGroup { get; }
        GameObject TapToContinueButtonObject { get; }
        Button TapToContinueButton { get; }
        float LableFadeAnimationTime { get; }
        float TapActivateLabelDuration { get; }
        float TapButtonInterractableDelayDuration { get; }
        TapToContinueAnimatorController TapToContinueAnimator { get; }
        /// <summary>
        /// The safe-full state has its own canvas group, purchase and close buttons, price and
        /// currency texts, a total crystal text and a NoAdsBadge.
        /// </summary>
        CanvasGroup SafeFullCanvasGroup { get; }
        Button SafePurchaseButton { get; }

        Button SafeFullCloseWindow { get; }
        TextMeshProUGUI SafePurchasePriceText { get; }
        TextMeshProUGUI SafePurchaseCurrencyText { get; }
        float StartAnimationDelay { get; }
        /// <summary>
        /// The four dragon animations cover fill and idle for a filling safe, and full and
        /// full-idle for a full one.
        /// </summary>
        SkeletonGraphic DragonAnimator { get; }
        AnimationReferenceAsset DragonFillAnimation { get; }
        AnimationReferenceAsset DragonIdleAnimation { get; }
        AnimationReferenceAsset DragonFullAnimation { get; }
        AnimationReferenceAsset DragonFullIdleAnimation { get; }
        TextMeshProUGUI TotalCrystalCountText { get; }
        GameObject NoAdsBadge { get; }

        /// <summary>
        /// The progress bar has a slider rect, left and right edge objects and min, needed and max
        /// crystal texts, the same text trio as the safe main window.
        /// </summary>
        GameObject AlternativeHolder { get; }
        RectTransform ProgressBarSliderRect { get; }

        GameObject LeftBarEdgeImage { get; }

        GameObject RightBarEdgeImage { get; }

        TextMeshProUGUI MinCrystalProgressText { get; }
        TextMeshProUGUI NeededCrystalProgressText { get; }
        TextMeshProUGUI MaxCrystalProgressText { get; }
        float FillProgressDuration { get; }
        float FillProgressDelay { get; }
        GameObject RoyalMultiplierBadge { get; }
        TextMeshProUGUI RoyalMultiplierText { get; }
        /// <summary>
        /// WinCrystalCount and IsOpenedFirstTime are plain values rather than scene references, and
        /// the two strings give localized tap-to-continue and tap-to-skip labels.
        /// </summary>
        int WinCrystalCount { get; }
        bool IsOpenedFirstTime { get; }
        string TapToContinueLocalized { get; }
        string TapToSkipLocalized { get; }
    }
}
