using System;
using System.Collections.Generic;

namespace Ixnovio.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The nonzero units from days down to seconds, e.g. 1 hour 30 minutes gives "1h 30m". A
        /// zero or negative span gives an empty string, which callers show as "Instant".
        /// </summary>
        public static string ToFriendlyString(this TimeSpan timeSpan)
        {
            var parts = new List<string>();
            if (timeSpan.Days > 0)
            {
                parts.Add(timeSpan.Days + "d");
            }
            if (timeSpan.Hours > 0)
            {
                parts.Add(timeSpan.Hours + "h");
            }
            if (timeSpan.Minutes > 0)
            {
                parts.Add(timeSpan.Minutes + "m");
            }
            if (timeSpan.Seconds > 0)
            {
                parts.Add(timeSpan.Seconds + "s");
            }
            return string.Join(" ", parts);
        }
    }
}
