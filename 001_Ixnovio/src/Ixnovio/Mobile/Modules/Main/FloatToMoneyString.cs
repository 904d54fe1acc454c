/*
 * Formats a bound float as a currency string in an injected culture, showing "Free" for zero or
 * negative amounts.
 */
using System.Globalization;
using RSG;
using Ixnovio.Common;
using Zenject;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (float), typeof (string))]
	public class FloatToMoneyString : IAdapter
	{
		ICultureProvider _cultureProvider;
		CultureInfo _cultureInfo;

		public object Convert(object valueIn, AdapterOptions options)
		{
			var valueInAsFloat = (float)valueIn;
			if (valueInAsFloat <= 0.0f)
			{
				return "Free";
			}

			// C2 gives two decimals in the culture's currency style; until GetCulture's callback
			// runs, _cultureInfo is null and the current culture is used.
			return valueInAsFloat.ToString("C2",_cultureInfo);
		}

		[Inject]
		void Inject(ICultureProvider cultureProvider)
		{
			_cultureProvider = cultureProvider;
			_cultureProvider.GetCulture().Done(cultureInfo =>
			{
				_cultureInfo = cultureInfo;
			});
		}
	}
}
