using System;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// When start is after end the window wraps midnight: 22:00 to 06:00 holds 23:00 and 03:00.
        /// Both ends are inclusive.
        /// </summary>
        public static bool IsBetween(this DateTime dateTime, TimeSpan start, TimeSpan end)
        {
            var now = dateTime.TimeOfDay;

            if (start < end)
            {
                return (start <= now) && (now <= end);
            }

            return !((end < now) && (now < start));
        }

        public static string ToCountdownText(this DateTime dateTime)
        {
            // Adds a second so the display rounds up, guarded against overflowing
            // DateTime.MaxValue.
            var startTime = dateTime <= DateTime.MaxValue.AddSeconds(-1) ? dateTime.AddSeconds(1) : dateTime;
            
            // Example: 1 day 2 hours 5 minutes shows "1d 2h 5m"; seconds show only while under an
            // hour, and "0s" replaces them at zero.
            TimeSpan timeSpan = startTime - IxnovioTime.UtcNow;
            return ($"{$"{(timeSpan.Days > 0 ? timeSpan.Days.ToString() : "")}{(timeSpan.Days > 0 ? "d" : "")}"} " +
                   $"{$"{(timeSpan.Hours > 0 ? timeSpan.Hours.ToString() : "")}{(timeSpan.Hours > 0 ? "h" : "")}"} " +
                   $"{$"{(timeSpan.Minutes > 0 ? timeSpan.Minutes.ToString() : "")}{(timeSpan.Minutes > 0 ? "m" : "")}"} " +
                   $"{$"{(timeSpan.Seconds > 0 && timeSpan.Hours <= 0 ? timeSpan.Seconds.ToString() : "")}{(timeSpan.Seconds > 0 && timeSpan.Hours <= 0 ? "s" : "")}"} " +
                   $"{$"{(timeSpan.Seconds <= 0 && timeSpan.Hours <= 0 ? "0s" : "")}"}").Trim();
        }
    }
}
