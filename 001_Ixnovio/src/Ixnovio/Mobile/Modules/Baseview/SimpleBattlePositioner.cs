/*
 * Turns the logical battle state of units (grid cells, movement percentage, target) into a
 * smoothed displayed position, facing and animation state, expressed in the local space of the
 * base view's Ground transform. The outer class creates one UnitPositioner per unit the first time
 * any of its three getters is asked about that unit, and reuses it afterwards. Each positioner
 * caches the local points of the current and next cells and interpolates between them. GetPosition
 * is the only method that refreshes those cached points, so GetRotation reads whatever the latest
 * GetPosition call left behind. When an attacking unit steps next to its target, the positioner
 * can show a made-up run toward the target, during which the reported state is Running.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Ixnovio.Battle;
    using Ixnovio.Battle.Pathfinding;
    using Ixnovio.Grid;
    using Ixnovio.Mobile.Time;
    using UnityEngine;
    using System.Linq;
    using System.Collections.Generic;
    using Zenject;

    public class SimpleBattlePositioner : IBattlePositioner
    {
        private IBaseViewer _baseView;
        private float _gridPosSize;
        private ITime _time;
        /// <summary>
        /// Holds one positioner per unit, keyed by the unit; entries are only added here, so each
        /// unit keeps its smoothing state across calls.
        /// </summary>
        private Dictionary<IBattleUnit, UnitPositioner> _battleUnitPositions = new Dictionary<IBattleUnit, UnitPositioner>();

        [Inject]
        public SimpleBattlePositioner(IBaseViewer baseView, ITime time)
        {
            _baseView = baseView;
            // Cell size in world units is the (0,0) outline's local X scale times its parent's X
            // scale, so that outline must exist when this is constructed.
            _gridPosSize = _baseView.GridOutlines[(GridPosition)new Vector2(0,0)].transform.localScale.x * _baseView.GridOutlines[(GridPosition)new Vector2(0,0)].transform.parent.localScale.x;
            _time = time;
        }

        public Vector3 GetBattleUnitPosition(IBattleUnit battleUnit)
        {
            // The same lazy creation appears in all three getters, so any of them may be the first
            // call for a unit; `this` is passed so a positioner can ask for other units'
            // positions.
            if (_battleUnitPositions.ContainsKey(battleUnit) == false) {
                _battleUnitPositions.Add(battleUnit, new UnitPositioner(battleUnit, _baseView, _gridPosSize, this, _time));
            }

            return _battleUnitPositions[battleUnit].GetPosition();
        }

        public Quaternion GetBattleUnitRotation(IBattleUnit battleUnit)
        {
            if (_battleUnitPositions.ContainsKey(battleUnit) == false) {
                _battleUnitPositions.Add(battleUnit, new UnitPositioner(battleUnit, _baseView, _gridPosSize, this, _time));
            }

            return _battleUnitPositions[battleUnit].GetRotation();
        }

        public BattleUnitState GetBattleUnitState(IBattleUnit battleUnit)
        {
            if (_battleUnitPositions.ContainsKey(battleUnit) == false) {
                _battleUnitPositions.Add(battleUnit, new UnitPositioner(battleUnit, _baseView, _gridPosSize, this, _time));
            }

            return _battleUnitPositions[battleUnit].GetBattleUnitState();
        }

        private class UnitPositioner
        {
            private IBattlePositioner _battlePositioner;
            private IBaseViewer _baseView;
            private IBattleUnit _battleUnit;
            private float _gridPosSize;
            private IPathingUnit _pathingUnit;
            private Quaternion _lastRotation;
            private ITime _time;
            private const float _attackMoveFowardBump = 0.08f;

            public UnitPositioner(IBattleUnit battleUnit, IBaseViewer baseView, float gridPosSize, IBattlePositioner battlePositioner, ITime time)
            {
                _battleUnit = battleUnit;
                _gridPosSize = gridPosSize;
                // Units that do not implement IPathingUnit leave _pathingUnit null, and every
                // claim offset below is then skipped.
                if (typeof(IPathingUnit).IsAssignableFrom((_battleUnit).GetType())) {
                    _pathingUnit = (_battleUnit) as IPathingUnit;
                }
                _baseView = baseView;
                _battlePositioner = battlePositioner;
                _time = time;

                // The (-1,-1) values make the first GetPosition see a changed current and next
                // cell, which initialises both cached points, unless the unit itself reports
                // (-1,-1).
                _curGridPos = new GridPosition(-1, -1);
                _nextGridPos = new GridPosition(-1, -1);
            }

            private GridPosition _curGridPos;
            private GridPosition _nextGridPos;
            private Vector3 _localCurGridWorldPosition;
            private Vector3 _localNextGridWorldPosition;
            /// <summary>
            /// Holds the adjusted next point (claim offset and attack bump) so the next cell change
            /// can start from exactly where the unit was shown.
            /// </summary>
            private Vector3? _localNextGridWorldPositionLast;
            private IBattleEntry _battleUnitLastTarget;

            /// <summary>
            /// During a made-up run, _fakeMovementPercentage replaces the unit's own movement
            /// percentage and is advanced locally each GetPosition call.
            /// </summary>
            private bool _shouldFakeMoving = false;
            private float _fakeMovementPercentage = 0f;

            private float _movementPercentage = 0f;
            private Transform _buildingParent;

            public Quaternion GetRotation()
            {
                // By default the unit faces its next cell's point, so a moving unit looks where it
                // travels.
                var target = _localNextGridWorldPosition;
                if (_battleUnit.BattleTarget != null && _battleUnit.State == BattleUnitState.Attacking) {
                    if (typeof(IBattleBuilding).IsAssignableFrom(_battleUnit.BattleTarget.GetType()))
                    {
                        IBaseBuildingController target_controller;
                        if (_baseView.TryGetBaseBuildingController(_battleUnit.BattleTarget.GridPosition, out target_controller)) 
                        {
							if(_buildingParent == null) {
	                            _buildingParent = _baseView.Ground.Find("BuildingParent");
							}
							// Brings the building's local position under BuildingParent into a
							// Ground-local vector, the same space as the cached cell points;
							// BuildingParent is looked up once and then cached.
							target = _baseView.Ground.InverseTransformVector(_buildingParent.TransformVector(target_controller.GameObject.transform.localPosition));
                        }
                    }
                    else if (typeof(IBattleUnit).IsAssignableFrom(_battleUnit.BattleTarget.GetType()))
                    {
                        var target_unit = _battleUnit.BattleTarget as IBattleUnit;
                        // May create a positioner for the target unit as a side effect, through
                        // the outer lazy lookup.
                        target = _battlePositioner.GetBattleUnitPosition(target_unit);
                    }
                }

                var movementPercentage = _battleUnit.MovementPercentage;
                if(_shouldFakeMoving){
                    movementPercentage = _fakeMovementPercentage;
                }

                // Uses the unit's reported percentage, not the clamped _movementPercentage from
                // GetPosition, so this point can differ slightly from the drawn position.
                var pos = Vector3.Lerp(_localCurGridWorldPosition, _localNextGridWorldPosition, movementPercentage);
                Vector3 lookDir = (target - pos).normalized;
                // A zero direction (target exactly at the unit) would give no usable LookRotation,
                // so the previous rotation is kept.
                if (lookDir.magnitude != 0) {
                    Quaternion lookRot = Quaternion.LookRotation(lookDir);
                    // Turns a fraction DeltaTime*6 of the remaining angle each call, e.g. about
                    // 0.1 at 60 frames per second; the next line keeps only yaw so the unit stays
                    // upright.
                    _lastRotation = Quaternion.Slerp(_lastRotation, lookRot, _time.DeltaTime * 6);
                    _lastRotation = Quaternion.Euler(0, _lastRotation.eulerAngles.y, 0);
                }

                return _lastRotation;
            }

            public Vector3 GetPosition()
            {
                // While on the same cell the percentage only grows, so a lower value reported by
                // the unit never pulls it backward; it is reset to 0 when the cell changes.
                if (_battleUnit.MovementPercentage > _movementPercentage) {
                    _movementPercentage = _battleUnit.MovementPercentage;
                }

                if(_shouldFakeMoving){
                    _movementPercentage = _fakeMovementPercentage;
                    // Advances at half the running speed per second, e.g. RunningSpeed 2 and
                    // DeltaTime 0.02 adds 0.02; this frame uses the value from before the
                    // increment, and Vector3.Lerp clamps anything past 1.
                    _fakeMovementPercentage += (_time.DeltaTime * _battleUnit.RunningSpeed) / 2;
                }

                //
                //   CURRENT POSITION LOGIC
                //
                if (_curGridPos != _battleUnit.GridPosition) { // we changed gridposition clear fake advancment
                    // Resets the smoothing when the cell changes.
                    _movementPercentage = 0f;

                    _curGridPos = _battleUnit.GridPosition;
                    // the last set next gridpos becomes the new current gridpos
                    if (_localNextGridWorldPositionLast != null) {
                        // Starts the new segment from the last shown endpoint, including claim and
                        // bump, so the unit does not jump to the raw cell centre.
                        _localCurGridWorldPosition = (Vector3)_localNextGridWorldPositionLast;
                        _localNextGridWorldPositionLast = null;
                    } else { // base position
                        // Without a stored endpoint, the cell centre is used, shifted by the claim
                        // the unit held on its previous step.
                        _localCurGridWorldPosition = _baseView.Ground.InverseTransformVector(_baseView.WorldPosFromGridPos(_battleUnit.GridPosition));
                        if (_pathingUnit != null)
                        {
                            _localCurGridWorldPosition = PositionWithClaim(_localCurGridWorldPosition, _pathingUnit.PathingClaimOld);
                        }
                    }
                } else if (_shouldFakeMoving && _fakeMovementPercentage >= 1) { // we arrived to fake gridpos, but dont change it just absorb it. message is comming from next if
                    if (_localNextGridWorldPositionLast != null) {
                        // Once the made-up run reaches its end, that endpoint becomes the current
                        // point as well, so the lerp collapses onto it; clearing the stored value
                        // makes this happen once.
                        _localCurGridWorldPosition = (Vector3)_localNextGridWorldPositionLast;
                        _localNextGridWorldPositionLast = null;
                    }
                }

                //
                //   NEXT POSITION LOGIC
                //
                if (_nextGridPos != _battleUnit.NextGridPosition)
                {
                    // When setting up new destination, we want to absorb part of the fake one.
                    // for example if we move from A to B then start moving to C.  in that moment we probabably af reaching the end of fake move 
                    // (or we would be in some complicated situation already).
                    if(_shouldFakeMoving && _fakeMovementPercentage > 0 && _fakeMovementPercentage < 1){
                        if (_localNextGridWorldPositionLast != null) {
                            // Mid-run, the current point moves to where the unit is shown now
                            // (_movementPercentage equals the fake value here), so the new segment
                            // starts without a jump.
                            _localCurGridWorldPosition = Vector3.Lerp(_localCurGridWorldPosition, _localNextGridWorldPosition, _movementPercentage);
                        }
                    }

                    _shouldFakeMoving = false;
                    _nextGridPos = _battleUnit.NextGridPosition;
                    // The new next point starts at the cell centre and is then shifted by the
                    // unit's current claim.
                    _localNextGridWorldPosition = _baseView.Ground.InverseTransformVector(_baseView.WorldPosFromGridPos(_battleUnit.NextGridPosition));

                    if (_pathingUnit != null)
                    {
                        _localNextGridWorldPosition = PositionWithClaim(_localNextGridWorldPosition, _pathingUnit.PathingClaim);
                        // GridPositionIsNextToTarget is false for non-building targets, so those
                        // take the else branch and any made-up run stops.
                        if (_battleUnit.BattleTarget != null && GridPositionIsNextToTarget(_nextGridPos))
                        {
                            // we want to see if we go INTO the building? (special case or target enemy unit)
                            if (_battleUnitLastTarget != null && _battleUnit.State == BattleUnitState.Attacking) {

                                // check were we will go to
                                bool weWillGetInside = false;
                                if (typeof(IBattleBuilding).IsAssignableFrom(_battleUnitLastTarget.GetType())) {
                                    var battleBuilding = _battleUnitLastTarget as IBattleBuilding;
                                    // The step counts as going in when the next cell is not one of
                                    // the building's occupied cells.
                                    weWillGetInside = !battleBuilding.OccupiedPositions.Contains(_nextGridPos);
                                } else {
                                    weWillGetInside = _battleUnitLastTarget.GridPosition != _nextGridPos;
                                }

                                // second check for the current, not sure if its correct and needed
                                if(weWillGetInside && GridPositionIsNextToTarget(_curGridPos)) 
                                {
                                    _fakeMovementPercentage = _battleUnit.MovementPercentage;
                                    _shouldFakeMoving = true;
                                    // The endpoint becomes the unit's own current cell (with
                                    // claim), so the made-up run goes from there toward the target
                                    // after the bump below.
                                    _localNextGridWorldPosition = _baseView.Ground.InverseTransformVector(_baseView.WorldPosFromGridPos(_battleUnit.GridPosition));  //we need to claim it because we i.e. dig a ditch = diagonal so we dont fly in air
                                    _localNextGridWorldPosition = PositionWithClaim(_localNextGridWorldPosition, _pathingUnit.PathingClaim); 
                                } else {
                                    // we arrived to building fight
                                    _shouldFakeMoving = false;
                                }
                            }

                            // bump forward to building attack position
                            var targetGridPos = _battleUnit.BattleTarget.GridPosition;
                            // Default attack point is the target's cell centre, used for unit
                            // targets and for buildings without a controller.
                            Vector3 targetPosition = _baseView.Ground.InverseTransformVector(_baseView.WorldPosFromGridPos(_battleUnit.BattleTarget.GridPosition));

                            IBaseBuildingController target_controller;
                            if (typeof(IBattleBuilding).IsAssignableFrom(_battleUnit.BattleTarget.GetType()) && _baseView.TryGetBaseBuildingController(_battleUnit.BattleTarget.GridPosition, out target_controller)) {
                                // we need use closets position to target, so we dont stay in some corner
                                targetGridPos = target_controller.OccupiedGridPositions.Aggregate((result, current) => { return current.Distance(_nextGridPos) < result.Distance(_nextGridPos) ? current : result; });

                                var GOPosition = target_controller.GameObject.transform.position;

                                // if there is collider, we will use closest point, otherwise its way off the map
                                var col = target_controller.GameObject.GetComponentInChildren<Collider>();
                                if(col != null) {
                                    // Collider.ClosestPoint gives the point on the building's
                                    // surface nearest the unit's next point in world space;
                                    // without a collider the object's own position is used.
                                    GOPosition = col.ClosestPoint(_baseView.Ground.TransformPoint(_localNextGridWorldPosition));
                                }
                                targetPosition = _baseView.Ground.InverseTransformPoint(GOPosition);
                            } 

							var fowardVector = targetPosition - _localNextGridWorldPosition;

                             var attackMoveDistance = _gridPosSize / 2;
							 // Fraction of the way to the attack point that equals half a cell,
							 // e.g. cell 1.0 and distance 2.0 gives 0.25, so the unit ends 0.5
							 // closer; below half a cell it exceeds 1 and the lerp stops at the
							 // target.
							 var attackProgressModifier = attackMoveDistance / (fowardVector).magnitude;

							var targetGridPosOld = _nextGridPos;
							if(_shouldFakeMoving){
								// During a made-up run the endpoint sits on the current cell, so
								// that cell is the reference for the diagonal test.
								targetGridPosOld = _curGridPos;
							}
							if(targetGridPos.X != targetGridPosOld.X && targetGridPos.Y != targetGridPosOld.Y) {
								// On a diagonal approach the bump is raised, e.g. 0.25 becomes 1 -
								// 0.75*5/7, about 0.46, bringing the unit closer to the target.
								attackProgressModifier = 1 - (1 - attackProgressModifier) * (5f / 7f);
							}

                            _localNextGridWorldPosition = Vector3.Lerp(_localNextGridWorldPosition, targetPosition, attackProgressModifier);
                            _battleUnitLastTarget = _battleUnit.BattleTarget;

                        } else {
                            _shouldFakeMoving = false;
                        }

                        // Stored only for pathing units, for use at the next cell change.
                        _localNextGridWorldPositionLast = _localNextGridWorldPosition;
                    }
                }

                var pos = Vector3.Lerp(_localCurGridWorldPosition, _localNextGridWorldPosition, _movementPercentage);
                return pos;
            }

            public BattleUnitState GetBattleUnitState()
            {
                if (_shouldFakeMoving) {
                    // Reports Running during a made-up run so the animation matches the motion
                    // even if the unit's own state is Attacking.
                    return BattleUnitState.Running;
                }

                return _battleUnit.State;
            }

            private bool GridPositionIsNextToTarget(GridPosition gridPosition)
            {
                // check if we are fighting building, quite special case atm
                if (_battleUnit.BattleTarget != null && typeof(IBattleBuilding).IsAssignableFrom(_battleUnit.BattleTarget.GetType()))
                {
                    var battleBuilding = _battleUnit.BattleTarget as IBattleBuilding;

                    // A cell counts as near when GridPosition.Distance to the building's origin,
                    // or to any cell of its BuildingSize by BuildingSize square, is at most 1.5.
                    float attackMaxDistance = 1.5f;
                    float dist = battleBuilding.GridPosition.Distance(gridPosition);
                    bool isClose = (dist <= attackMaxDistance);

                    if (!isClose)
                    {
                        for (int dx = battleBuilding.GridPosition.X; dx < battleBuilding.GridPosition.X + battleBuilding.BuildingSize; dx++)
                        {
                            for (int dy = battleBuilding.GridPosition.Y; dy < battleBuilding.GridPosition.Y + battleBuilding.BuildingSize; dy++)
                            {
                                var building_pos = new GridPosition(dx, dy);
                                float dist2 = building_pos.Distance(gridPosition);
                                if (dist2 <= attackMaxDistance)
                                {
                                    isClose = true;
                                }
                            }
                        }
                    }

                    return isClose;
                }
                return false;
            }

            private Vector3 PositionWithClaim(Vector3 curPos, PathFindingClaim claim)
            {
                // Shifts the point by a quarter cell on both X and Z into the claimed quadrant,
                // e.g. cell size 2 moves it 0.5 each way; any other claim keeps the cell centre.
                float diff = _gridPosSize / 4;
                switch (claim)
                {
                    case PathFindingClaim.BottomRight:
                        return new Vector3(curPos.x + diff, curPos.y, curPos.z + diff);
                    case PathFindingClaim.BottomLeft:
                        return new Vector3(curPos.x - diff, curPos.y, curPos.z + diff);
                    case PathFindingClaim.TopRight:
                        return new Vector3(curPos.x + diff, curPos.y, curPos.z - diff);
                    case PathFindingClaim.TopLeft:
                        return new Vector3(curPos.x - diff, curPos.y, curPos.z - diff);
                    default:
                        return curPos;
                }   
            }
        }
    }
}
