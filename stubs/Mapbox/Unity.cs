// Stand-in for the Mapbox Unity SDK (Mapbox.Unity.*): the tile, feature and layer types the game
// names. No imagery or vector data is fetched: a tile is a blank GameObject that knows its id.
using Mapbox.Map;
using Mapbox.Utils;
using UnityEngine;

namespace Mapbox.Unity.Map
{
    public class TerrainLayer
    {
    }

    public class VectorLayer
    {
    }
}

namespace Mapbox.Unity.MeshGeneration.Data
{
    public class UnityTile : MonoBehaviour
    {
        // Set by whoever builds the tile (the game's map visualizer).
        public UnwrappedTileId UnwrappedTileId { get; set; }

        // The tile's extent in Web-Mercator meters.
        public RectD Rect { get; set; }
    }

    public class VectorEntity
    {
        public GameObject GameObject;
    }

    public class VectorFeatureUnity
    {
    }
}

namespace Mapbox.Unity.MeshGeneration.Modifiers
{
    using Mapbox.Unity.MeshGeneration.Data;

    public class GameObjectModifier : ScriptableObject
    {
        public virtual void Run(VectorEntity ve, UnityTile tile)
        {
        }
    }
}

// Namespaces the SDK's own files import without using anything in them.
namespace Mapbox.Unity.Map.Interfaces
{
}

namespace Mapbox.Unity.MeshGeneration.Components
{
}

namespace Mapbox.Unity.MeshGeneration.Factories.TerrainStrategies
{
}
