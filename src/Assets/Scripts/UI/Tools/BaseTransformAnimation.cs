using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tools
{
    /// <summary>
    /// Coroutine animations shared through UtilityContainer.TransformAnimation. Each one is started
    /// by the caller's StartCoroutine, sets its value once per frame and lands exactly on the end
    /// value before onFinish runs. Game time is used unless the name says Realtime.
    /// "Sinus" eases out along a quarter sine, "Exponent" speeds up, "Linear" is even; plain Move
    /// works in local space and World in world space.
    /// </summary>
    public class BaseTransformAnimation
    {
        /// <summary>
        /// Quarter-sine curve: 0 at time 0, 1 at time == duration, back to 0 at twice the duration,
        /// so a loop over twice the duration grows and shrinks.
        /// </summary>
        public float Sinus(float time, float duration)
        {
            return Mathf.Sin(time / duration * Mathf.PI * 0.5f);
        }

        #region Waits

        public IEnumerator WaitFor(float seconds, Action onFinish)
        {
            yield return new WaitForSeconds(seconds);
            onFinish?.Invoke();
        }

        public IEnumerator WaitForRealtime(float seconds, Action onFinish)
        {
            yield return new WaitForSecondsRealtime(seconds);
            onFinish?.Invoke();
        }

        #endregion

        #region Move

        /// <summary>
        /// Takes one second when no duration is given.
        /// </summary>
        public IEnumerator SinusMove(Transform target, Vector3 start, Vector3 end, float duration = 1f, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.localPosition = Vector3.Lerp(start, end, SinusProgress(progress)), onFinish);
        }

        public IEnumerator SinusMoveWorldPosition(Transform target, Vector3 start, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.position = Vector3.Lerp(start, end, SinusProgress(progress)), onFinish);
        }

        public IEnumerator LinearMove(Transform target, Vector3 start, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.localPosition = Vector3.Lerp(start, end, progress), onFinish);
        }

        public IEnumerator ExponentMove(Transform target, Vector3 start, Vector3 end, float duration, Action doOnComplete = null)
        {
            return Animate(duration, false, progress => target.localPosition = Vector3.Lerp(start, end, ExponentProgress(progress)), doOnComplete);
        }

        public IEnumerator ExponentMoveWorld(Transform target, Vector3 start, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.position = Vector3.Lerp(start, end, ExponentProgress(progress)), onFinish);
        }

        /// <summary>
        /// Quadratic curve through one control point, in local space.
        /// </summary>
        public IEnumerator ExponentBezierMove(Transform target, Vector3 start, Vector3 control, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.localPosition = Bezier(start, control, end, ExponentProgress(progress)), onFinish);
        }

        /// <summary>
        /// Quadratic curve through one control point, in world space.
        /// </summary>
        public IEnumerator SinusBezierMoveWorld(Transform target, Vector3 start, Vector3 control, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.position = Bezier(start, control, end, SinusProgress(progress)), onFinish);
        }

        /// <summary>
        /// Cubic curve through two control points, in local space.
        /// </summary>
        public IEnumerator SinusBezierMove(Transform target, Vector3 start, Vector3 firstControl, Vector3 secondControl, Vector3 end,
            float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress =>
            {
                float t = SinusProgress(progress);
                target.localPosition = Vector3.Lerp(Bezier(start, firstControl, secondControl, t), Bezier(firstControl, secondControl, end, t), t);
            }, onFinish);
        }

        /// <summary>
        /// Goes from start to end and back once every period, in local space, until the coroutine is
        /// stopped.
        /// </summary>
        public IEnumerator PositionLoop(Transform target, Vector3 start, Vector3 end, float period)
        {
            return Loop(period, false, cycle => target.localPosition = Vector3.Lerp(start, end, cycle));
        }

        #endregion

        #region Scale & Rotate

        public IEnumerator SinusScale(Transform target, Vector3 start, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.localScale = Vector3.Lerp(start, end, SinusProgress(progress)), onFinish);
        }

        public IEnumerator LinearScale(Transform target, Vector3 start, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.localScale = Vector3.Lerp(start, end, progress), onFinish);
        }

        public IEnumerator RealtimeSinusScale(Transform target, Vector3 start, Vector3 end, float duration, Action onFinish = null)
        {
            return Animate(duration, true, progress => target.localScale = Vector3.Lerp(start, end, SinusProgress(progress)), onFinish);
        }

        /// <summary>
        /// Pulses from start to end and back once every duration, on unscaled time, until the
        /// coroutine is stopped.
        /// </summary>
        public IEnumerator RealtimeSinusScaleLoop(Transform target, Vector3 start, Vector3 end, float duration)
        {
            return Loop(duration, true, cycle => target.localScale = Vector3.Lerp(start, end, cycle));
        }

        /// <summary>
        /// Turns the local rotation by angle degrees about axis, evenly over the duration.
        /// </summary>
        public IEnumerator Rotate(Transform target, Vector3 axis, float angle, float duration, Action onFinish = null)
        {
            Vector3 startAngles = target.localEulerAngles;
            return Animate(duration, false, progress => target.localEulerAngles = startAngles + axis * (angle * progress), onFinish);
        }

        #endregion

        #region Colour & Fade

        public IEnumerator ColorInterpolate(Graphic target, Color start, Color end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.color = Color.Lerp(start, end, progress), onFinish);
        }

        public IEnumerator ColorInterpolate(SpriteRenderer target, Color start, Color end, float duration, Action onFinish = null)
        {
            return Animate(duration, false, progress => target.color = Color.Lerp(start, end, progress), onFinish);
        }

        /// <summary>
        /// Fades the alpha from its current value to alpha; images and texts alike.
        /// </summary>
        public IEnumerator Fade(Graphic target, float alpha, float duration, Action onFinish = null)
        {
            Color start = target.color;
            Color end = new Color(start.r, start.g, start.b, alpha);
            return ColorInterpolate(target, start, end, duration, onFinish);
        }

        public IEnumerator Fade(CanvasGroup target, float alpha, float duration, Action onFinish = null)
        {
            float start = target.alpha;
            return Animate(duration, false, progress => target.alpha = Mathf.Lerp(start, alpha, progress), onFinish);
        }

        public IEnumerator FadeRealtime(CanvasGroup target, float alpha, float duration, Action onFinish = null)
        {
            float start = target.alpha;
            return Animate(duration, true, progress => target.alpha = Mathf.Lerp(start, alpha, progress), onFinish);
        }

        #endregion

        #region Core

        /// <summary>
        /// Applies progress 0 at once, then the elapsed share of the duration each frame, and 1 at
        /// the end; a duration of 0 or less jumps straight to the end.
        /// </summary>
        private IEnumerator Animate(float duration, bool isRealtime, Action<float> apply, Action onFinish)
        {
            apply(0f);
            float time = 0f;
            while (time < duration)
            {
                yield return null;
                time += isRealtime ? Time.unscaledDeltaTime : Time.deltaTime;
                apply(Mathf.Clamp01(time / duration));
            }
            apply(1f);
            onFinish?.Invoke();
        }

        /// <summary>
        /// Runs until stopped; the value passed on goes 0, 1, 0 along a cosine once every period.
        /// </summary>
        private IEnumerator Loop(float period, bool isRealtime, Action<float> apply)
        {
            float time = 0f;
            while (true)
            {
                apply((1f - Mathf.Cos(time / period * Mathf.PI * 2f)) * 0.5f);
                yield return null;
                time += isRealtime ? Time.unscaledDeltaTime : Time.deltaTime;
            }
        }

        private float SinusProgress(float progress)
        {
            return Sinus(progress, 1f);
        }

        /// <summary>
        /// Exponential ease-in: 0 at 0 and 1 at 1, slow at first and fast at the end.
        /// </summary>
        private static float ExponentProgress(float progress)
        {
            return (Mathf.Pow(2f, 10f * progress) - 1f) / 1023f;
        }

        private static Vector3 Bezier(Vector3 start, Vector3 control, Vector3 end, float t)
        {
            return Vector3.Lerp(Vector3.Lerp(start, control, t), Vector3.Lerp(control, end, t), t);
        }

        #endregion
    }
}
