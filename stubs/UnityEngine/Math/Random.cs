// Stand-in for Unity's engine (UnityEngine.dll): Random, Unity's ranges over one shared generator
namespace UnityEngine
{
    public static partial class Random
    {
        static readonly System.Random s_Generator = new System.Random();

        // Inclusive of both ends, as Unity's float Range.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)(s_Generator.Next(0, 1 << 24) / (double)((1 << 24) - 1));
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // The max is excluded; with min greater than max the range is (max, min], as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
                return minInclusive + (int)(s_Generator.NextDouble() * ((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive)
                return minInclusive - (int)(s_Generator.NextDouble() * ((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}
