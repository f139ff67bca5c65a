// Stand-in for DOTween (DG.Tweening.Ease): the easing curves the scripts name, evaluated on 0..1.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InQuad, OutQuad,
        InCubic, OutCubic,
        InQuint, OutQuint,
        OutElastic, InOutElastic,
        InBack, OutBack,
    }

    static class EaseManager
    {
        const double BackOvershoot = 1.70158;

        /// <summary>Eased 0..1 for t in 0..1. For the elastic eases, <paramref name="amplitude"/> (NaN: the default 1)
        /// and <paramref name="period"/> (0: the default) as a fraction of the duration.</summary>
        internal static float Evaluate(Ease ease, float t, float amplitude, float period)
        {
            double x = Math.Clamp(t, 0f, 1f);
            switch (ease)
            {
                case Ease.Linear: return (float)x;
                case Ease.InQuad: return (float)(x * x);
                case Ease.InCubic: return (float)(x * x * x);
                case Ease.OutCubic: return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InQuint: return (float)Math.Pow(x, 5);
                case Ease.OutQuint: return (float)(1 - Math.Pow(1 - x, 5));
                case Ease.OutElastic: return Elastic(x, amplitude, period, 0.3);
                case Ease.InOutElastic:
                    return x < 0.5
                        ? (1f - Elastic(1 - 2 * x, amplitude, period, 0.45)) / 2f
                        : (1f + Elastic(2 * x - 1, amplitude, period, 0.45)) / 2f;
                case Ease.InBack: return (float)((BackOvershoot + 1) * x * x * x - BackOvershoot * x * x);
                case Ease.OutBack:
                {
                    double y = x - 1;
                    return (float)(1 + (BackOvershoot + 1) * y * y * y + BackOvershoot * y * y);
                }
                default: return (float)(1 - (1 - x) * (1 - x));   // OutQuad, the default
            }
        }

        // out-elastic on 0..1: a decaying sine that settles on 1
        static float Elastic(double x, float amplitude, float period, double defaultPeriod)
        {
            if (x <= 0) return 0f;
            if (x >= 1) return 1f;
            double p = period > 0 ? period : defaultPeriod;
            double a = float.IsNaN(amplitude) || amplitude < 1 ? 1 : amplitude;
            double s = p / (2 * Math.PI) * Math.Asin(1 / a);
            return (float)(a * Math.Pow(2, -10 * x) * Math.Sin((x - s) * 2 * Math.PI / p) + 1);
        }
    }
}
