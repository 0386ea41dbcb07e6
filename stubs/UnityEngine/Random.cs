// Stand-in for Unity: Random, on a System.Random that InitState reseeds.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The fixed seed 0 gives the same sequence on every run until InitState, while Unity seeds
        /// itself differently at startup; for a given seed System.Random's numbers also differ from
        /// Unity's.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // 0..1, both ends included as in Unity.
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return rng.Next(minInclusive, maxExclusive);
            if (maxExclusive == minInclusive) return minInclusive;
            return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);   // Unity: (max, min]
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float m = v.sqrMagnitude;
                    if (m > 1e-4f && m <= 1f) return v / (float)System.Math.Sqrt(m);
                }
            }
        }
    }
}
