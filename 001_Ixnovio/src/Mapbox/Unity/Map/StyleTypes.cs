using System.ComponentModel;

namespace Mapbox.Unity.Map
{
    /// <summary>
    /// Values are implicit, from Custom at 0 to Satellite at 6, so inserting or reordering members
    /// shifts every later value.
    /// </summary>
    public enum StyleTypes
	{
		/// <summary>
		/// Custom is the only member without a summary and, being 0, is what an unassigned
		/// StyleTypes field holds; keep each Description in step with its summary.
		/// </summary>
		[Description("Custom style.")]
		Custom,

		/// <summary>Simple style combines stylized vector designs with scriptable palettes to create a simple, procedurally colored rendering style.</summary>
		[Description ("Simple style combines stylized vector designs with scriptable palettes to create a simple, procedurally colored rendering style.")]
		Simple,

		/// <summary>Light style uses colored materials to create light, greyscale shading for your map.</summary> 
		[Description ("Light style uses colored materials to create light, greyscale shading for your map.")]
		Light,

		/// <summary>Dark style uses colored materials to create dark, greyscale shading for your map.</summary> 
		[Description ("Dark style uses colored materials to create dark, greyscale shading for your map.")]
		Dark,

		/// <summary>Realistic style combines modern, urban designs with physically based rendering materials to help create a contemporary, realistic rendering style.</summary> 
		[Description ("Realistic style combines modern, urban designs with physically based rendering materials to help create a contemporary, realistic rendering style.")]
		Realistic,

		/// <summary>Fantasy style combines old world medieval designs with physically based rendering materials to help create a fantasy rendering style.</summary> 
		[Description ("Fantasy style combines old world medieval designs with physically based rendering materials to help create a fantasy rendering style.")]
		Fantasy,

		/// <summary>Satellite style uses high-resolution satellite imagery as a texture set. The comprehensive set of road, label, and POI information brings clarity and context to the crisp detail in our high-resolution satellite imagery.</summary> 
		[Description ("Satellite style uses high-resolution satellite imagery as a texture set. The comprehensive set of road, label, and POI information brings clarity and context to the crisp detail in our high-resolution satellite imagery.")]
		Satellite
	}
}
