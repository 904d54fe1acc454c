/*
 * Data-binding adapter that picks one of two Material references from a BoolToMaterialOptions
 * asset according to a bound bool.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (bool), typeof (Material), typeof (BoolToMaterialOptions))]
	public class BoolToMaterial : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var adapterOptions = (BoolToMaterialOptions) options;
			// The asset's reference is returned as it is, so an empty material slot yields null.
			return (bool) valueIn ? adapterOptions.TrueMaterial : adapterOptions.FalseMaterial;
		}
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Bool to Material adapter options")]
	public class BoolToMaterialOptions : AdapterOptions
	{
		public Material FalseMaterial;
		public Material TrueMaterial;
	}
}
