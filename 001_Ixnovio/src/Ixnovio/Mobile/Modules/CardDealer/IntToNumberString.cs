/*
 * Binding adapter that formats an int with "N0", using group separators and no decimals, so
 * 1234567 becomes 1,234,567 in en-US.
 */
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    [Adapter(typeof(int), typeof(string))]
    public class IntToNumberString : IAdapter
    {
        public object Convert(object valueIn, AdapterOptions options)
        {
            var value = (int)valueIn;

            return $"{value.ToString("N0")}";
        }
    }
}
