/*
 * Shortens a bound int for display: millions take an M suffix, values from ten thousand a k
 * suffix, smaller ones use group separators.
 */
using System;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof(int), typeof(string))]
	public class IntToCondensedNumberString : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var valueInAsInt = (int) valueIn;

			return FormatNumber(valueInAsInt);
		}

		/// <summary>
		/// Traced: 1,500,000 gives "1.5M", 12,345 gives "12.3k", 9,999 gives "9,999"; negatives
		/// reach the last branch.
		/// </summary>
		static string FormatNumber(long num)
		{
			if (num >= 1000000)
				return (num / 1000000d).ToString("0.#M");

			if (num >= 10000)
				return (num / 1000d).ToString("0.#k");

			return num.ToString("#,0");
		}
	}
}
