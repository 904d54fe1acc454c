/*
 * Data-binding adapter that maps a bound bool to one of two TextAnchor values held on a
 * BoolToTextAnchorOptions asset, so text alignment can follow a view-model flag.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (bool), typeof (TextAnchor), typeof (BoolToTextAnchorOptions))]
	public class BoolToTextAlignment : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var adapterOptions = (BoolToTextAnchorOptions) options;
			// Both the value cast and the options cast must succeed; the adapter attribute ties it
			// to bool input and these options.
			return (bool) valueIn ? adapterOptions.TrueAnchor : adapterOptions.FalseAnchor;
		}
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Bool to Text Alignment adapter options")]
	public class BoolToTextAnchorOptions : AdapterOptions
	{
		[Tooltip("The text anchor used when the bool is false.")]
		public TextAnchor FalseAnchor;
		[Tooltip("The text anchor used when the bool is true.")]
		public TextAnchor TrueAnchor;
	}
}
