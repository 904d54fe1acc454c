/*
 * Binding adapter that shows a DateTime as the countdown text from the ToCountdownText extension;
 * the bound value must be a DateTime.
 */
using System;
using Ixnovio.Extensions;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    [Adapter(typeof(DateTime), typeof(String))]
    public class DateTimeToIxnovioString : IAdapter
    {
        public object Convert(object valueIn, AdapterOptions options)
        {
            var dateTime = (DateTime)valueIn;
            return dateTime.ToCountdownText();
        }
    }
}
