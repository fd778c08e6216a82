using System;

namespace XNVision
{
    /// <summary>
    /// Shared random numbers for the library and the game.
    /// </summary>
    public static class XNMath
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// The one generator every caller shares.
        /// </summary>
        public static Random Random
        {
            get { return random; }
        }

        /// <summary>
        /// A value between min and max; a min above max is allowed and gives a value between the two.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
