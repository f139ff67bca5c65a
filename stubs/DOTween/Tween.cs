// Stand-in for DOTween (DG.Tweening.Tween, Tweener, Sequence and the enums the scripts name): tweens play on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only Restart and Yoyo here, whereas DOTween also has Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Normal here, whereas DOTween also has Late, Fixed and Manual.
    /// </summary>
    public enum UpdateType { Normal }
    /// <summary>
    /// DOTween also has WorldAxisAdd and LocalAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }
    /// <summary>
    /// DOTween also has All, Uppercase, Lowercase and Numerals, which pick the scramble characters
    /// without a custom string; here only Custom scrambles.
    /// </summary>
    public enum ScrambleMode { None, Custom }
    /// <summary>
    /// Only None and Z here, so only a Z lock has an effect in the path tweens, whereas DOTween
    /// also has X, Y and W.
    /// </summary>
    public enum AxisConstraint { None, Z }

    /// <summary>A tween or a sequence: a timeline of one loop (Duration) played Loops times after a delay.</summary>
    public abstract class Tween
    {
        internal const float Eps = 1e-4f;   // frame times add up in floats: closer than this counts as reached

        public TweenCallback onComplete;
        internal TweenCallback m_OnStart, m_OnUpdate;
        internal object m_Id, m_Target;

        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal float m_Delay, m_DelayElapsed;
        internal Ease m_Ease = Ease.OutQuad;
        internal UnityEngine.AnimationCurve m_EaseCurve;   // a custom ease, over the normalized time
        internal float m_Amplitude = float.NaN, m_Period;
        internal bool m_AutoKill = true, m_IgnoreTimeScale;
        internal bool m_Active = true, m_Playing = true, m_Backwards, m_Started, m_Complete;
        internal Sequence m_Parent;
        internal float m_Position;              // along all loops, delay excluded
        internal Action m_Finished;             // completion or kill, for the waiters

        internal float FullDuration => m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops;
        internal float Span => m_Delay + FullDuration;   // its length inside a sequence

        internal bool TargetGone => m_Target is UnityEngine.Object o && o == null;

        /// <summary>Captures start values when the tween first starts.</summary>
        internal virtual void Startup() { }

        /// <summary>Shows the loop at local time <paramref name="time"/> (0..Duration, eased, direction applied).</summary>
        internal abstract void Apply(float time, bool callbacks);

        /// <summary>Called before a Restart loop runs forward from its start.</summary>
        internal virtual void BeginLoop() { }

        int LoopIndex(float pos)
        {
            if (pos <= 0f || m_Duration <= 0f) return 0;
            int k = (int)Math.Ceiling((pos - Eps) / m_Duration) - 1;
            if (k < 0) k = 0;
            if (m_Loops > 0 && k > m_Loops - 1) k = m_Loops - 1;
            return k;
        }

        void ApplyLoop(int k, float p, bool callbacks)
        {
            float d = m_Duration;
            if (d <= 0f) { Apply(0f, callbacks); return; }
            float local = m_LoopType == LoopType.Yoyo && (k & 1) == 1 ? d - p : p;
            float eased = (m_EaseCurve != null ? m_EaseCurve.Evaluate(local / d) : EaseManager.Evaluate(m_Ease, local / d, m_Amplitude, m_Period)) * d;
            Apply(eased, callbacks);
        }

        /// <summary>Moves the tween to <paramref name="to"/> along its loops, firing its callbacks when asked.</summary>
        internal void GotoPosition(float to, bool callbacks)
        {
            float full = FullDuration;
            if (m_Duration <= 0f) full = 0f;
            if (to >= full - Eps) to = full;
            if (to < Eps) to = 0f;
            if (!m_Started)
            {
                m_Started = true;
                Startup();
                if (callbacks) DOTween.SafeCall(m_OnStart);
                if (!m_Active) return;
            }
            float from = m_Position, d = m_Duration;
            m_Position = to;
            int kFrom = LoopIndex(from), kTo = LoopIndex(to);
            float pTo = d <= 0f ? 0f : Math.Clamp(to - kTo * d, 0f, d);
            if (d - pTo < Eps) pTo = d;
            if (kTo >= kFrom)
            {
                for (int k = kFrom; k <= kTo && m_Active; k++)
                {
                    if (k > kFrom && m_LoopType != LoopType.Yoyo) BeginLoop();
                    float p = k == kTo ? pTo : d;
                    ApplyLoop(k, p, callbacks);
                }
            }
            else
            {
                ApplyLoop(kFrom, 0f, callbacks);
                for (int k = kFrom - 1; k >= kTo && m_Active; k--)
                    ApplyLoop(k, k == kTo ? pTo : 0f, callbacks);
            }
            if (!m_Active) return;
            if (callbacks) DOTween.SafeCall(m_OnUpdate);
            bool done = to >= full;
            if (done && !m_Complete)
            {
                m_Complete = true;
                if (callbacks) DOTween.SafeCall(onComplete);
                m_Finished?.Invoke();
            }
            else if (!done) m_Complete = false;
        }

        /// <summary>One frame of a tween that is not nested in a sequence.</summary>
        internal void Step(float dt)
        {
            if (!m_Backwards && m_DelayElapsed < m_Delay)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < m_Delay - Eps) return;
                dt = m_DelayElapsed - m_Delay;
                m_DelayElapsed = m_Delay;
            }
            GotoPosition(m_Backwards ? m_Position - dt : m_Position + dt, true);
            if (!m_Active) return;
            if (!m_Backwards && m_Complete) Finish();
            else if (m_Backwards && m_Position <= 0f) m_Playing = false;
        }

        internal void Finish()
        {
            m_Playing = false;
            if (m_AutoKill) DoKill(false);
        }

        internal void DoRewind(bool includeDelay)
        {
            if (m_Started) GotoPosition(0f, false);
            m_Complete = false;
            m_DelayElapsed = includeDelay ? 0f : m_Delay;
        }

        internal void DoKill(bool complete)
        {
            if (!m_Active || m_Parent != null) return;
            if (complete && m_Loops >= 0 && !m_Complete) GotoPosition(FullDuration, true);
            if (!m_Active) return;
            Deactivate();
            m_Finished?.Invoke();
        }

        internal virtual void Deactivate()
        {
            m_Active = false;
            m_Playing = false;
            DOTween.s_Tweens.Remove(this);
        }
    }

    /// <summary>A tween of one value.</summary>
    public abstract class Tweener : Tween
    {
        protected Tweener() { DOTween.s_Tweens.Add(this); DOTween.Hook(); }
    }

    /// <summary>A timeline of tweens, intervals and callbacks at positions.</summary>
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_LastStart;
        float m_Current = -1f;   // the local time the children show; -1 before the start, so callbacks at 0 fire

        internal Sequence()
        {
            m_Ease = Ease.Linear;   // a sequence's timeline is linear unless set
            DOTween.s_Tweens.Add(this);
            DOTween.Hook();
        }

        void Add(float at, Tween tween, TweenCallback callback)
        {
            int i = m_Items.Count;
            while (i > 0 && m_Items[i - 1].At > at) i--;
            m_Items.Insert(i, new Item { At = at, Tween = tween, Callback = callback });
        }

        bool Nest(Tween t)
        {
            if (t == null || !t.m_Active || t.m_Parent != null || t == this) return false;
            DOTween.s_Tweens.Remove(t);
            t.m_Parent = this;
            if (t.m_Loops < 0) t.m_Loops = 1;
            return true;
        }

        public Sequence Append(Tween t)
        {
            if (!Nest(t)) return this;
            m_LastStart = m_Duration;
            Add(m_Duration, t, null);
            m_Duration += t.Span;
            return this;
        }

        public Sequence Join(Tween t)
        {
            if (!Nest(t)) return this;
            Add(m_LastStart, t, null);
            m_Duration = Math.Max(m_Duration, m_LastStart + t.Span);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Add(m_Duration, null, callback);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_Duration += interval;
            return this;
        }

        internal override void BeginLoop()
        {
            MoveChildren(m_Current, 0f, false);
            m_Current = -1f;
        }

        internal override void Apply(float time, bool callbacks)
        {
            MoveChildren(m_Current, time, callbacks);
            m_Current = !callbacks && time <= 0f ? -1f : time;
        }

        void MoveChildren(float from, float to, bool callbacks)
        {
            bool forward = to >= from;
            int n = m_Items.Count;
            for (int j = 0; j < n && m_Active; j++)
            {
                Item it = m_Items[forward ? j : n - 1 - j];
                if (it.Tween == null)
                {
                    bool passed = forward ? it.At > from + Eps && it.At <= to + Eps : it.At >= to - Eps && it.At < from - Eps;
                    if (passed && callbacks) DOTween.SafeCall(it.Callback);
                    continue;
                }
                Tween t = it.Tween;
                float lf = from - it.At, lt = to - it.At;
                if (forward)
                {
                    if (lt + Eps < t.m_Delay || (lf >= t.Span && t.m_Complete)) continue;
                }
                else if (!t.m_Started || (lf <= t.m_Delay && t.m_Position <= 0f) || lt >= t.Span) continue;
                float pos = Math.Clamp(lt - t.m_Delay, 0f, t.FullDuration);
                t.GotoPosition(pos, callbacks);
            }
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item it in m_Items)
                if (it.Tween != null) it.Tween.Deactivate();
        }
    }
}
