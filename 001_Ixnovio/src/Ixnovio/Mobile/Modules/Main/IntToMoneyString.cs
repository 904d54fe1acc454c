/*
 * Formats a bound int as a whole-unit currency string in a culture from the injected
 * ICultureProvider, with "Free" for zero or negative values.
 */
using System.Globalization;
using RSG;
using Ixnovio.Common;
using Zenject;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (int), typeof (string))]
	public class IntToMoneyString : IAdapter
	{
		ICultureProvider _cultureProvider;
		CultureInfo _cultureInfo;

		public object Convert(object valueIn, AdapterOptions options)
		{
			var valueInAsInt = (int)valueIn;
			return MoneyToString(valueInAsInt);
		}

		string MoneyToString(int money)
		{
			if (money <= 0)
			{
				return "Free";
			}

			// C0 rounds to no decimals in the culture's currency style; before the culture
			// callback has run, _cultureInfo is null and the current culture is used.
			return money.ToString("C0",_cultureInfo);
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
