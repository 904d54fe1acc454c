namespace Mapbox.Unity.MeshGeneration.Modifiers
{
	/// <summary>
	/// Enum for the type of a modifier which determines under which category it will show up in UI.
	/// </summary>
	public enum ModifierType { Preprocess, Postprocess }
}
