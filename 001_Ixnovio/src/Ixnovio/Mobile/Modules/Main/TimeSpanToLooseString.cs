/*
 * Formats a time span as a single unit, the largest nonzero one among days, hours, minutes and
 * seconds, using singular wording for 1.
 */
using System;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    [Adapter(typeof(TimeSpan), typeof(string))]
    public class TimeSpanToLooseString : IAdapter
    {
        public object Convert(object valueIn, AdapterOptions options)
        {
            var timeSpan = (TimeSpan)valueIn;

            return DateTimeToString(timeSpan);
        }

        private string DateTimeToString(TimeSpan timeSpan)
        {
            // Smaller units are dropped, not rounded: 1 day 23 hours gives "1 Day", and 90 minutes
            // gives "1 Hour". The components are signed, so a negative span skips these checks.
            if (timeSpan.Days > 0)
            {
                var daysString = string.Format("{0} Days", timeSpan.Days.ToString());

                if(timeSpan.Days == 1){
                    daysString = "1 Day";
                }

                return daysString;
            }

            if (timeSpan.Hours > 0)
            {
                var hoursString = string.Format("{0} Hours", timeSpan.Hours.ToString());

                if (timeSpan.Hours == 1)
                {
                    hoursString = "1 Hour";
                }

                return hoursString;
            }

            if (timeSpan.Minutes > 0)
            {
                var minutesString = string.Format("{0} Minutes", timeSpan.Minutes.ToString());

                if(timeSpan.Minutes == 1)
                {
                    minutesString = "1 Minute";
                }

                return minutesString;
            }

            // Reached when days, hours and minutes are all zero or below: a zero span gives "0
            // Seconds", and minus two hours also gives "0 Seconds". Milliseconds are ignored.
            var secondsString = string.Format("{0} Seconds", timeSpan.Seconds.ToString());

            if (timeSpan.Seconds == 1)
            {
                secondsString = "1 Second";
            }

            return secondsString;
        }
    }
}
