/*
 * Data-binding adapter that maps a bound bool to one of two Vector3 values from a
 * BoolToVector3Options asset, with an option to flip which value the bool selects.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (bool), typeof (Vector3), typeof (BoolToVector3Options))]
	public class BoolToVector3 : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var adapterOptions = (BoolToVector3Options) options;
			bool result;
			// With InvertBool set the mapping swaps: true yields FalseVector3 and false yields
			// TrueVector3.
			if (adapterOptions.InvertBool)
				result = !(bool) valueIn;
			else
				result = (bool) valueIn;
			return result
				? adapterOptions.TrueVector3
				: adapterOptions.FalseVector3;
		}
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Bool to Vector3 adapter options")]
	public class BoolToVector3Options : AdapterOptions
	{
		public Vector3 FalseVector3;
		public Vector3 TrueVector3;
		public bool InvertBool;
	}
}
