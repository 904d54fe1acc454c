/*
 * Draws short wall segments that join a wall building to adjacent wall buildings on the grid. Each
 * creator loads the segment prefab for its level from the model asset bundle. When the shared
 * recalculate signal names its own or a nearby position, it checks the four orthogonal neighbours
 * and places a segment midway toward each qualifying wall. The signal links all creators: a level
 * change or destruction fires it again so that neighbours rebuild their joints. Creators also read
 * each other's WallCreationPositions so that each shared edge is drawn once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;
using Ixnovio.Common;
using Ixnovio.Grid;
using Ixnovio.Communication.Protobuf;
using IEnumerator = System.Collections.IEnumerator;
using Object = UnityEngine.Object;
using RSG;
using Ixnovio.Extensions;

namespace Ixnovio.Mobile.Modules.Baseview
{
	public class WallCreator : MonoBehaviour
	{
		private IBaseProvider _baseProvider;
		private IBaseViewer _baseView;
		private RecalculateWallsSignal _recalculateWallsSignal;
		private GameObject _wallPrefab;
		private List<GameObject> _wallCreations = new List<GameObject>();
		/// <summary>
		/// Public so that neighbouring creators can see which joints this wall has already claimed.
		/// </summary>
		public HashSet<GridPosition> WallCreationPositions = new HashSet<GridPosition>();
		public GridPosition CurrentGridPosition {get; set;}

		private int _wallLevel;
		public int WallLevel
		{
			get { return _wallLevel; }
			set
			{
				// Assigning the current value does nothing. On a change the prefab is reloaded,
				// the old segments are destroyed, and the signal fires at this position so this
				// creator and its neighbours rebuild.
				if (_wallLevel != value)
				{
					_wallLevel = value;

					// While the new prefab loads, a recalculation waits for it instead of using
					// the prefab of the old level.
					_wallPrefab = null;

					SetupWallPrefab()
					.Then(() =>
					{
						DestroyAllWalls();
					}).Done(() =>
					{
						_recalculateWallsSignal.Fire(CurrentGridPosition);
					});
				}
			}
		}

		private void Start()
		{
			// Starts a load only when _wallPrefab is still null, either because no load has
			// finished yet or because a level change cleared it.
			if (_wallPrefab == null)
			{
				SetupWallPrefab();
			}
		}

		private void OnDestroy()
		{
			// Unsubscribes before firing, so this creator does not react, but neighbours redraw
			// without it.
			_recalculateWallsSignal -= OnRecalculateWallsSignalReceived;

			_recalculateWallsSignal.Fire(CurrentGridPosition);
		}

		[Inject]
		private void Inject(GridPosition wallPosition, int wallLevel, IBaseViewer baseView, RecalculateWallsSignal recalculateWallSignal, IBaseProvider baseProvider)
		{
			// The WallLevel assignment comes after these fields because its callback fires
			// _recalculateWallsSignal with CurrentGridPosition.
			CurrentGridPosition = wallPosition;
			_baseView = baseView;
			_recalculateWallsSignal = recalculateWallSignal;
			_baseProvider = baseProvider;
			WallLevel = wallLevel;

			_recalculateWallsSignal += OnRecalculateWallsSignalReceived;
		}

		private bool _isRecalculating = false;
		private bool _shouldDestroy = false;
		/// <summary>
		/// Runs when idle and the position is this creator's own, or when the position lies within
		/// distance 1.2. That second test does not check _isRecalculating, so a nearby signal also
		/// starts a new pass while one is running. The claimed positions are cleared first, so
		/// neighbours see no stale claims.
		/// </summary>
		public virtual IPromise RecalculateSelfWalls(GridPosition gridPos)
		{
			var promise = new Promise();

			if ((!_isRecalculating && gridPos == CurrentGridPosition) || gridPos.Distance(CurrentGridPosition) <= 1.2f)
			{
				WallCreationPositions.Clear();
				_isRecalculating = true;

				RecalculateWalls()
				.Done(newWallNeighbors =>
				{
					_isRecalculating = false;

					DestroyAllWalls();

					// The old segments are destroyed before the list is replaced; otherwise they
					// would stay in the scene with no reference.
					_wallCreations = newWallNeighbors;

					// DestroyAllWalls was called during the pass, so the segments just built are
					// removed too.
					if (_shouldDestroy)
					{
						DestroyAllWalls();
						_shouldDestroy = false;
					}

					promise.Resolve();

				}, ex =>
				{
					promise.Reject(ex);
				});
			}
			else if (_isRecalculating)
			{
				promise.Reject(new Exception("Is currently recalculating already!"));
			}
			else
			{
				promise.Reject(new ArgumentOutOfRangeException(string.Format("gridPos {0} is out of range", gridPos)));
			}

			return promise;
		}

		/// <summary>
		/// During a recalculation it also sets a flag, so segments still being built are destroyed
		/// when the pass ends. The list itself is not cleared.
		/// </summary>
		public void DestroyAllWalls()
		{
			if (_isRecalculating)
			{
				_shouldDestroy = true;
			}

			foreach (var wall in _wallCreations)
			{
				Destroy(wall);
			}
		}

		private void OnRecalculateWallsSignalReceived(GridPosition gridPos)
		{
			RecalculateSelfWalls(gridPos).Done();
		}

		private IPromise<List<GameObject>> RecalculateWalls()
		{
			var calculatePromise = new Promise<List<GameObject>>();

			var newWalls = new List<GameObject>();

			// Without a loaded prefab, it checks on every timer tick until one is set and then
			// runs itself again, passing the result to the original promise.
			if (_wallPrefab == null)
			{
				var wallPrefabPromiseTimer = new PromiseTimer().Run();
				wallPrefabPromiseTimer
				.WaitUntil(timeData => { return _wallPrefab != null; })
				.Then(() =>
				{
					wallPrefabPromiseTimer.Stop();
				}).Done(() =>
				{
					RecalculateWalls().Done(newestWallNeighbors =>
					{
						calculatePromise.Resolve(newestWallNeighbors);
					}, ex =>
					{
						calculatePromise.Reject(ex);
					});

				});

				return calculatePromise;
			}

			// The same check follows for right, above and below. A neighbour counts only if it is
			// a wall of equal or higher level with a WallCreator that has not claimed this
			// position. Between levels 2 and 3, only the level 2 wall draws the joint; between
			// equal levels, whichever recalculates second sees the claim and skips.
			IBaseBuildingController leftBuildingController;
			var leftPosition = new GridPosition(CurrentGridPosition.X - 1, CurrentGridPosition.Y);
			if (_baseView.TryGetBaseBuildingController(leftPosition, out leftBuildingController))
			{

				if (leftBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall && leftBuildingController.ParcelBuilding.BuildingLevel >= WallLevel)
				{
					var otherGameObject = leftBuildingController.GameObject;
					var otherWallCreator = otherGameObject.GetComponentInChildren<WallCreator>();
					if (otherWallCreator != null)
					{
						var wallCreationListContainsMe = otherWallCreator.WallCreationPositions.Contains(CurrentGridPosition);
						if (!wallCreationListContainsMe)
						{
							WallCreationPositions.Add(leftPosition);
						}
					}
				}
			}

			IBaseBuildingController rightBuildingController;
			var rightPosition = new GridPosition(CurrentGridPosition.X + 1, CurrentGridPosition.Y);
			if (_baseView.TryGetBaseBuildingController(rightPosition, out rightBuildingController))
			{
				if (rightBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall && rightBuildingController.ParcelBuilding.BuildingLevel >= WallLevel)
				{
					var otherGameObject = rightBuildingController.GameObject;
					var otherWallCreator = otherGameObject.GetComponentInChildren<WallCreator>();
					if (otherWallCreator != null)
					{
						var wallCreationListContainsMe = otherWallCreator.WallCreationPositions.Contains(CurrentGridPosition);
						if (!wallCreationListContainsMe)
						{
							WallCreationPositions.Add(rightPosition);
						}
					}
				}
			}

			IBaseBuildingController aboveBuildingController;
			var abovePosition = new GridPosition(CurrentGridPosition.X, CurrentGridPosition.Y + 1);
			if (_baseView.TryGetBaseBuildingController(abovePosition, out aboveBuildingController))
			{
				if (aboveBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall && aboveBuildingController.ParcelBuilding.BuildingLevel >= WallLevel)
				{
					var otherGameObject = aboveBuildingController.GameObject;
					var otherWallCreator = otherGameObject.GetComponentInChildren<WallCreator>();
					if (otherWallCreator != null)
					{
						var wallCreationListContainsMe = otherWallCreator.WallCreationPositions.Contains(CurrentGridPosition);
						if (!wallCreationListContainsMe)
						{
							WallCreationPositions.Add(abovePosition);
						}
					}
				}
			}

			IBaseBuildingController belowBuildingController;
			var belowPosition = new GridPosition(CurrentGridPosition.X, CurrentGridPosition.Y - 1);
			if (_baseView.TryGetBaseBuildingController(belowPosition, out belowBuildingController))
			{
				if (belowBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall && belowBuildingController.ParcelBuilding.BuildingLevel >= WallLevel)
				{
					var otherGameObject = belowBuildingController.GameObject;
					var otherWallCreator = otherGameObject.GetComponentInChildren<WallCreator>();
					if (otherWallCreator != null)
					{
						var wallCreationListContainsMe = otherWallCreator.WallCreationPositions.Contains(CurrentGridPosition);
						if (!wallCreationListContainsMe)
						{
							WallCreationPositions.Add(belowPosition);
						}
					}
				}
			}

			// Segments are parented to this creator, so they move with it and Destroy on each one
			// removes only the segment.
			foreach (var gridPosition in WallCreationPositions)
			{
				var newWall = Instantiate(_wallPrefab, transform);

				PlaceWallNeighbor(gridPosition, newWall);

				newWalls.Add(newWall);
			}

			calculatePromise.Resolve(newWalls);

			return calculatePromise;
		}

		/// <summary>
		/// With outline tiles for both cells, the segment goes at their midpoint with local height
		/// 0.1, turned 90 degrees when the neighbour is above or below. Without them it uses a
		/// fixed local offset of 1.65: +x for a left neighbour, -x for right, -z for above, +z for
		/// below. Every segment is then scaled to 2.3, 2, 2.3.
		/// </summary>
		private void PlaceWallNeighbor(GridPosition neighborPosition, GameObject wall)
		{
			GameObject currentTile;
			GameObject neighborTile;
			if (_baseView.GridOutlines.TryGetValue(CurrentGridPosition, out currentTile) && _baseView.GridOutlines.TryGetValue(neighborPosition, out neighborTile))
			{
				wall.transform.position = Vector3.Lerp(currentTile.transform.position, neighborTile.transform.position, 0.5f);
				wall.transform.localPosition = new Vector3(wall.transform.localPosition.x, 0.1f, wall.transform.localPosition.z);
				if (neighborPosition == new GridPosition(CurrentGridPosition.X, CurrentGridPosition.Y + 1) || neighborPosition == new GridPosition(CurrentGridPosition.X, CurrentGridPosition.Y - 1))
				{
					wall.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
				}
			}
			else if (neighborPosition == new GridPosition(CurrentGridPosition.X - 1, CurrentGridPosition.Y))
			{
				wall.transform.localPosition = new Vector3(1.65f, 0f, 0f);
			}
			else if (neighborPosition == new GridPosition(CurrentGridPosition.X + 1, CurrentGridPosition.Y))
			{
				wall.transform.localPosition = new Vector3(-1.65f, 0f, 0f);
			}
			else if (neighborPosition == new GridPosition(CurrentGridPosition.X, CurrentGridPosition.Y + 1))
			{
				wall.transform.localPosition = new Vector3(0f, 0f, -1.65f);
				wall.transform.eulerAngles += new Vector3(0, 90, 0);
			}
			else
			{
				wall.transform.localPosition = new Vector3(0f, 0f, 1.65f);
				wall.transform.eulerAngles += new Vector3(0, 90, 0);
			}

			wall.transform.localScale = new Vector3(2.3f, 2f, 2.3f);

		}

		/// <summary>
		/// Fetches the asset named from the level, for example "WallSide3" for level 3. It sets the
		/// prefab and its direct children to this object's layer so that segments made from it
		/// share that layer.
		/// </summary>
		private IPromise SetupWallPrefab()
		{
			var setupWallPrefabPromise = new Promise();
			AssetBundleProvider.Models()
			.Then(assetBundle =>
			{
				return assetBundle.FetchAsset<GameObject>(string.Format("WallSide{0}", WallLevel));
			})
			.Done(wallPrefab =>
			{
				_wallPrefab = wallPrefab;
				_wallPrefab.layer = transform.gameObject.layer;
				foreach (Transform wallObjectChild in _wallPrefab.transform)
				{
					wallObjectChild.gameObject.layer = transform.gameObject.layer;
				}
				setupWallPrefabPromise.Resolve();
			}, ex =>
			{
				setupWallPrefabPromise.Reject(ex);
			});

			return setupWallPrefabPromise;
		}
	}

	public class WallCreatorFactory : Factory<GameObject, GridPosition, int, WallCreator>
	{

	}

	public class WallCreatorCustomFactory : IFactory<GameObject, GridPosition, int, WallCreator>
	{
		DiContainer _container;

		[Inject]
		public WallCreatorCustomFactory(DiContainer container)
		{
			_container = container;
		}

		public WallCreator Create(GameObject param1, GridPosition param2, int param3)
		{
			// The position and level are the extra arguments that match Inject's GridPosition and
			// int; the container supplies the base viewer, signal and base provider.
			var obj = _container.InstantiateComponent<WallCreator>(param1, new object[] { param2, param3 });

			return obj;
		}
	}
}
