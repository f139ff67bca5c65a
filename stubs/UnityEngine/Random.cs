// Stand-in for the Unity engine (UnityEngine.Random): a seeded System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Fixed seed 0, so each run repeats one sequence, unlike Unity, which seeds its generator
        /// randomly at startup.
        /// </summary>
        static System.Random s_Random = new System.Random(0);

        public static void InitState(int seed) => s_Random = new System.Random(seed);

        public static float value => (float)s_Random.NextDouble();

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Random.NextDouble() * 2.0 * Math.PI, radius = Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);

        /// <summary>
        /// Built on NextDouble, which stays below 1, so maxInclusive is reached at most through
        /// float rounding; Unity's float range includes its maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
    }
}
