namespace Ixnovio.Mobile.Modules.Mapping
{
    using System;
    using System.Collections.Generic;
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Extensions;
    using Ixnovio.Grid;
    using Ixnovio.Tutorial;
    using UnityEngine;
    using Zenject;

    public class TutorialTowerEntityProvider : ITileEntityProvider
    {
        /// <summary>
        /// The live provider, used for everything except CreateBuilding.
        /// </summary>
        private ITileEntityProvider _realTileEntityProvider;
        private ITutorialService _tutorialService;

        private TutorialBaseBuilding.Factory _tutorialBaseBuildingFactory;
        private Outpost.Factory _outpostFactory;
        private LootCrate.Factory _lootCrateFactory;
        private MapCardDealer.Factory _mapCardDealerFactory;

        private MappingStateSignal _mappingStateSignal;

        [Inject]
        public TutorialTowerEntityProvider(
            ITileEntityProvider realTileEntityProvider,
            TutorialBaseBuilding.Factory baseBuildingFactory,
            Outpost.Factory outpostFactory,
            LootCrate.Factory lootCrateFactory,
            MapCardDealer.Factory mapCardDealerFactory,
            MappingStateSignal mappingStateSignal,
            ITutorialService tutorialService)
        {
            _realTileEntityProvider = realTileEntityProvider;
            _tutorialBaseBuildingFactory = baseBuildingFactory;
            _outpostFactory = outpostFactory;
            _lootCrateFactory = lootCrateFactory;
            _mapCardDealerFactory = mapCardDealerFactory;
            _mappingStateSignal = mappingStateSignal;
            _tutorialService = tutorialService;
        }

        public IPromise<MapBuilding> CreateBuilding(TileGrid tileGrid, int tileIdX, int tileIdY, int nodeID, BuildingTypeEnum buildingType, int rotation, Transform buildingParent)
        {

            // The promise is resolved before being returned, so callers' Then handlers run against
            // an already finished result.
            var returnPromise = new Promise<MapBuilding>();

            // Location holds the tile ids while ParcelId holds the node id; the building's
            // Rotation value is kept on the entity only.
            var tutorialMapEntitiy = new MapEntity()
            {
                BuildingType = buildingType,
                IsPlayers = false,
                BuildingSkin = BuildingSkinEnum.Default,
                BuildingLevel = 1,
                Location = new Vector2(tileIdX, tileIdY),
                ParcelId = (uint)nodeID,
                Rotation = rotation
            };

            // The node id is resolved through the grid to a position, then mapped onto the XZ
            // plane.
            var entity = CreateEntity(tutorialMapEntitiy, tileGrid.GetNodeFromCellId(nodeID).position.ToVector3xz(), Quaternion.identity, buildingParent);

            returnPromise.Resolve(entity);

            return returnPromise;
        }

        public IPromise CreateTileEntities(TileGrid tileGrid, IEnumerable<MapEntity> mapTowers, Transform towerParent)
        {
            return _realTileEntityProvider.CreateTileEntities(tileGrid, mapTowers, towerParent);
        }

        public IPromise<IEnumerable<MapEntity>> RequestTileEntities(int tileIdX, int tileIdY)
        {
            return _realTileEntityProvider.RequestTileEntities(tileIdX, tileIdY);
        }

        private MapBuilding CreateEntity(MapEntity mapTower, Vector3 position, Quaternion rotation, Transform towerParent)
        {
            MapBuilding mapBuilding = null;

            // Base uses the tutorial base factory; loot crates and card dealers use their
            // factories' TutorialCreate; both outpost types use the regular outpost factory.
            switch (mapTower.BuildingType)
            {
                case BuildingTypeEnum.Base:
                    mapBuilding = _tutorialBaseBuildingFactory.Create(mapTower);
                    break;
                case BuildingTypeEnum.CommonLootCrate:
                case BuildingTypeEnum.RareLootCrate:
                case BuildingTypeEnum.EpicLootCrate:
                case BuildingTypeEnum.LegendaryLootCrate:
                    mapBuilding = _lootCrateFactory.TutorialCreate(mapTower);
                    break;
                case BuildingTypeEnum.LumberMillOutpost:
                case BuildingTypeEnum.StoneQuarryOutpost:
                    mapBuilding = _outpostFactory.Create(mapTower);
                    break;
                case BuildingTypeEnum.CardDealer:
                    mapBuilding = _mapCardDealerFactory.TutorialCreate(mapTower);
                    break;
                default:
                    Debug.Log("Issue creating entity of type " + mapTower.BuildingType.ToString());
                    break;
            }

            // Arms the removal watcher before positioning, so each created building has one.
            DestroyBuildingEventually(mapBuilding);

            mapBuilding.transform.SetParent(towerParent);
            mapBuilding.transform.position = position;
            // Rotation is set locally to identity, relative to the new parent.
            mapBuilding.transform.localRotation = rotation;
            
            return mapBuilding;
        }

        private void DestroyBuildingEventually(MapBuilding building)
        {
            var promiseTimer = new PromiseTimer().Run();

            // Outpost types match no case and keep None, so they are removed only when the current
            // state is None or the tutorial ends.
            var destructionState = MappingState.None;

            switch (building.Entity.BuildingType)
            {
                case BuildingTypeEnum.Base:
                    destructionState = MappingState.TutorialBarbarianBaseDissapear;
                    break;
                case BuildingTypeEnum.CardDealer:
                    destructionState = MappingState.TutorialCardDealerDissapear;
                    break;
                case BuildingTypeEnum.CommonLootCrate:
                case BuildingTypeEnum.EpicLootCrate:
                case BuildingTypeEnum.RareLootCrate:
                case BuildingTypeEnum.LegendaryLootCrate:
                    destructionState = MappingState.TutorialLootCrateDissapear;
                    break;
            }
            // The condition is polled until the mapping state equals the building's disappear
            // state or the tutorial service reports the tutorial is over.
            promiseTimer.WaitUntil(timedata => _mappingStateSignal.CurrentState == destructionState || !_tutorialService.IsInTutorial).Then(() =>
            {
                // The timer is stopped once the wait completes, so it is not left polling.
                promiseTimer.Stop();
            }).Then(() =>
            {
                // A destroyed Unity object compares equal to null while the C# reference is still
                // set; this check skips buildings already destroyed elsewhere.
                if (building != null && building.Equals(null) != true)
                {
                    building.DestroyMapBuilding();
                }
            }).Done(() =>
            {
                // TutorialDynamic is fired only while the tutorial is active, so removal after the
                // tutorial ends changes no state.
                if (_tutorialService.IsInTutorial)
                {
                    _mappingStateSignal.Fire(MappingState.TutorialDynamic);
                }
            });
        }
    }
}
