/*
 * Maps Random.NextDouble onto [min, max): min 2, max 6 and a draw of 0.25 give 2 + 0.25 × 4 = 3.
 */
using System;

namespace MS.Data.Extensions
{
    public static class RandomExtensions
    {
        /// <summary>
        /// Uniform in [min, max).
        /// </summary>
        public static float GetNextFloat(this Random rnd, float min, float max)
        {
            return (float)(min + rnd.NextDouble() * (max - min));
        }
    }
}
