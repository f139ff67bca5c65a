// Stand-in for DOTween (DG.Tweening.ShortcutExtensions, DOTweenModuleUI's RectTransform part): tweens of a Transform's or RectTransform's values.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static T On<T>(this T t, object target) where T : Tween
        {
            t.m_Target = target;
            return t;
        }

        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        /// <summary>A punch: out to the full offset and back, <paramref name="vibrato"/> times with shrinking swings
        /// (the swings past the start scaled by <paramref name="elasticity"/>), ending where it began.</summary>
        internal static float PunchWave(float t, int vibrato, float elasticity)
        {
            if (t <= 0f || t >= 1f) return 0f;
            int n = Math.Max(1, vibrato);
            double x = t * n;
            int lobe = Math.Min(n - 1, (int)x);
            double s = Math.Sin(Math.PI * x) * (n - lobe) / n;
            if (s < 0) s *= Math.Clamp(elasticity, 0f, 1f);
            return (float)s;
        }

        internal static TweenerCore<T> Punch<T>(TweenerCore<T> t, Func<T, float, T> offset, int vibrato, float elasticity)
        {
            t.m_Evaluate = f => offset(t.m_StartValue, PunchWave(f, vibrato, elasticity));
            return t;
        }

        // ---- Transform ----

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).On(target);

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<float> DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration).On(target);

        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position, v => target.position = Snap(v, snapping), endValue, duration).On(target);

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration).On(target);

        public static TweenerCore<float> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; }, endValue, duration).On(target);

        public static TweenerCore<float> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue, duration).On(target);

        /// <summary>Fast turns the shortest way on each axis, FastBeyond360 goes through the whole difference of the Euler angles.</summary>
        public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Vector3> t = DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration).On(target);
            t.m_OnStartup = () =>
            {
                Vector3 s = t.m_StartValue, e = t.m_EndValue;
                if (mode == RotateMode.Fast)
                    t.m_EndValue = s + new Vector3(Wrap(e.x - s.x), Wrap(e.y - s.y), Wrap(e.z - s.z));
            };
            return t;
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            else if (angle < -180f) angle += 360f;
            return angle;
        }

        public static TweenerCore<Quaternion> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            new TweenerCore<Quaternion>(() => target.localRotation, v => target.localRotation = v, endValue, duration, Slerp).On(target);

        static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
            double wa = 1 - t, wb = t;
            if (dot < 0.9995)
            {
                double th = Math.Acos(dot), s = Math.Sin(th);
                wa = Math.Sin((1 - t) * th) / s;
                wb = Math.Sin(t * th) / s;
            }
            var q = new Quaternion((float)(a.x * wa + b.x * wb), (float)(a.y * wa + b.y * wb), (float)(a.z * wa + b.z * wb), (float)(a.w * wa + b.w * wb));
            double m = Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0 ? new Quaternion((float)(q.x / m), (float)(q.y / m), (float)(q.z / m), (float)(q.w / m)) : a;
        }

        public static TweenerCore<Vector3> DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Punch(DOTween.To(() => target.localScale, v => target.localScale = v, punch, duration).On(target), (s, w) => s + punch * w, vibrato, elasticity);

        public static TweenerCore<Vector3> DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Punch(DOTween.To(() => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration).On(target), (s, w) => s + punch * w, vibrato, elasticity);

        /// <summary>Moves along <paramref name="path"/> from the current position (see Path for the point layout).</summary>
        public static TweenerCore<Vector3> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            PathTween(target, () => target.position, v => target.position = v, path, duration, pathType, resolution);

        /// <summary>
        /// pathMode and gizmoColor are accepted but ignored in this stub, as in DOPath above,
        /// whereas DOTween uses the path mode to orient the target along the path and the colour
        /// for the editor gizmo.
        /// </summary>
        public static TweenerCore<Vector3> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            PathTween(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, resolution);

        static TweenerCore<Vector3> PathTween(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3[] points, float duration, PathType type, int resolution)
        {
            Vector3[] waypoints = points == null ? Array.Empty<Vector3>() : (Vector3[])points.Clone();
            TweenerCore<Vector3> t = DOTween.To(getter, setter, waypoints.Length > 0 ? waypoints[^1] : Vector3.zero, duration).On(target);
            Path path = null;
            t.m_OnStartup = () =>
            {
                path = new Path(type, t.m_StartValue, waypoints, resolution);
            };
            t.m_Evaluate = f =>
            {
                Vector3 p = path.Evaluate(f);
                if (t.m_LockAxis == AxisConstraint.Z) p.z = t.m_StartValue.z;
                return p;
            };
            return t;
        }

        // ---- RectTransform ----

        public static TweenerCore<Vector2> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration).On(target);

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration).On(target);

        public static TweenerCore<float> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration).On(target);

        public static TweenerCore<Vector2> DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) =>
            Punch(DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), punch, duration).On(target), (s, w) => s + punch * w, vibrato, elasticity);
    }
}
