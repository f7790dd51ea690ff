// Helper for the SDK stand-ins (not a stand-in itself): formats the parameters they print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Sdks
{
    internal static class StandInLog
    {
        /// <summary>
        /// Gives "{k=v, ...}" in the order given, numbers in invariant culture; no parameters give "{}".
        /// </summary>
        internal static string Format(IEnumerable<KeyValuePair<string, object>> parameters)
        {
            if (parameters == null)
            {
                return "{}";
            }

            return "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
        }
    }
}
