namespace Mapbox.Unity.Map
{
    using System.ComponentModel;

    /// <summary>
    /// Only Custom reads the unity to mercator conversion factor; under WorldScale any value set
    /// for it has no effect.
    /// </summary>
    public enum MapScalingType
    {
		/// <summary>Map is rendered at actual scale, unity to mercator conversion factor is ignored. </summary>
		[Description ("Map is rendered at actual scale, unity to mercator conversion factor is ignored. ")]
		WorldScale,

		/// <summary>Map is rendered at the scale defined by unity to mercator conversion factor. </summary>
		[Description ("Map is rendered at the scale defined by unity to mercator conversion factor. ")]
		Custom,
    }
}
