/*
 * Data-binding adapter that picks TrueColor when a bound float lies inside a configured range and
 * FalseColor otherwise, giving threshold-based coloring.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (float), typeof (Color), typeof (FloatToColorOptions))]
	public class FloatToColor : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var adapterOptions = (FloatToColorOptions) options;
			var valueAsFloat = (float) valueIn;

			// Both bounds are inclusive and the defaults cover every finite float; NaN fails both
			// comparisons and so yields FalseColor.
			bool result = adapterOptions.RangeMin <= valueAsFloat && valueAsFloat <= adapterOptions.RangeMax;

			return result ? adapterOptions.TrueColor : adapterOptions.FalseColor;
		}
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Float to Color Adapter Option")]
	public class FloatToColorOptions : AdapterOptions
	{
		public Color FalseColor;

		public float RangeMax = float.MaxValue;
		public float RangeMin = float.MinValue;
		public Color TrueColor;
	}
}
