/*
 * Runs a tutorial defense battle on the current base view. Initialize turns every base building
 * controller into a battle building and starts the battle with no attacking units; PlaceUnit then
 * adds one fixed axeman unit per call, which the camera follows. Tick advances the battle on a
 * worker task, one step at a time, and once the battle leaves the in-progress state FinishBattle
 * marks the handler inactive and fires the TutorialDynamic base view signal. Deinitialize destroys
 * the spawned unit objects and animates every building's health back to full, and Dispose
 * surrenders a battle that is still active.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
	#region 
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using Ixnovio.Api.Poco;
	using Ixnovio.Battle;
	using Ixnovio.Communication.Protobuf;
	using Ixnovio.Extensions;
	using Ixnovio.Grid;
	using Ixnovio.Mobile.Time;
	using Ixnovio.Mobile.UI;
	using Ixnovio.Tutorial;
	using UnityEngine;
	using Zenject;
	using ITime = Ixnovio.Mobile.Time.ITime;

	#endregion

	/// <summary>
	/// 
	/// Handles the lifetime of a simple battle.
	/// 
	/// 1. Sets up the battle
	/// 2. Spawns building and unit game objects
	/// 3. Updates healthbars of units and buildings
	/// </summary>
	public class TutorialDefenseBattleHandler : IBattleHandler, ITickable, IDisposable
	{
		#region Private Fields

		/// <summary>
		/// Set by Initialize; BattleTick does nothing while it is null.
		/// </summary>
		private IBattle _battle;
        /// <summary>
        /// Game objects spawned for placed units, destroyed by RemoveBattleAdditions.
        /// </summary>
        private List<UnityEngine.Object> _unityObjectsToDestroy = new List<UnityEngine.Object>();
        /// <summary>
        /// Maps each placed unit to its game object for GetBattleEntryGameObject.
        /// </summary>
        private IDictionary<IBattleEntry, GameObject> _battleUnitGameObjects = new Dictionary<IBattleEntry, GameObject>();
		/// <summary>
		/// Every battle building made by GetBattleBuildings, used again to restore health on
		/// deinitialize.
		/// </summary>
		private List<IBattleBuilding> _battleBuildings = new List<IBattleBuilding>();
        /// <summary>
        /// True when no worker task is running Battle.Tick.
        /// </summary>
        private bool _canTickBattle = true;

        private IBaseViewer _baseView;
        private IBuildingTypeProvider _buildingTypeProvider;
        private ITime _time;
        private ITutorialService _tutorialService;
        /// <summary>
        /// True from Initialize until FinishBattle; gates ticking, finishing, unit placement and
        /// surrender.
        /// </summary>
        private bool _isActive;
        private ICountLerpController _countLerpController;
        private BaseViewCamera _baseViewCamera;
        private BattleUnitFactory _battleUnitFactory;
        private BattleBuildingControllerFactory _battleBuildingControllerFactory;
        private BaseViewStateSignal _baseViewSignal;
		#endregion

		#region Constructor
		[Inject]
		public TutorialDefenseBattleHandler(
			IBaseViewer baseViewer,
			IBuildingTypeProvider buildingTypeProvider,
			BaseViewStateSignal baseViewStateSignal,
			ITime time,
			BattleUnitFactory battleUnitFactory,
            BattleBuildingControllerFactory battleBuildingControllerFactory,
			ITutorialService tutorialService,
			ICountLerpController countLerpController,
			BaseViewCamera baseViewCamera)
		{
			_baseView = baseViewer;
			_buildingTypeProvider = buildingTypeProvider;
			_time = time;

			_battleUnitFactory = battleUnitFactory;
            _battleBuildingControllerFactory = battleBuildingControllerFactory;

			_tutorialService = tutorialService;

			_baseViewSignal = baseViewStateSignal;

			_countLerpController = countLerpController;
			_baseViewCamera = baseViewCamera;
		}
		#endregion

		#region IBattleHandler Implementation
		public RSG.IPromise Initialize(IBattle battle)
        {
            _battle = battle;

            var battleBuildings = GetBattleBuildings();

            // The battle starts with an empty item dictionary and no attacking units; units join
            // later through AddAttackingUnit in CreateAttackingUnit.
            _battle.Initialize(new Dictionary<ItemTypeEnum, int>(), 3, new List<IBattleUnit>(), battleBuildings, null);
            _isActive = true;

            return RSG.Promise.Resolved();
        }

        public RSG.IPromise Deinitialize()
		{
			RSG.Promise deinitializePromise = new RSG.Promise();

			// Unit objects are scheduled for destruction first; the returned promise then resolves
			// only after every building's health animation has completed.
			RemoveBattleAdditions();
			RestoreHealthToAllBuildings().Done(()
                =>
			{
				deinitializePromise.Resolve();
			});
            
            return deinitializePromise;
        }

        public RSG.IPromise FinishBattle()
        {
            // Cleared before the signal so Tick neither advances the battle nor calls FinishBattle
            // again.
            _isActive = false;
            _baseViewSignal.Fire(BaseViewState.TutorialDynamic);
            
            return RSG.Promise.Resolved();
        }

        public GameObject GetBattleEntryGameObject(IBattleEntry battleUnit)
		{
			// Placed units are looked up first; anything else is treated as a building and found
			// through the base view controller at its grid position, with null when neither
			// matches.
			if (_battleUnitGameObjects.ContainsKey(battleUnit))
			{
				return _battleUnitGameObjects[battleUnit];
			}
			else
			{
				IBaseBuildingController buildingController;
				if (_baseView.TryGetBaseBuildingController(battleUnit.GridPosition, out buildingController))
				{
					return buildingController.GameObject;
				}
			}

			return null;
		}

		#endregion

		#region Private Methods
		private IEnumerable<IBattleBuilding> GetBattleBuildings()
		{
            // Each building's stats are read from per-level tables for its current level; a
            // missing entry leaves range, hit points, damage and delay at zero and the damage
            // frequency at one second.
            foreach (var baseBuildingController in _baseView.BaseBuildingControllers)
            {
                IBattleBuilding battleBuilding = null;

                float range = 0;
                baseBuildingController.ParcelBuilding.DefenseTargetRange.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out range);

                uint buildingHp = 0;
                baseBuildingController.ParcelBuilding.BuildingHp.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out buildingHp);

                TimeSpan damageFrequency;
                if (!baseBuildingController.ParcelBuilding.DefenseDamageFrequency.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out damageFrequency))
                    damageFrequency = TimeSpan.FromSeconds(1f);

                uint damage = 0;
                baseBuildingController.ParcelBuilding.DefenseDamageValue.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out damage);

                float damageDelay = 0;
                baseBuildingController.ParcelBuilding.DefenseDamageDelay.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out damageDelay);

                // A building that is upgrading, unfinished or without positive range becomes a
                // passive target; for example a level with no DefenseTargetRange entry leaves
                // range 0 and takes this branch even for a defense type.
                if (baseBuildingController.ParcelBuilding.IsUpgrading
                    || !baseBuildingController.ParcelBuilding.IsDoneBuilding
                    || range <= 0) // Can't defend yet
                {
                    var buildingType = _buildingTypeProvider.BuildingTypes.FirstOrDefault(pbte => pbte.ParcelBuildingType == baseBuildingController.ParcelBuilding.ParcelBuildingType);

                    // Lumber yards and treasuries are resource targets by type; other buildings
                    // fall back to their list entry, and anything unmatched stays None.
                    BattleBuildingTargetType battleBuildingTargetType = BattleBuildingTargetType.None;

                    // The battle's tower win condition and plunder read the great hall.
                    if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
                    {
                        battleBuildingTargetType = BattleBuildingTargetType.GreatHall;
                    }
                    else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.LumberYard)
                    {
                        battleBuildingTargetType = BattleBuildingTargetType.Resource;
                    }
                    else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Treasury)
                    {
                        battleBuildingTargetType = BattleBuildingTargetType.Resource;
                    }
                    else if (buildingType.BuildingListEntry == ParcelBuildingListEntryEnum.Resource)
                    {
                        battleBuildingTargetType = BattleBuildingTargetType.Resource;
                    }
                    else if (buildingType.BuildingListEntry == ParcelBuildingListEntryEnum.Base)
                    {
                        battleBuildingTargetType = BattleBuildingTargetType.None;
                    }

                    List<Resource> resources = null;
                    // Takes the storage list under the smallest key, or key 1 when the dictionary
                    // has no keys; only its first resource's type reaches the passive building,
                    // with ItemTypeEnum.None when there is none.
                    if (baseBuildingController.ParcelBuilding.StorageItems != null)
                        baseBuildingController.ParcelBuilding.StorageItems.TryGetValue(baseBuildingController.ParcelBuilding.StorageItems.Keys.Count > 0 ? baseBuildingController.ParcelBuilding.StorageItems.Keys.Min()
                    : 1, out resources);


                    var firstResource = resources != null ? resources.FirstOrDefault() : null;

                    battleBuilding = new PassiveBattleBuilding(battleBuildingTargetType, (GridPosition)baseBuildingController.ParcelBuilding.GridPos, (int)baseBuildingController.ParcelBuilding.BuildingSize, buildingHp, firstResource != null ? firstResource.ResourceType : ItemTypeEnum.None, string.Empty);
                }
                else
                {
                    // Mortars deal splash damage with a radius that defaults to 1 when the level
                    // has none, walls target air units, barrel rockets target air and ground, and
                    // every other defense targets ground only.
                    if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Mortar)
					{
						float spash = 1;
						if (!baseBuildingController.ParcelBuilding.DefenseSplashRadius.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out spash))
							spash = 1;
					
						battleBuilding = new SplashDamageBattleBuilding(_battle, (GridPosition)baseBuildingController.ParcelBuilding.GridPos, (int)baseBuildingController.ParcelBuilding.BuildingSize, buildingHp, range, (float)damageFrequency.TotalSeconds, damage, spash, damageDelay, 2.5f, string.Empty);
					}
					else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall)
					{
						battleBuilding = new SimpleBattleBuilding(_battle,
						                                           (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
						                                           BattleBuildingTargetType.Defense,
						                                           (int)baseBuildingController.ParcelBuilding.BuildingSize,
						                                           buildingHp,
						                                           range,
						                                           (float)damageFrequency.TotalSeconds,
						                                           damage,
						                                           damageDelay,
						                                           new List<AttackTypeEnum> { AttackTypeEnum.Air },
						                                           string.Empty);
	                }
					else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket)
					{
						battleBuilding = new SimpleBattleBuilding(_battle,
					                                          (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
					                                          BattleBuildingTargetType.Defense,
					                                          (int)baseBuildingController.ParcelBuilding.BuildingSize,
					                                          buildingHp,
					                                          range,
					                                          (float)damageFrequency.TotalSeconds,
					                                          damage,
					                                          damageDelay,
					                                          new List<AttackTypeEnum> { AttackTypeEnum.Air, AttackTypeEnum.Ground },
					                                          string.Empty);
					}
                    else
					{
						battleBuilding = new SimpleBattleBuilding(_battle,
						                                               (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
						                                               BattleBuildingTargetType.Defense,
						                                               (int)baseBuildingController.ParcelBuilding.BuildingSize,
						                                               buildingHp,
						                                               range,
						                                               (float)damageFrequency.TotalSeconds,
						                                               damage,
						                                               damageDelay,
						                                               new List<AttackTypeEnum> { AttackTypeEnum.Ground },
						                                               string.Empty);
					}

                    // Only active defenses get a battle building controller; passive buildings
                    // just get the health bar set up below.
                    _battleBuildingControllerFactory.Create(baseBuildingController.GameObject, baseBuildingController, battleBuilding);
                }

                // Appended to the field, which is also what this method returns, so the battle and
                // the later health restore work on the same list.
                _battleBuildings.Add(battleBuilding);
               
                baseBuildingController.SetupHealthBar(battleBuilding);
            }

            return _battleBuildings;
		}

		private RSG.IPromise<IBattleUnit> CreateAttackingUnit(GridPosition baseNodeGridPos)
		{
			RSG.Promise<IBattleUnit> promise = new RSG.Promise<IBattleUnit>();

			// Unit stats are constants here rather than read from troop data; the unit prefers
			// resource targets and attacks as a ground unit.
			AsyncPathfindingAttackUnit unit = new AsyncPathfindingAttackUnit(_battle, baseNodeGridPos, 49, 1, 1, 13, 1, PreferredTargetEnum.Resource, 0.3f, AttackTypeEnum.Ground);

			var battleUnit = _battleUnitFactory.Create(unit, TroopTypeEnum.Axeman);
			// The spawned object is parented to the base view's ground, registered with the
			// battle, queued for destruction on deinitialize, followed by the camera and mapped
			// for lookup by GetBattleEntryGameObject.
			battleUnit.transform.SetParent(_baseView.Ground);

			_battle.AddAttackingUnit(unit);


			_unityObjectsToDestroy.Add(battleUnit.gameObject);

			_baseViewCamera.SetCameraFollow(battleUnit.gameObject);

			_battleUnitGameObjects.Add(unit, battleUnit.gameObject);

			// Resolved before it is returned, so PlaceUnit's callback does not wait on anything.
			promise.Resolve(unit);
			return promise;
		}

		private void RemoveBattleAdditions()
		{
			foreach (UnityEngine.Object destroyObject in _unityObjectsToDestroy)
			{
				// Destruction is delayed by two seconds, so spawned units stay visible briefly;
				// the list is cleared afterwards so a second call destroys nothing again.
				UnityEngine.Object.Destroy(destroyObject, 2);
			}
			_unityObjectsToDestroy.Clear();
		}

		private RSG.IPromise RestoreHealthToAllBuildings()
		{
			RSG.Promise restoreCompletionPromise = new RSG.Promise();
			var restorePromises = new List<RSG.IPromise>();

			foreach (IBattleBuilding building in _battleBuildings)
			{
				RSG.Promise restoreHealthPromise = new RSG.Promise();

				// Counts each building from its current health fraction up to 1, feeding every
				// intermediate value to HealthToPercentage; a building at half health starts the
				// count at 0.5.
				_countLerpController.CountTo((val) => building.HealthToPercentage((float)val), (decimal)(building.CurHealth / building.MaxHealth), 1, 2).Done(()
				    =>
				    {
					    restoreHealthPromise.Resolve();
				    });

				restorePromises.Add(restoreHealthPromise);
			}

			// The overall promise resolves once every per-building promise has resolved.
			RSG.Promise.All(restorePromises).Done(()
                =>
			    {
				    restoreCompletionPromise.Resolve();
			    });

			return restoreCompletionPromise;
		}
		#endregion

        #region ITickable Implementation
		public void Tick()
		{
			// Any exception from BattleTick is logged here so it does not propagate out of the
			// per-frame tick.
			try
			{
				BattleTick();
			}
			catch (Exception e)
			{
				Ixnovio.Common.Log.Exception(e.Message, "SimpleBattleHandler.Tick() - BattleTick() Issue");
			}
		}

		private Exception _battleTickException = null;
		private void BattleTick()
		{
			//Code to break out a stuck battle init when Battle.Tick() breaks.
			if (_battleTickException != null)
			{
				Ixnovio.Common.Log.Exception(_battleTickException.Message, "Battle.Tick() Issue!");
				_battleTickException = null;
				_canTickBattle = true;
			}

			if (_battle != null)
			{
                if (_isActive && _battle.BattleState == BattleState.InProgress && _canTickBattle)
				{
                    // Cleared before starting the task so no second Battle.Tick begins while one
                    // is running; the finally block sets it back whether or not the tick threw.
                    _canTickBattle = false;
					// Delta time is read on the calling thread and captured, so the task uses this
					// frame's value.
					float curDeltaTime = _time.DeltaTime;
					Task.Run(() =>
					{
						try
						{
							_battle.Tick(curDeltaTime);
						}
						catch (Exception e)
						{
							_battleTickException = e;
						}
						finally
						{
							_canTickBattle = true;
						}
					});
            	}

                // Finishing waits for _canTickBattle so no worker tick is still running, and
                // because FinishBattle clears _isActive it happens only once after each
                // Initialize.
                if (_canTickBattle && _isActive && _battle.BattleState != BattleState.InProgress)
                {
                    FinishBattle();
                }
			}
		}

		#endregion

		private void TryForceQuitBattle()
		{
			// Only an active battle is surrendered and finished; after FinishBattle this does
			// nothing.
			if (_isActive)
			{
                _battle.Surrender();
                FinishBattle();
			}
		}


		public void Dispose()
		{
			// Disposing while the battle is still active counts as a surrender.
			TryForceQuitBattle();
		}

		public void PlaceUnit(Vector2 gridPos)
		{
			// Placement is ignored outside an active battle; the Vector2 position is cast to a
			// GridPosition for the new unit.
			if (_isActive)
			{
				CreateAttackingUnit((GridPosition)gridPos).Done((attackUnit) =>
				{
					UnityEngine.Debug.Log("Created a Tutorial Axeman");
				});
			}
		}
	}
}
