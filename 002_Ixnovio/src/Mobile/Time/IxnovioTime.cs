/*
 * Exposes NTP-corrected UTC time statically: UtcNow reads the ITime of the most recently
 * constructed instance, and falls back to the system clock before any instance exists.
 */
using System;
using Zenject;

namespace Ixnovio.Mobile.Time
{
    public class IxnovioTime
    {
        private static IxnovioTime _instance;
        private readonly ITime _time;

        public static DateTime UtcNow
        {
            get
            {
                return _instance != null ? _instance._time.NtpUtcTime : DateTime.UtcNow;
            }
        }

        [Inject]
        public IxnovioTime(
            ITime time
        )
        {
            _time = time;
            _instance = this;
        }
    }
}
