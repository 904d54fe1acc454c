/*
 * Manages the player's map buildings through promises: all buildings, outposts, vacancies, vacancy
 * limit and cost, the player base and the buildable list, most with change events. Buildings are
 * addressed by tile x, tile y and parcel id, plus a building id when acting on an existing one.
 * Create, upgrade, rotate, collect, update, delete and rune operations all follow this scheme.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public interface IPlayerBuildingsProvider {
        IPromise<IEnumerable<MapEntity>> GetAllPlayerBuildings();
        event MapEntityCollectionEventHandler OnAllPlayerBuildingsChange;

        IPromise<IEnumerable<MapEntity>> GetPlayerOutposts();
        IPromise<IEnumerable<MapEntity>> GetPlayerVacancies();

        IPromise<int> GetMaxVacancies();
        event VacanciesEventHandler OnMaxVacanciesChange;
        IPromise<int> GetCurrentVacancyCount();
        event VacanciesEventHandler OnCurrentVacancyCountChange;
        IPromise<Resource> GetVacancyCost();
        event VacancyCostEventHandler OnVacancyCostChange;

        IPromise<MapEntity> GetPlayerBase();

        IPromise<IEnumerable<BuildingTypeEntry>> GetMapBuildingList();
        event MapBuildingListEventHandler OnMapBuildListChange;

        /// <summary>
        /// Creation needs no building id, only the location and a BuildingTypeEnum, and it resolves
        /// to a MapEntity.
        /// </summary>
        IPromise<MapEntity> CreateBuilding(int tileIdX, int tileIdY, int parcelId, BuildingTypeEnum buildingType);
        event MapEntityChangedEventHandler OnBuildingCreated;

        IPromise<MapEntity> UpdateRotation(int tileIdX, int tileIdY, int parcelId, int rotation, string buildingId);

        IPromise<MapEntity> UpgradeBuilding(int tileIdX, int tileIdY, int parcelId, string buildingId);
        event MapEntityChangedEventHandler OnBuildingUpgraded;

        IPromise<OutpostResourceCollection> CollectOutpost(int tildIdX, int tileIdY, int parcelId, string buildingId);
        event MapEntityChangedEventHandler OnOutpostCollected;

        IPromise<OutpostResourceCollection> CollectAllOutposts();
        IPromise<AdInstance> BoostCollectAllOutposts();
        IPromise UpdateBuilding(int tileIdX, int tileIdY, int parcelId, MapEntity mapEntity);
        event MapEntityChangedEventHandler OnBuildingUpdated;
        /// <summary>
        /// The deletion event carries only tile x, tile y and parcel id, not the building id.
        /// </summary>
        IPromise DeleteBuilding(int tileIdX, int tileIdU, int parcelId, string buildingId);
        event DeletedBuildingEventHandler OnBuildingDeleted;

        IPromise<MapEntity> ApplyRunes(int tileIdX, int tileIdY, int parcelId, string baseId);

        /// <summary>
        /// Setup takes buildings, vacancy and the buildable list together; the overload without
        /// parameters returns a promise.
        /// </summary>
        void Setup(PlayerBuildings playerBuildings, PlayerVacancy playerVacancy, MapBuildingList mapBuildingList);
        IPromise Setup();
    }
}
