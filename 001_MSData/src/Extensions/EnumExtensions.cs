using System;
using System.Collections.Generic;
using System.Linq;

namespace MS.Data.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Every declared value once, in value order, so an alias adds no second entry; a flags
        /// enum yields its single flags, not their combinations.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }
    }
}
