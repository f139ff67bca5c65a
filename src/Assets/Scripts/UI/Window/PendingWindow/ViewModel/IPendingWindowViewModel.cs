/*
 * Spinner settings for the pending window: canvas groups to fade, the interval between tweens, and
 * a duration, end value and DOTween Ease for each of two fades.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PendingWindow.ViewModel
{
    public interface IPendingWindowViewModel : IViewModel
    {
        List<CanvasGroup> SpinnerCanvasElements { get; }
        float IntervalBetweenTweens { get; }
        float FadeToDuration { get; }
        float FadeToEndValue { get; }
        Ease FadeToEase { get; }
        float FadeFromDuration { get; }
        float FadeFromEndValue { get; }
        Ease FadeFromEase { get; }
    }
}
