/*
 * Map module contract exposing its root GameObject, state machine and tile buffer size, with
 * Initialize and a lookup of tiles by tile position.
 */
using Ixnovio.Mobile.StateMachine;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public interface IMapper
    {
        GameObject MapperGameObject { get; }
        IStateMachineBase ModuleStateMachine { get; }
        int TileBuffer { get; }
        void Initialize();
        /// <summary>
        /// Try pattern: the bool says whether a tile exists at that position.
        /// </summary>
        bool TryGetTile(Vector2 tilePosition, out IMapTile tile);
    }
}
