/*
 * Combines element hash codes in order, so the same items in a different order usually hash
 * differently.
 */
using System.Collections.Generic;
using System.Linq;

namespace WarWings.Extensions
{
    public static class ListtExtension
    {
        public static int GetSequenceHashCode<T>(this IList<T> sequence)
        {
            // Starts from 487 and applies current * 31 + hash for each item: [1, 2] of int gives
            // (487 * 31 + 1) * 31 + 2 = 468040. The arithmetic wraps on overflow, and a null
            // element throws.
            return sequence.Aggregate(487, (current, item) => current * 31 + item.GetHashCode());
        }
    }
}
