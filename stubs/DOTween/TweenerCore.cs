// Stand-in for DOTween (DG.Tweening.Core.TweenerCore): a tweener of one value read and written through a getter and a setter.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T> : Tweener
    {
        readonly Func<T> m_Getter;
        readonly Action<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        internal T m_StartValue, m_EndValue;
        internal AxisConstraint m_LockAxis;      // SetOptions on a path: this axis keeps its start
        internal Action m_OnStartup;            // fixes the end once the start is known (rotation modes, paths)
        internal Func<float, T> m_Evaluate;     // a value of its own for the eased 0..1 (punches, paths, text)

        internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Duration = duration;
            m_Lerp = lerp;
        }

        internal override void Startup()
        {
            if (TargetGone) return;
            m_StartValue = m_Getter();
            m_OnStartup?.Invoke();
        }

        internal override void Apply(float time, bool callbacks)
        {
            if (TargetGone) return;
            float t = m_Duration > 0f ? time / m_Duration : 1f;
            m_Setter(m_Evaluate != null ? m_Evaluate(t) : m_Lerp(m_StartValue, m_EndValue, t));
        }
    }
}
