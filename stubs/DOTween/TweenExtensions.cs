// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions, TweenExtensions, DOTweenModuleUnityVersion): settings and control of a tween; a null tween is ignored.
using System;
using System.Threading.Tasks;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>Loops: -1 is infinite.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || t.m_Started) return t;
            t.m_Loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => SetEase(t, ease, float.NaN, 0f);

        /// <summary>For the elastic eases: the amplitude (at least 1) and the period as a fraction of the duration.</summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t == null) return null;
            t.m_Ease = ease;
            t.m_EaseCurve = null;
            t.m_Amplitude = amplitude;
            t.m_Period = period;
            return t;
        }

        /// <summary>A custom ease: the curve maps the normalized time to the normalized progress.</summary>
        public static T SetEase<T>(this T t, UnityEngine.AnimationCurve curve) where T : Tween
        {
            if (t != null) t.m_EaseCurve = curve;
            return t;
        }

        public static T SetRecyclable<T>(this T t, bool recyclable = true) where T : Tween => t;   // no pooling here

        /// <summary>True: the tween runs on unscaled frame time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.m_IgnoreTimeScale = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween => SetUpdate(t, isIndependentUpdate);

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.m_Started) t.m_Delay = delay;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_OnStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_OnUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        /// <summary>On a path tween: the position axis that keeps its start value (the rotation lock is not used here).</summary>
        public static TweenerCore<Vector3> SetOptions(this TweenerCore<Vector3> t, AxisConstraint lockPosition, AxisConstraint lockRotation = AxisConstraint.None)
        {
            if (t != null) t.m_LockAxis = lockPosition;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active) t.m_Playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active) t.m_Playing = false;
            return t;
        }

        internal static void PlayForward(this Tween t)
        {
            if (t == null || !t.m_Active) return;
            t.m_Backwards = false;
            if (!t.m_Complete) t.m_Playing = true;
        }

        internal static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.m_Active) return;
            t.m_Backwards = true;
            if (t.m_Position > 0f) t.m_Playing = true;
        }

        /// <summary>With <paramref name="complete"/>, jumps to the end first, so the callbacks on the way fire.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);

        /// <summary>Jumps to the end (callbacks on the way fire); nothing for infinite loops.</summary>
        public static void Complete(this Tween t)
        {
            if (t == null || !t.m_Active || t.m_Parent != null || t.m_Loops < 0) return;
            t.m_DelayElapsed = t.m_Delay;
            t.GotoPosition(t.FullDuration, true);
            if (t.m_Active) t.Finish();
        }

        /// <summary>As Complete(); the stand-in fires the callbacks on the way either way.</summary>
        public static void Complete(this Tween t, bool withCallbacks) => t.Complete();

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.m_Active || t.m_Parent != null) return;
            t.DoRewind(includeDelay);
            t.m_Backwards = false;
            t.m_Playing = true;
        }

        /// <summary>Sends the tween to <paramref name="to"/> seconds (delay skipped) without firing callbacks.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.m_Active || t.m_Parent != null) return;
            t.m_DelayElapsed = t.m_Delay;
            t.GotoPosition(Math.Max(0f, to), false);
            t.m_Playing = andPlay;
            if (t.m_Complete && andPlay) t.Finish();
        }

        public static bool IsActive(this Tween t) => t != null && t.m_Active;
        public static bool IsPlaying(this Tween t) => t != null && t.m_Active && t.m_Playing;

        /// <summary>For a coroutine: waits while the tween is alive and not complete.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);

        /// <summary>Completes when the tween completes or is killed.</summary>
        public static Task AsyncWaitForCompletion(this Tween t)
        {
            var source = new TaskCompletionSource<bool>();
            if (t == null || !t.m_Active || t.m_Complete) source.TrySetResult(true);
            else t.m_Finished += () => source.TrySetResult(true);
            return source.Task;
        }

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween m_Tween;
            public WaitForTween(Tween t) { m_Tween = t; }
            public override bool keepWaiting => m_Tween != null && m_Tween.m_Active && !m_Tween.m_Complete;
        }
    }

    public static class DOTweenModuleUnityVersion
    {
        public static Task AsyncWaitForCompletion(Tween t) => t.AsyncWaitForCompletion();
    }
}
