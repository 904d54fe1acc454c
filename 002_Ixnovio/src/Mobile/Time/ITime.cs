/*
 * Presents Unity's static Time values as instance members, so callers depend on an injectable
 * object instead of the static class. It adds two UTC clocks, the system time and an NTP time.
 */
using System;

namespace Ixnovio.Mobile.Time
{
    public interface ITime
    {
        float DeltaTime { get; }
        float FixedDeltaTime { get; }
        float FixedTime { get; }
        float FixedUnscaledDeltaTime { get; }
        float FixedUnscaledTime { get; }
        int FrameCount { get; }
        float RealtimeSinceStartup { get; }
        float SmoothDeltaTime { get; }
        float Time { get; }
        /// <summary>
        /// TimeScale is the only settable member.
        /// </summary>
        float TimeScale { get; set; }
        float TimeSinceLevelLoad { get; }
        float UnscaledDeltaTime { get; }
        float UnscaledTime { get; }
        DateTime SystemUtcTime { get; }
        DateTime NtpUtcTime { get; }
    }
}
