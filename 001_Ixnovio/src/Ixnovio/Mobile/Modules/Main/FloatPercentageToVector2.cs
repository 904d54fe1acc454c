/*
 * Data-binding adapter that turns a float fraction into a Vector2 by interpolating each axis on
 * its own between a minimum and a maximum set on a FloatPercentageToVector2Options asset.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	/// <summary>
	/// FloatPercentageToVector2 is designed to recieve float values between 0 and 1 and interpolate between vectors for X and Y
	/// </summary>
	[Adapter(typeof(float), typeof(Vector2), typeof(FloatPercentageToVector2Options))]
	public class FloatPercentageToVector2 : IAdapter
	{
		public object Convert(object valueIn, AdapterOptions options)
		{
			var adapterOption=(FloatPercentageToVector2Options)options;
			var percentage=(float)valueIn;
			// Each axis is Min + (Max - Min) * percentage, with no clamping: MinX 10, MaxX 30 and
			// 0.25 give X = 15, while 1.5 gives 40, past MaxX, and -0.5 gives 0.
			return new Vector2(adapterOption.MinValueX + (adapterOption.MaxValueX - adapterOption.MinValueX) * percentage,
				adapterOption.MinValueY + (adapterOption.MaxValueY - adapterOption.MinValueY) * percentage);
		}
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Float to Vector2 adapter options")]
	public class FloatPercentageToVector2Options : AdapterOptions
	{
		[Tooltip("Value of X when the input Float is 1")]
		public float MaxValueX;
		[Tooltip("Value of X when the input Float is 0")]
		public float MinValueX;

		[Tooltip("Value of Y when the input Float is 1")]
		public float MaxValueY;
		[Tooltip("Value of Y when the input Float is 0")]
		public float MinValueY;
	}
}
