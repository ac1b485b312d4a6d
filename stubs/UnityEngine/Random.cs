// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    // Seedable and deterministic: a System.Random inside. Engine.Reset does not reseed.
    public static class Random
    {
        static System.Random s_Random = new System.Random(0);

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        public static float value { get { return (float)s_Random.NextDouble(); } }

        // min included, max excluded; equal ends give min; reversed ends count down from min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return minInclusive + s_Random.Next(maxExclusive - minInclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return minInclusive - s_Random.Next(minInclusive - maxExclusive);
            }
            return minInclusive;
        }

        // Both ends included (as in Unity; the top end is only reached by rounding).
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
