/*
 * Internal tween target: applies a float percentage, reports its duration and time-scale use,
 * validates its target and finishes.
 */
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
        void Finished();
    }
}
