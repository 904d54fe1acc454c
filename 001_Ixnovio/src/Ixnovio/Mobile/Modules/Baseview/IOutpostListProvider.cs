/*
 * Exposes outpost map entities and acts on them: Setup returns a promise, CollectFromOutpost takes
 * a parcel id, grid location and building id and resolves with collected resources, BuildOnVacancy
 * resolves with a new map entity, while upgrade setup and deletion are synchronous calls on a view
 * model.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Grid;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IOutpostListProvider
    {
		List<MapEntity> MapEntities { get; }

        IPromise Setup();

        IPromise<OutpostResourceCollection> CollectFromOutpost(int parcelID, GridPosition location, string buildingId);

        IPromise<MapEntity> BuildOnVacancy(OutpostsEntryViewModel outpostsEntryViewModel, BuildingTypeEntry buildingTypeEntry);

        void SetupOutpostUpgrade(OutpostsEntryViewModel outpostsEntryViewModel);

        void DeleteOutpost(OutpostsEntryViewModel outpostsEntryViewModel);
    }
}
