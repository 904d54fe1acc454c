/*
 * Load status of a tile property; None, 0, is the unset default.
 */
namespace Mapbox.Unity.MeshGeneration.Enums
{
    public enum TilePropertyState
    {
        None,
        Loading,
        Loaded,
        Error,
        Cancelled
    }
}
