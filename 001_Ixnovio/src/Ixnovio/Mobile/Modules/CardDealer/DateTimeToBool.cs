/*
 * Binding adapter that turns a DateTime into true once it is at or before IxnovioTime.UtcNow, so
 * DateTime.MinValue gives true.
 */
using System;
using Ixnovio.Mobile.Time;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    [Adapter(typeof(DateTime), typeof(Boolean))]
    public class DateTimeToBool : IAdapter
    {
        public object Convert(object valueIn, AdapterOptions options)
        {
            var dateTime = (DateTime)valueIn;
            var isNow = dateTime <= IxnovioTime.UtcNow;

            return isNow;
        }
    }
}
