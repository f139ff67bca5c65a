// Stand-in for DOTween (DG.Tweening.Plugins.Core.PathCore.Path, PathType, PathMode): a path through waypoints, travelled at constant speed.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom, CubicBezier }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly Vector3[] m_Points;    // the path sampled as a polyline
        readonly float[] m_Lengths;     // the length up to each point

        /// <summary>Linear and CatmullRom pass through the waypoints; CubicBezier takes each segment as three
        /// points: its end, then the control point near its start, then the one near its end.</summary>
        internal Path(PathType type, Vector3 start, Vector3[] waypoints, int resolution)
        {
            int steps = type == PathType.Linear ? 1 : Math.Max(1, resolution);
            var nodes = new System.Collections.Generic.List<Vector3> { start };
            waypoints ??= Array.Empty<Vector3>();
            if (type == PathType.CubicBezier)
            {
                Vector3 from = start;
                for (int i = 0; i + 2 < waypoints.Length; i += 3)
                {
                    Vector3 end = waypoints[i], c1 = waypoints[i + 1], c2 = waypoints[i + 2];
                    for (int s = 1; s <= steps; s++)
                    {
                        float t = (float)s / steps, u = 1f - t;
                        nodes.Add(from * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + end * (t * t * t));
                    }
                    from = end;
                }
            }
            else
            {
                var all = new Vector3[waypoints.Length + 1];
                all[0] = start;
                Array.Copy(waypoints, 0, all, 1, waypoints.Length);
                for (int i = 0; i + 1 < all.Length; i++)
                {
                    Vector3 p0 = all[Math.Max(0, i - 1)], p1 = all[i], p2 = all[i + 1], p3 = all[Math.Min(all.Length - 1, i + 2)];
                    for (int s = 1; s <= steps; s++)
                    {
                        float t = (float)s / steps;
                        nodes.Add(type == PathType.Linear ? p2 : CatmullRom(p0, p1, p2, p3, t));
                    }
                }
            }
            m_Points = nodes.ToArray();
            m_Lengths = new float[m_Points.Length];
            for (int i = 1; i < m_Points.Length; i++)
                m_Lengths[i] = m_Lengths[i - 1] + (m_Points[i] - m_Points[i - 1]).magnitude;
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) =>
            0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));

        /// <summary>The point at fraction <paramref name="t"/> of the path's length.</summary>
        internal Vector3 Evaluate(float t)
        {
            int last = m_Points.Length - 1;
            float total = m_Lengths[last];
            if (last == 0 || total <= 0f) return m_Points[last];
            float d = Math.Clamp(t, 0f, 1f) * total;
            int i = 1;
            while (i < last && m_Lengths[i] < d) i++;
            float seg = m_Lengths[i] - m_Lengths[i - 1];
            float f = seg > 0f ? (d - m_Lengths[i - 1]) / seg : 1f;
            return m_Points[i - 1] + (m_Points[i] - m_Points[i - 1]) * f;
        }
    }
}
