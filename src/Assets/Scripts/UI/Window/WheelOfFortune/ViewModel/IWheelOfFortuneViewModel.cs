/*
 * Wheel of fortune view model: the wheel transform, close and crystal buttons, and two alternative
 * button panels, one with free spins and one without. Each panel has free, ad and coin spin
 * buttons with counter texts, plus an ad icon and a royal element animator.
 */
using UnityEngine;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.WheelOfFortune.ViewModel
{
    public interface IWheelOfFortuneViewModel : IViewModel
    {
        Transform WheelTransform { get; }
        Button CloseButton { get; }
        Button CrystalButton { get; }
        TextMeshProUGUI CrystalCountText { get; }
        /// <summary>
        /// This is the only settable member declared here, so whoever holds the view model can
        /// record that a spin is running and every reader sees the same flag.
        /// </summary>
        bool IsSpinAnimationInProgress { get; set; }
        bool IsWheelOfFortuneTutorFinished { get; }
        GameObject WithFreeSpinButtonsPanel { get; }
        Button FreeSpinButtonOne { get; }
        GameObject FreeSpinOneCounter { get; }
        TextMeshProUGUI FreeSpinOneCounterText { get; }
        Button ADSpinButtonOne { get; }
        Button CoinSpinButtonOne { get; }
        TextMeshProUGUI SpinButtonTextOne { get; }
        TextMeshProUGUI NextSpinCounterOne { get; }
        TextMeshProUGUI FreeSpinTextOne { get; }
        GameObject WithoutFreeSpinButtonsPanel { get; }
        /// <summary>
        /// The Two set has AdsTimerLabelTwo and BwShaderImageMaterialTwo with no One counterpart,
        /// and FreeSpinTextOne has no Two counterpart.
        /// </summary>
        Button FreeSpinButtonTwo { get; }
        GameObject FreeSpinTwoCounter { get; }
        TextMeshProUGUI FreeSpinTwoCounterText { get; }
        Button ADSpinButtonTwo { get; }
        Button CoinSpinButtonTwo { get; }
        GameObject AdsTimerLabelTwo { get; }
        TextMeshProUGUI SpinButtonTextTwo { get; }
        TextMeshProUGUI NextAdTimerTextTwo { get; }
        Material BwShaderImageMaterialTwo { get; }
        GameObject AdIconFree { get; }
        AnimatedRoyalElement RoyalElementFree { get; }
        GameObject AdIconNoFree { get; }
        AnimatedRoyalElement RoyalElementNotFree { get; }
    }
}
