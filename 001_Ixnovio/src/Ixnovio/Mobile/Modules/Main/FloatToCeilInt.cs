/*
 * Rounds a bound float up to an int: 2.1 gives 3, -2.1 gives -2, 4.0 stays 4.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof(float), typeof(int))]
	public class FloatToCeilInt : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var valueInAsFloat=(float)valueIn;
			return Mathf.CeilToInt(valueInAsFloat);
		}
	}
}
