/*
 * Controls a wall segment whose visible walls come from a WallCreator child, not from the model
 * alone. UpdateModel swaps the model when the prefab for level and skin changes. It then builds a
 * WallCreator with a model sub-type, has it recalculate this cell's walls, and fires
 * RecalculateWallsSignal for the cell. IsSetup stays false until that recalculation ends and
 * rotation is set up. Moves fire the signal for both the old and the new cell, and a wall occupies
 * only its own grid cell.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Grid;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using System.Linq;
namespace Ixnovio.Mobile.Modules.Baseview
{
    public class WallController : DefaultBaseBuildingController
    {
        private RecalculateWallsSignal _recalculateWallsSignal;
        private WallCreatorFactory _wallCreatorFactory;
        private WallCreator _wallCreator;
        private bool _wallsRecalculated = false;
        /// <summary>
        /// Reports not set up until the wall recalculation has completed or failed, in addition to
        /// waiting for rotation.
        /// </summary>
        public override bool IsSetup
        {
            get
            {
                return _wallsRecalculated && _rotationSetup;
            }
        }
        [Inject]
        public void InjectWallController(WallCreatorFactory wallCreatorFactory, RecalculateWallsSignal recalculateWallsSignal)
        {
            _wallCreatorFactory = wallCreatorFactory;
            _recalculateWallsSignal = recalculateWallsSignal;
        }
        public override void UpdateModel()
        {
            if (ParcelBuilding == null)
            {
                return;
            }
            ParcelBuildingTypeEntry type = _buildingTypeProvider.BuildingTypes
                .FirstOrDefault(bt => bt.ParcelBuildingType == ParcelBuilding.ParcelBuildingType);
            if (type != null)
            {
                uint bLevel = ParcelBuilding.BuildingLevel > 0 ? ParcelBuilding.BuildingLevel : 1;
                GameObject prefab = type.RetrieveBuildingGameObject(
                    (int)bLevel,
                    ParcelBuilding.ParcelBuildingSkin);
                if (prefab != null)
                {
                    if (_buildingGameObject == null || !_buildingGameObject.name.Equals(prefab.name))
                    {
                        bool didReplaceBuildingGO = false;
                        if (_buildingGameObject != null)
                        {
                            _destroyer.Destroy(_buildingGameObject);
                            didReplaceBuildingGO = true;
                        }
                        _buildingGameObject = Instantiate(prefab, transform);
                        _buildingGameObject.name = prefab.name;
                        RaiseBuildingGameObject();
                        SetupBuildingHeight();
                        // Replacing an existing model, as when level or skin changes, plays the
                        // upgrade-complete effect; the first model does not.
                        if(didReplaceBuildingGO)
                            UpgradeCompleteEffect();
                        
                        if (_isSelected)
                        {
                            SetBuildingLayer("AboveGround");
                        }
                        else
                        {
                            SetBuildingLayer("0");
                        }                        
                    }
                }
                // At level 0 a creator is built only once; at any other level the old creator and
                // its walls are destroyed and rebuilt on every call.
                if (_wallCreator == null || ParcelBuilding.BuildingLevel != 0)
                {
                    if (_wallCreator != null)
                    {
                        _wallCreator.DestroyAllWalls();
                        _destroyer.Destroy(_wallCreator.gameObject);
                    }                    
                    GameObject wc = new GameObject("WallCreator");
                    wc.transform.SetParent(GameObject.transform);
                    wc.transform.localPosition = Vector3.zero;
                    wc.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    // Gives the creator the same layer as this building.
                    wc.layer = transform.gameObject.layer; 
                    int wallModelSubType;
                    // The sub-type is the digit at index 5 of the model name; if that character is
                    // not a digit, the building level is used, e.g. level 2 with no digit there
                    // gives 2. The name needs at least six characters, or Substring throws.
                    if (!int.TryParse(_buildingGameObject.name.Substring(5,1), out wallModelSubType))
                    {
                        wallModelSubType = (int)ParcelBuilding.BuildingLevel;
                    }

                    _wallCreator = _wallCreatorFactory.Create(wc, (GridPosition)ParcelBuilding.GridPos, wallModelSubType);
                    // Both outcomes mark the walls recalculated, so a failure is logged but does
                    // not hold IsSetup at false.
                    _wallCreator.RecalculateSelfWalls((GridPosition)ParcelBuilding.GridPos).Done( 
                        () => {
                            _wallsRecalculated = true; 
                        }, 
                        ex => {
                            Log.Exception("Unable to recalculate walls");
                            _wallsRecalculated = true;
                        } );
                    // Fired after the creator exists, telling signal listeners to recalculate
                    // around this cell.
                    _recalculateWallsSignal.Fire((GridPosition)ParcelBuilding.GridPos);
                }
            }
            else
            {
                Log.Exception(string.Format("No Building Typen Entry for type: {0}", ParcelBuilding.ParcelBuildingType), 
                    "DefaultBaseBuildingController.UpdateModel()");
                RemoveBuilding();
            }
        }

        public override void MoveBuilding(GridPosition newPostion)
        {
            if (_wallCreator != null)
            {
                // The creator is parked at GridPosition.MaxValue while the old cell's signal
                // fires, and gets the new cell before the second signal.
                _wallCreator.CurrentGridPosition = GridPosition.MaxValue;
            }
            // Read before the base move, since ParcelBuilding.GridPos is read again below as the
            // new cell.
            Vector2 oldPosition = ParcelBuilding.GridPos;
            base.MoveBuilding(newPostion);
            _recalculateWallsSignal.Fire((GridPosition)oldPosition);
            
            if (_wallCreator != null)
            {
                _wallCreator.CurrentGridPosition = (GridPosition)ParcelBuilding.GridPos;
            }
            _recalculateWallsSignal.Fire((GridPosition)ParcelBuilding.GridPos);
        }
        /// <summary>
        /// Replaces the base setup entirely: model and walls are built first, then rotation and
        /// position are applied from the parcel data with _shrinkOnRotation off.
        /// </summary>
        protected override void Setup() 
        {
            UpdateModel();
            _shrinkOnRotation = false;
            if (ParcelBuilding != null)
            {
                SetRotation(ParcelBuilding.Rotation);
                SetPositionFromGridPosition((GridPosition)ParcelBuilding.GridPos);
            }
            SetupOccupiedPositions();
        }
        protected override void SetupOccupiedPositions()
        {
            // A wall occupies just its own cell; clearing first means a repeated call leaves no
            // stale cells, and the list stays empty without parcel data.
            _occupiedGridPositions.Clear();
            if (ParcelBuilding != null)
            {
                _occupiedGridPositions.Add((GridPosition)ParcelBuilding.GridPos);
            }
        }
    }
}
