/*
 * Binding adapter that negates DateTimeToBool's result, so a DateTime still in the future gives
 * true.
 */
using System;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    [Adapter(typeof(DateTime), typeof(Boolean))]
    public class DateTimeToBoolInverted : IAdapter
    {
        public object Convert(object valueIn, AdapterOptions options)
        {
            return !(bool)(new DateTimeToBool().Convert(valueIn, options));
        }
    }
}
