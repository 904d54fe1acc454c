namespace Mapbox.Unity.Map
{
	/// <summary>Unit for height properties</summary>
	public enum MapUnitType
	{
		/// <summary>Meters.</summary>
		meters,
		/// <summary>Kilometers.</summary>
		kilometers,
		/// <summary>Miles.</summary>
		miles
	}
}
