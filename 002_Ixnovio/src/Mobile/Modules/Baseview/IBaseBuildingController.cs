/*
 * Contract for one placed building in the base view: it holds its ParcelBuilding data and scene
 * GameObject, reports the grid cells it covers, and accepts move, rotate, remove, selection and
 * health-bar calls.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;
using Ixnovio.Battle;
using Ixnovio.Grid;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IBaseBuildingController
    {
        ParcelBuilding ParcelBuilding { get; set; }
        /// <summary>
        /// A list of positions, so one building can report several covered cells.
        /// </summary>
        IList<GridPosition> OccupiedGridPositions { get; }
        GameObject GameObject { get; }
        bool IsSetup { get; }

        void MoveBuilding(GridPosition newPostion);
        void RemoveBuilding();
        void SetRotation(int rotationAmount);
        void UpdateModel();
        void OnBuildingSelected();
        void OnBuildingUnselected();
        void SetupHealthBar(IBattleHasHealth battleBuilding);
    }
}
