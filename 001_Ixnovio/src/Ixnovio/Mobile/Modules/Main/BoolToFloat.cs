/*
 * Data-binding adapter that turns a bound bool into one of two floats set on a BoolToFloatOptions
 * asset: true yields TrueFloatValue and false yields FalseFloatValue.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (bool), typeof (float), typeof (BoolToFloatOptions))]
	public class BoolToFloat : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var valueInAsBool = (bool) valueIn;
			// The cast expects the options asset bound to this adapter to be a BoolToFloatOptions,
			// the type named in the attribute above.
			var adapterOptions = (BoolToFloatOptions) options;
			return valueInAsBool ? adapterOptions.TrueFloatValue : adapterOptions.FalseFloatValue;
		}
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Bool to Float adapter options")]
	public class BoolToFloatOptions : AdapterOptions
	{
		public float TrueFloatValue;
		public float FalseFloatValue;
	}
}
