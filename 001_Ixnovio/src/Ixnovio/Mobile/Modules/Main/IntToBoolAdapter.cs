/*
 * Data-binding adapter that tests a bound int against a fixed value from an
 * IntToBoolAdapterOptions asset, using the comparison chosen there, and yields the bool result.
 */
using UnityWeld.Binding;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof(int), typeof(bool), typeof(IntToBoolAdapterOptions))]
	public class IntToBoolAdapter : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var adapterOptions=(IntToBoolAdapterOptions) options;
			var valueInAsInt = (int)valueIn;
			switch (adapterOptions.ComparisonType)
			{
				case ComparisonType.EqualTo:
					// With ValueToCompare 5, an input of 5 gives true here, while 6 gives true
					// only under NotEqualTo and GreaterThan.
					return valueInAsInt == adapterOptions.ValueToCompare;
				case ComparisonType.NotEqualTo:
					return valueInAsInt != adapterOptions.ValueToCompare;
				case ComparisonType.GreaterThan:
					return valueInAsInt > adapterOptions.ValueToCompare;
				case ComparisonType.LessThan:
					return valueInAsInt < adapterOptions.ValueToCompare;
				// Any ComparisonType value without a case above yields false.
				default:
					return false;
			}
		}
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Int to Bool adapter options")]
	public class IntToBoolAdapterOptions : AdapterOptions
	{
		public ComparisonType ComparisonType;
		public int ValueToCompare;
	}
}
