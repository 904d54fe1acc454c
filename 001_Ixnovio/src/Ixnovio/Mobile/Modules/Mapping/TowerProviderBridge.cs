namespace Ixnovio.Mobile.Modules.Mapping
{
    using System.Collections.Generic;
    using System.Linq;
    using RSG;
    using Ixnovio.Api;
    using Ixnovio.Api.Poco;
    using Ixnovio.Common;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Extensions;
    using Ixnovio.Grid;
    using Ixnovio.Mobile.Bridge;
    using UnityEngine;
    using Zenject;

    /// <summary>
    /// Tile entity provider for normal play: a tile's buildings come from the server
    /// (GET api/tile/{x},{y}), new ones are built through the player's buildings provider, and each
    /// is made by the factory of its type and stood on the node of its parcel.
    /// </summary>
    public class TowerProviderBridge : ITileEntityProvider
    {
        private readonly IApiClient _apiClient;
        private readonly IPlayerBuildingsProvider _playerBuildingsProvider;
        private readonly BaseBuilding.Factory _baseBuildingFactory;
        private readonly Outpost.Factory _outpostFactory;
        private readonly LootCrate.Factory _lootCrateFactory;
        private readonly MapCardDealer.Factory _mapCardDealerFactory;
        private IPromise _firstTileAnswered;

        [Inject]
        public TowerProviderBridge(
            IApiClient apiClient,
            IPlayerBuildingsProvider playerBuildingsProvider,
            BaseBuilding.Factory baseBuildingFactory,
            Outpost.Factory outpostFactory,
            LootCrate.Factory lootCrateFactory,
            MapCardDealer.Factory mapCardDealerFactory)
        {
            _apiClient = apiClient;
            _playerBuildingsProvider = playerBuildingsProvider;
            _baseBuildingFactory = baseBuildingFactory;
            _outpostFactory = outpostFactory;
            _lootCrateFactory = lootCrateFactory;
            _mapCardDealerFactory = mapCardDealerFactory;
        }

        /// <summary>
        /// The first tile asked for is the one under the player (the mapper builds it first); the
        /// others wait for its answer, so it is always the first one the server sees.
        /// </summary>
        public IPromise<IEnumerable<MapEntity>> RequestTileEntities(int tileIdX, int tileIdY)
        {
            if (_firstTileAnswered == null)
            {
                var firstRequest = GetTile(tileIdX, tileIdY);
                _firstTileAnswered = firstRequest.Then(buildings => { }).Catch(ex => { });
                return firstRequest;
            }
            return _firstTileAnswered.Then(() => GetTile(tileIdX, tileIdY));
        }

        private IPromise<IEnumerable<MapEntity>> GetTile(int tileIdX, int tileIdY)
        {
            return _apiClient.Tile.Get(tileIdX.ToString(), tileIdY.ToString())
                .Then(tile => (IEnumerable<MapEntity>)(tile.Buildings ?? new List<MapEntity>()));
        }

        /// <summary>
        /// The server places the building on the parcel (the node's cell id); a rotation other
        /// than 0 is sent after it.
        /// </summary>
        public IPromise<MapBuilding> CreateBuilding(TileGrid tileGrid, int tileIdX, int tileIdY, int nodeID, BuildingTypeEnum buildingType, int rotation, Transform buildingParent)
        {
            return _playerBuildingsProvider.CreateBuilding(tileIdX, tileIdY, nodeID, buildingType)
                .Then(created => rotation == 0
                    ? Promise<MapEntity>.Resolved(created)
                    : _playerBuildingsProvider.UpdateRotation(tileIdX, tileIdY, nodeID, rotation, created.EntityId))
                .Then(created =>
                {
                    var mapBuilding = CreateEntity(tileGrid, created, buildingParent);
                    return mapBuilding != null
                        ? Promise<MapBuilding>.Resolved(mapBuilding)
                        : Promise<MapBuilding>.Rejected(new System.Exception($"No map building for type {buildingType}"));
                });
        }

        public IPromise CreateTileEntities(TileGrid tileGrid, IEnumerable<MapEntity> mapTowers, Transform towerParent)
        {
            if (mapTowers != null)
            {
                foreach (var mapTower in mapTowers.Where(tower => tower != null))
                {
                    try
                    {
                        CreateEntity(tileGrid, mapTower, towerParent);
                    }
                    catch (System.Exception e)
                    {
                        Log.Exception($"{mapTower.BuildingType} on parcel {mapTower.ParcelId}: {e.Message}", "TowerProviderBridge.CreateTileEntities");
                    }
                }
            }
            return Promise.Resolved();
        }

        /// <summary>
        /// Every entity takes its parcel's node, so land cannot be claimed under it; vacancies (a
        /// claimed parcel not built yet) have no building to show.
        /// </summary>
        private MapBuilding CreateEntity(TileGrid tileGrid, MapEntity mapTower, Transform towerParent)
        {
            var node = tileGrid.GetNodeFromCellId((int)mapTower.ParcelId);
            if (node != null)
            {
                node.isUsable = false;
            }

            MapBuilding mapBuilding;
            switch (mapTower.BuildingType)
            {
                case BuildingTypeEnum.Base:
                    mapBuilding = _baseBuildingFactory.Create(mapTower);
                    break;
                case BuildingTypeEnum.LumberMillOutpost:
                case BuildingTypeEnum.StoneQuarryOutpost:
                    mapBuilding = _outpostFactory.Create(mapTower);
                    break;
                case BuildingTypeEnum.CommonLootCrate:
                case BuildingTypeEnum.RareLootCrate:
                case BuildingTypeEnum.EpicLootCrate:
                case BuildingTypeEnum.LegendaryLootCrate:
                    mapBuilding = _lootCrateFactory.Create(mapTower);
                    break;
                case BuildingTypeEnum.CardDealer:
                    mapBuilding = _mapCardDealerFactory.Create(mapTower);
                    break;
                default:
                    return null;
            }

            mapBuilding.transform.SetParent(towerParent);
            mapBuilding.transform.position = node != null ? node.position.ToVector3xz() : towerParent.position;
            return mapBuilding;
        }
    }
}
