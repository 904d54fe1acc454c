namespace Mapbox.Unity.MeshGeneration.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for objects that are settable with set of properties
    /// such as Layer Visualizers / Modifiers
    /// </summary>
    public interface IFeaturePropertySettable
    {
        /// <summary>
        /// Values arrive as object, so implementers must cast each entry they read.
        /// </summary>
        void Set(Dictionary<string, object> props);
    }
}
