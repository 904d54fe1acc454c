/*
 * NtpMode and NtpLeapIndicator name the values of the NTP header's mode field and its two-bit leap
 * indicator field.
 */
namespace Ixnovio.Ntp
{
    public enum NtpMode
    {
        Client = 3,
        Server = 4
    }

    public enum NtpLeapIndicator
    {
        NoWarning = 0,
        LastMinuteHas61Seconds = 1,
        LastMinuteHas59Seconds = 2,
        /// <summary>
        /// In NTP, a leap indicator of 3 marks a clock that is not synchronized.
        /// </summary>
        AlarmCondition = 3
    }
}
