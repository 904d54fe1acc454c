/*
 * Formats a bound int with group separators and no decimals, e.g. 1234567 as "1,234,567" under an
 * English culture.
 */
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (int), typeof (string))]
	public class IntToNumberString : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var valueInAsInt = (int)valueIn;

			return string.Format("{0}", valueInAsInt.ToString("N0"));
		}
	}
}
