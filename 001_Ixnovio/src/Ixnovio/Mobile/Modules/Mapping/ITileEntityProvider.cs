/*
 * Fetches map entities for a tile by its x, y id and creates buildings and entities on a TileGrid
 * under a parent Transform, each through a promise.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    using System.Collections.Generic;
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Grid;
    using UnityEngine;

    // Fetches/Creates the entities and buildings placed on map tiles
    public interface ITileEntityProvider
    {
        IPromise<IEnumerable<MapEntity>> RequestTileEntities(int tileIdX, int tileIdY);

        /// <summary>
        /// The building's spot is tile x, y plus a node id within that tile's grid, with rotation
        /// as an int.
        /// </summary>
        IPromise<MapBuilding> CreateBuilding(
                TileGrid tileGrid,
                int tileIdX, 
                int tileIdY, 
                int nodeID, 
                BuildingTypeEnum buildingType, 
                int rotation, 
                Transform buildingParent);

        IPromise CreateTileEntities(TileGrid tileGrid, IEnumerable<MapEntity> mapTowers, Transform towerParent);
    }
}
