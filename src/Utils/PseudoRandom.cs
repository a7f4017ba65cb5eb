namespace Utils
{
    /// <summary>
    /// One shared source of draws: seeded by SetSeed when deterministic, so a level rebuilds the
    /// same track; otherwise the engine's random.
    /// </summary>
    public class PseudoRandom
    {
        static PseudoRandom instance;
        public bool deterministic;
        System.Random random = new System.Random();

        public static PseudoRandom GetInstance()
        {
            if (instance == null)
                instance = new PseudoRandom();
            return instance;
        }

        public void SetSeed(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>
        /// max is left out.
        /// </summary>
        public int Range(int min, int max)
        {
            if (deterministic)
                return random.Next(min, max);
            return UnityEngine.Random.Range(min, max);
        }

        public float Range(float min, float max)
        {
            if (deterministic)
                return min + (float)random.NextDouble() * (max - min);
            return UnityEngine.Random.Range(min, max);
        }
    }
}
