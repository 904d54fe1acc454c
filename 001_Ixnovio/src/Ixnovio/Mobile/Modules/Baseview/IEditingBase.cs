/*
 * Edits buildings on the base grid: pick one by position or the previous one, start a new one by
 * type, optionally at a position, rotate it, then end editing, keeping or discarding a new
 * building.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Grid;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IEditingBase
    {
        void EditBuilding(GridPosition buildingPosition);

        void EditPreviousBuilding();

        IPromise EditNewBuilding(ParcelBuildingTypeEntry typeToBuild);

        IPromise EditNewBuilding(ParcelBuildingTypeEntry typeToBuild, GridPosition gridPos);

        void EndEditing();

        IPromise EndEditingNewBuilding(bool keepBuilding);

        void RotateBuilding();

        IBaseBuildingController GetEditingBuilding();
    }
}
