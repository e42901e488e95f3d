// Stand-in for Unity's UnityEngine.Random (engine stand-in): a seedable random source on System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static int s_seed = System.Environment.TickCount;
        private static System.Random s_rng = new System.Random(s_seed);

        public static int seed
        {
            get => s_seed;
            set { s_seed = value; s_rng = new System.Random(value); }
        }

        private static float value => (float)(s_rng.Next(0, 0x1000001) / (double)0x1000000);

        // Inclusive of both ends for floats.
        public static float Range(float min, float max) => min + (max - min) * value;

        // Exclusive of max for ints; min when the range is empty.
        public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double ang = s_rng.NextDouble() * System.Math.PI * 2.0, r = System.Math.Sqrt(s_rng.NextDouble());
                return new Vector2((float)(r * System.Math.Cos(ang)), (float)(r * System.Math.Sin(ang)));
            }
        }
    }
}
