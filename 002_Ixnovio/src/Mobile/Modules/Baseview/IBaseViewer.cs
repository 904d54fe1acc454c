/*
 * Contract for the base-view module. Initialize returns an RSG promise and Deinitialize takes the
 * module down. Between them it exposes the grid outlines, the largest grid position, the building
 * controllers and the ground, and converts grid cells to world space and back.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Grid;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.StateMachine;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IBaseViewer
    {
        IPromise Initialize();
        void Deinitialize();

        IStateMachineBase ModuleStateMachine { get; }
        Dictionary<GridPosition, GameObject> GridOutlines { get; }
        GridPosition MaxGridPosition { get; }
        IEnumerable<IBaseBuildingController> BaseBuildingControllers { get; }
        Transform Ground { get; }

        /// <summary>
        /// Takes any number of cells through params, so a multi-cell footprint can be checked in
        /// one call.
        /// </summary>
        bool IsGridPositionsUsable(params GridPosition[] gridPositions);
        /// <summary>
        /// Follows the Try pattern: the bool says whether a controller was found at that cell.
        /// </summary>
        bool TryGetBaseBuildingController(GridPosition gridPositon, out IBaseBuildingController baseBuildingController);
        void AddBuilding(ParcelBuilding parcelBuilding);
        Vector3 WorldPosFromGridPos(GridPosition gridPosition);
        GridPosition GridPosFromWorldPos(Vector3 worldPos);
    }
}
