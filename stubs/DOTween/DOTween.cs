// Stand-in for DOTween (DG.Tweening.DOTween, DOVirtual): the tween manager, stepped in EngineLoop.BeforeUpdate by frame time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();   // the active tweens not nested in a sequence
        static bool s_Hooked;

        internal static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            EngineLoop.BeforeUpdate += Update;
        }

        // a tween created during this frame's update is first stepped on the next frame
        static void Update()
        {
            float dt = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Parent != null || !t.m_Playing) continue;
                if (t.TargetGone) { t.DoKill(false); continue; }
                try { t.Step(t.m_IgnoreTimeScale ? unscaled : dt); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.DoKill(false);
                }
            }
        }

        // as DOTween's safe mode, on by default: an error inside a tween's callback is logged as a warning, and the tween goes on
        internal static void SafeCall(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e); }
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the tweens whose target or id is <paramref name="targetOrId"/>; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
                if (t.m_Active && (Equals(t.m_Target, targetOrId) || Equals(t.m_Id, targetOrId)))
                {
                    t.DoKill(complete);
                    n++;
                }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = s_Tweens.ToArray();
            foreach (Tween t in all) t.DoKill(complete);
            return all.Length;
        }

        /// <summary>Pauses the tweens whose target or id is <paramref name="targetOrId"/>; returns how many.</summary>
        public static int Pause(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in s_Tweens)
                if (t.m_Playing && (Equals(t.m_Target, targetOrId) || Equals(t.m_Id, targetOrId)))
                {
                    t.m_Playing = false;
                    n++;
                }
            return n;
        }

        public static int PauseAll()
        {
            int n = 0;
            foreach (Tween t in s_Tweens)
                if (t.m_Playing)
                {
                    t.m_Playing = false;
                    n++;
                }
            return n;
        }

        /// <summary>
        /// These overloads are internal and take Func and Action. In the DOTween library, To is
        /// public and takes DOGetter and DOSetter delegates, so code outside this assembly cannot
        /// call these the way it calls the library.
        /// </summary>
        internal static TweenerCore<float> To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        internal static TweenerCore<int> To(Func<int> getter, Action<int> setter, int endValue, float duration) =>
            new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));

        internal static TweenerCore<Vector2> To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        internal static TweenerCore<Vector3> To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        internal static TweenerCore<Color> To(Func<Color> getter, Action<Color> setter, Color endValue, float duration) =>
            new TweenerCore<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, x => { value = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }

        public static Tweener Int(int from, int to, float duration, TweenCallback<int> onVirtualUpdate)
        {
            int value = from;
            return DOTween.To(() => value, x => { value = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }
    }
}
