/*
 * Finds free grid cells on which to place a building or a wall in the base view.
 * GetBuildingPosition searches on a worker task for the free cell nearest the wanted one whose
 * whole square of _buildingSize cells is free. A polling timer then waits for that task and
 * settles the promise with the cell or a "No space left!" error. GetWallPosition first tries cells
 * next to an existing wall, then any empty in-bounds neighbor, and only falls back to
 * GetBuildingPosition when neither gives a cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RSG;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Grid;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class ParcelBuildingPlacementFinder
    {
        private readonly IBaseViewer _baseView;
        private readonly int _buildingSize;
        private List<GridPosition> _usedGridPositions = new List<GridPosition>();

        public ParcelBuildingPlacementFinder(IBaseViewer baseView, int buildingSize)
        {
            _baseView = baseView;
            _buildingSize = buildingSize;
        }

        /// <summary>
        /// Gets the building position.
        /// </summary>
        public IPromise<GridPosition> GetBuildingPosition(GridPosition wantedGridPos)
        {
            var promise = new Promise<GridPosition>();

            var asyncGetBuildingPosition = Task.Run(() =>
            {
                // Occupied cells are every cell of each controller that holds a parcel building;
                // controllers without one don't block placement.
                var unUsablePositions = _baseView.BaseBuildingControllers
                    .Where(bc => bc.ParcelBuilding != null)
                    .SelectMany(bc => bc.OccupiedGridPositions).ToList();

                // Candidates are the outline cells that aren't occupied, sorted nearest first, so
                // the first one that fits is the closest fit.
                var freePositions = _baseView.GridOutlines.Keys.Where(gp => !unUsablePositions.Contains(gp))
                    .OrderBy(gp => gp.Distance(wantedGridPos)).ToList();

                foreach (var gridPos in freePositions)
                {
                    var buildingSpace = true;
                    // The footprint runs from gridPos up to gridPos plus size minus one on each
                    // axis, so gridPos is its lowest corner. With size 2 and candidate (3,4),
                    // cells (3,4), (4,4), (3,5) and (4,5) must all be free. A cell outside the
                    // outlines counts as not free.
                    for (var x = gridPos.X; x < gridPos.X + _buildingSize; x++)
                    {
                        for (var y = gridPos.Y; y < gridPos.Y + _buildingSize; y++)
                        {
                            var posToCheck = new GridPosition(x, y);
                            if (!freePositions.Contains(posToCheck))
                                buildingSpace = false;
                        }
                    }

                    if (buildingSpace)
                    {
                        return gridPos;
                    }
                }

                // (-1, -1) means no candidate fit; the check below treats only that exact pair as
                // failure.
                return new GridPosition(-1, -1);
            });

            var mainThreadWaiter = new PromiseTimer();
            // The timer polls IsCompleted, so the promise is settled from the timer's updates
            // rather than from inside the task.
            mainThreadWaiter.Run().WaitUntil(timeData => asyncGetBuildingPosition.IsCompleted)
                .Then(() => mainThreadWaiter.Stop()).Done(() =>
                {
                    if (asyncGetBuildingPosition.Result.X != -1 || asyncGetBuildingPosition.Result.Y != -1)
                    {
                        promise.Resolve(asyncGetBuildingPosition.Result);
                    }
                    else
                    { 
                        promise.Reject(new Exception("No space left!"));
                    }
                });
            
            return promise;

        }

        /// <summary>
        /// Gets position for the wall according to the wanted position.
        /// </summary>
        public IPromise<GridPosition> GetWallPosition(GridPosition position)
        {
            var usableNeighboorPositions = new List<GridPosition>();

            var upPosition = new GridPosition(position.X, position.Y + 1);
            var downPosition = new GridPosition(position.X, position.Y - 1);
            var rightPosition = new GridPosition(position.X + 1, position.Y);
            var leftPosition = new GridPosition(position.X - 1, position.Y);

            IBaseBuildingController upController, downController, rightController, leftController;

            _baseView.TryGetBaseBuildingController(upPosition, out upController);
            _baseView.TryGetBaseBuildingController(downPosition, out downController);
            _baseView.TryGetBaseBuildingController(rightPosition, out rightController);
            _baseView.TryGetBaseBuildingController(leftPosition, out leftController);

            // The two wall checks can't both pass, because each needs the opposite side empty, so
            // at most one candidate is collected. For example, at (5,5) with a wall at (5,6) and
            // nothing at (5,4), the candidate is (5,4), which extends the wall downward.
            if (upController != null && upController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall &&
                downController == null)
            {
                usableNeighboorPositions.Add(downPosition);
            }

            if (downController != null && downController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall &&
                upController == null)
            {
                usableNeighboorPositions.Add(upPosition);
            }

            foreach (var gridPosition in usableNeighboorPositions)
            {
                // A candidate is kept only if it lies from 0 up to but not including
                // MaxGridPosition on both axes and the base view reports it usable.
                if (gridPosition.X >= _baseView.MaxGridPosition.X || gridPosition.X < 0 ||
                    gridPosition.Y >= _baseView.MaxGridPosition.Y || gridPosition.Y < 0 ||
                    !_baseView.IsGridPositionsUsable(gridPosition)) continue;

                return Promise<GridPosition>.Resolved(gridPosition);
            }

            // Otherwise the first empty in-bounds neighbor is taken in the order right, left, up,
            // down. These fallbacks test only the controller lookup and the bounds.
            if (rightController == null)
            {
                if (rightPosition.X < _baseView.MaxGridPosition.X && rightPosition.X >= 0)
                {
                    if (rightPosition.Y < _baseView.MaxGridPosition.Y && rightPosition.Y >= 0)
                    {
                        return Promise<GridPosition>.Resolved(rightPosition);
                    }
                }
            }
            if (leftController == null)
            {
                if (leftPosition.X < _baseView.MaxGridPosition.X && leftPosition.X >= 0)
                {
                    if (leftPosition.Y < _baseView.MaxGridPosition.Y && leftPosition.Y >= 0)
                    {
                        return Promise<GridPosition>.Resolved(leftPosition);
                    }
                }
            }
            if (upController == null)
            {
                if (upPosition.X < _baseView.MaxGridPosition.X && upPosition.X >= 0)
                {
                    if (upPosition.Y < _baseView.MaxGridPosition.Y && upPosition.Y >= 0)
                    {
                        return Promise<GridPosition>.Resolved(upPosition);
                    }
                }
            }
            if (downController == null)
            {
                if (downPosition.X < _baseView.MaxGridPosition.X && downPosition.X >= 0)
                {
                    if (downPosition.Y < _baseView.MaxGridPosition.Y && downPosition.Y >= 0)
                    {
                        return Promise<GridPosition>.Resolved(downPosition);
                    }
                }
            }

            var getWallPositionPromise = new Promise<GridPosition>();

            // With no neighbor available, the wall is placed like a building at the nearest free
            // cell, and a "No space left!" rejection is passed on unchanged.
            GetBuildingPosition(position).Done(gridPos =>
            {
                getWallPositionPromise.Resolve(gridPos);
            }, ex =>
            {
                getWallPositionPromise.Reject(ex);
            });

            return getWallPositionPromise;
        }
    }
}
