namespace Mapbox.Unity.MeshGeneration.Modifiers
{
	/// <summary>
	/// Anchor type used to calculate the height offset.
	/// </summary>
	public enum PositionTargetType
	{
		/// <summary>
		/// Use the center of the tile.
		/// </summary>
		TileCenter = 0,
		/// <summary>
		/// Use first vertex of geometry.
		/// </summary>
		FirstVertex = 1,
		/// <summary>
		/// Use the average position of vertices.
		/// </summary>
		CenterOfVertices = 2
	}
}
