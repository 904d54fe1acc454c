/*
 * Places one map building in the world, drops it onto its platform with an animation, and decides
 * whether it can be clicked and whether it is shown. Injection takes the entity and services and
 * subscribes to mapping-state, location and building-deletion events. Start then runs
 * CreateMapBuilding once the object is active in the hierarchy; that calls the subclass's SetModel
 * and, when it finishes, updates visibility from the player's coordinates. Subclasses build models
 * with CreateGameObject and PlaceOnPlatform, and OnDestroy removes the location and deletion
 * handlers.
 */
using System;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UnityWrapper;
using Ixnovio.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Vector2 = UnityEngine.Vector2;
using Log = Ixnovio.Common.Log;

namespace Ixnovio.Mobile.Modules.Mapping {
    public abstract class MapBuilding : MonoBehaviour {
        #region Configuration

        /// <summary>
        /// World-space distance, in the units of transform.position, that ShouldHide compares
        /// against the player's converted position.
        /// </summary>
        protected const float _distanceToHide = 400f;

        #endregion

        #region Fields

        [Header("Prefabs")]
        [SerializeField]
        private GameObject _nodeSelectorPrefab;

        /// <summary>
        /// Serialized, but Inject overwrites it with the entity's parcel id, which
        /// OnBuildingDeleted matches against.
        /// </summary>
        [SerializeField] private uint _parcelID;

        private GameObject _tileColor;

        private IMapper _map;

        protected MapCamera _mapCamera;
        protected ILocationService _locationManager;
        protected IPlayerBuildingsProvider _playerBuildingsProvider;
        protected ICountLerpController _countLerpController;
        protected IVfxProvider _vfxProvider;
        protected MappingStateSignal _mappingStateSignal;
        protected bool _isInTransition;
        protected ITutorialService _tutorialService;
        protected IPlayerProfile _playerProfile;
        protected IDestroyer _destroyer;

        #endregion

        #region Public properties

        /// <summary>
        /// Height that PlaceOnPlatform animates the building down from; CreateMapBuilding
        /// overwrites it before calling SetModel, so this initial value only matters if placement
        /// runs without that call.
        /// </summary>
        public int FallDistance = 59;

        protected bool _hasShield => Entity.NextAvailableRaid > IxnovioTime.UtcNow;
        public MapEntity Entity { get; set; }

        #endregion

        #region interface methods

        public abstract void OnClicked();

        public abstract IPromise SetModel();

        #endregion

        #region Overridable methods

        /// <summary>
        /// Calling SetCurrentMappingState right away marks the building as in transition for 0.25 s
        /// after injection, so CanClick resolves false during that window.
        /// </summary>
        [Inject]
        void Inject(
            MapEntity mapTower,
            IMapper map,
            MapCamera mapCamera,
            ILocationService locationManager,
            ICountLerpController countLerpController,
            MappingStateSignal mappingStateSignal,
            IPlayerBuildingsProvider playerBuildingsProvider,
            IVfxProvider vfxProvider,
            ITutorialService tutorialService,
            IDestroyer destroyer,
            IPlayerProfile playerProfile
        ) {
            _countLerpController = countLerpController;
            Entity = mapTower;
            _parcelID = Entity.ParcelId;
            _locationManager = locationManager;
            _map = map;
            _mapCamera = mapCamera;
            _mappingStateSignal = mappingStateSignal;
            SetCurrentMappingState(_mappingStateSignal.CurrentState);
            _mappingStateSignal += SetCurrentMappingState;
            _tutorialService = tutorialService;
            _playerBuildingsProvider = playerBuildingsProvider;
            _playerBuildingsProvider.OnBuildingDeleted += OnBuildingDeleted;
            _playerProfile = playerProfile;
            _locationManager.onOriginSet += CheckIfShouldHide;
            _locationManager.onLocationChanged += CheckIfShouldHide;
            _vfxProvider = vfxProvider;
            _destroyer = destroyer;
        }
        
        /// <summary>
        /// An inactive object is polled by a promise timer until it becomes active, and only then
        /// is the building created.
        /// </summary>
        protected virtual void Start() {
            if (gameObject.activeInHierarchy) {
                CreateMapBuilding();
            }
            else {
                IPromiseTimer createMapBuildingPromiseTimer = new PromiseTimer().Run();
                createMapBuildingPromiseTimer.WaitUntil(timeData => gameObject.activeInHierarchy).Then(() => {
                    createMapBuildingPromiseTimer.Stop();
                }).Done(() => {
                    CreateMapBuilding();
                });
            }            
        }

        /// <summary>
        /// Any state change, including the current one passed at injection, blocks clicks for 0.25
        /// s; the timer is stopped once the wait resolves.
        /// </summary>
        private void SetCurrentMappingState(MappingState state) {
            _isInTransition = true;
            PromiseTimer timer = new PromiseTimer();
            PromiseTimerRunner.Run(timer);
            timer.WaitFor(0.25f).Then(() => {
                timer.Stop();
            }).Done(() => {
                _isInTransition = false;
            });
        }

        /// <summary>
        /// During the tutorial only the player's own buildings, or calls passing -1, are created
        /// right away; the rest wait until the tutorial ends and then retry with the default 60.
        /// The cyan ground tile is added only on the non-tutorial path.
        /// </summary>
        public virtual void CreateMapBuilding(int fallDistance = 60) {
            if (_tutorialService.IsInTutorial) {
                if (fallDistance == -1 || Entity.IsPlayers) {
                    FallDistance = fallDistance;
                    SetModel().Done(() => {
                        CheckIfShouldHide(_locationManager.PlayerCoordinates);
                    });
                }
                else {
                    PromiseTimer timer = new PromiseTimer();
                    timer.Run();
                    timer.WaitUntil(timeData => !_tutorialService.IsInTutorial).Then(() => {
                        timer.Stop();
                    }).Done(
                        () => {
                            CreateMapBuilding();
                        }
                    );
                }
            }
            else {
                FallDistance = fallDistance;
                SetModel().Done(() => {
                    CheckIfShouldHide(_locationManager.PlayerCoordinates);
                });
                if (Entity.IsPlayers) {
                    SetGroundTileColor(Color.cyan);
                }
            }
        }

        /// <summary>
        /// Returns an already resolved promise, so callers continue immediately after the destroy
        /// request.
        /// </summary>
        public virtual IPromise DestroyMapBuilding() {
            _destroyer.Destroy(gameObject);
            return Promise.Resolved();
        }

        /// <summary>
        /// Resolves only after the playable-radius promise does. Clicking needs all four
        /// conditions: within that radius, in the default mapping state (any state counts during
        /// the tutorial), no state transition under way, and an entity id other than "fake".
        /// </summary>
        public IPromise<bool> CanClick() {
            Promise<bool> canClickPromise = new Promise<bool>();
            _playerProfile.GetPlayableRadius().Done(radius => {
                bool buildingIsWithinRange = Vector3.Distance(
                        _locationManager.ConvertCoordinateToVector(_locationManager.PlayerCoordinates),
                        transform.position
                    ) <= radius;
                bool mappingStateIsDefault =
                    _tutorialService.IsInTutorial ||
                    _mappingStateSignal.CurrentState == MappingState.Default;
                bool isLegitimateBuilding = !Entity.EntityId.Equals("fake");
                bool result = buildingIsWithinRange && mappingStateIsDefault && !_isInTransition && isLegitimateBuilding;
                canClickPromise.Resolve(result);
            });
            return canClickPromise;
        }

        /// <summary>
        /// Returns true when the player is within 400 units, and CheckIfShouldHide passes this
        /// value to SetActive, so a building stays active only while it is that close.
        /// </summary>
        public bool ShouldHide() {
            return (Vector3.Distance(
                        _locationManager.ConvertCoordinateToVector(_locationManager.PlayerCoordinates),
                        transform.position
                    ) <= _distanceToHide);
        }

        /// <summary>
        /// Replaces any earlier tile marker. Nothing is drawn if the map has no tile at the
        /// entity's location.
        /// </summary>
        private void SetGroundTileColor(Color groundColor) {
            if (_tileColor != null) {
                _destroyer.Destroy(_tileColor);
            }

            Vector3 nodePos = transform.position;
            if (_map.TryGetTile(Entity.Location, out IMapTile mapTile)) {
                Node tile = mapTile.TileGrid.FindNodeFromPosition(nodePos);
                float size = tile.bounds.size.x;

                // Tilted 90 degrees about X and scaled to the grid node's width, so the marker
                // covers exactly the node the building sits on.
                GameObject nodeSelector = Instantiate(_nodeSelectorPrefab, transform.position, Quaternion.Euler(new Vector3(90, 0, 0)));
                nodeSelector.GetComponentInChildren<Image>().color = groundColor;
                nodeSelector.layer = LayerMask.NameToLayer("AboveGround");
                // Iterating a Transform visits only direct children, so deeper descendants keep
                // their own layer here.
                foreach (Transform child in nodeSelector.transform) {
                    child.gameObject.layer = LayerMask.NameToLayer("AboveGround");
                }

                nodeSelector.transform.localScale = Vector3.one * size;
                nodeSelector.transform.SetParent(transform);

                _tileColor = nodeSelector;
            }
        }

        /// <summary>
        /// Returns null for a null prefab. If any setup step throws, the new instance is destroyed
        /// before the exception is rethrown, so no half-configured child is left under this
        /// building.
        /// </summary>
        protected virtual GameObject CreateGameObject(GameObject go) {
            if (go == null) {
                return null;
            }

            GameObject obj = Instantiate(go);
            try {
                obj.layer = LayerMask.NameToLayer("AboveGround");
                // Passing true includes inactive descendants, so every part of the model is drawn
                // on the AboveGround layer.
                foreach (Transform child in obj.GetComponentsInChildren<Transform>(true)) {
                    child.gameObject.layer = LayerMask.NameToLayer("AboveGround");
                }
                obj.transform.SetParent(transform);
                // The rotation goes on this object, and Base buildings get an extra 180°. The
                // child's local rotation and position are zeroed so it follows this transform
                // exactly.
                transform.rotation = Quaternion.Euler(
                    new Vector3(
                        0f,
                        Entity.Rotation + (Entity.BuildingType == BuildingTypeEnum.Base ? 180 : 0),
                        0f)
                );
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                obj.transform.localPosition = Vector3.zero;
            } catch (Exception e) {
                _destroyer.Destroy(obj);
                throw e;
            }

            return obj;
        }

        protected void PlaceOnPlatform(GameObject building, GameObject platform) {
            // GetComponentInChildren skips inactive objects, so the platform is briefly activated
            // to find its collider and then returned to its previous state.
            bool platformState = platform.activeSelf;
            platform.SetActive(true);
            Collider platformCollider = platform.GetComponentInChildren<Collider>();
            platform.SetActive(platformState);
            // Default height used when no collider, MeshFilter or SkinnedMeshRenderer yields a
            // value. A collider whose top is exactly 0 counts as missing and falls through to the
            // mesh checks.
            float platformHeight = 1.8f;

            if (platformCollider != null && platformCollider.bounds.max.y != 0f) {
                platformHeight = platformCollider.bounds.max.y;
            }
            else {
                MeshFilter meshFilter = platform.GetComponent<MeshFilter>();
                if (meshFilter != null) {
                    platformHeight = meshFilter.mesh.bounds.max.y;
                }
                else {
                    SkinnedMeshRenderer skinnedMeshRenderer = platform.GetComponent<SkinnedMeshRenderer>();
                    if (skinnedMeshRenderer != null) {
                        platformHeight = skinnedMeshRenderer.bounds.max.y;
                    }
                }
            }

            // The resting position puts the building's base on the platform's top, offset from the
            // building's current position.
            Vector3 startPos = new Vector3(
                building.transform.position.x,
                building.transform.position.y + platformHeight,
                building.transform.position.z);
            Vector3 platformStartPos = platform.transform.position;

            // Each step lifts the platform by 70% of the building's offset. Example: at val 60 the
            // building sits 60 above its resting spot and the platform 42 above its start, and at
            // val 0 both are at their start positions. The null checks cover objects destroyed
            // while the count is still running.
            if (FallDistance > 0) {
                _countLerpController.CountTo(val => {
                    if (platform != null) {
                        platform.transform.position = platformStartPos +
                                                      new Vector3(0,
                                                                  val - (val * 0.3f)
                                                                  , 0);
                    }

                    if (building != null) {
                        building.transform.position = startPos + new Vector3(0, val);
                    }
                }, FallDistance, 0, 0.2f);
            }
            else {
                // With no fall distance, the building is placed at once and the platform is left
                // where it is.
                if (building != null) {
                    building.transform.position = startPos;
                }
            }
        }

        /// <summary>
        /// The timer is started only once the effect prefab has loaded. The instance is destroyed
        /// after the first particle system's main duration.
        /// </summary>
        public void PlayUpgradeComplete() {
            PromiseTimer promiseTimer = new PromiseTimer();
            _vfxProvider.BuildingUpgradeComplete().Done(upgradeEffect => {
                promiseTimer.Run();
                GameObject upgradeEffectGO = Instantiate(upgradeEffect, transform);
                ParticleSystem particleSystem = upgradeEffectGO.GetComponentInChildren<ParticleSystem>();
                particleSystem.Play();
                promiseTimer
                    .WaitFor(particleSystem.main.duration).Then(() => {
                        promiseTimer.Stop();
                    }).Done(() => {
                        _destroyer.Destroy(upgradeEffectGO);
                    });;
            });
        }

        #endregion

        #region Signal Handlers

        /// <summary>
        /// Reacts only when both the tile coordinates and the parcel match this building. The
        /// parcel's grid cell is then marked usable again, the handler removes itself, and the
        /// object is destroyed. Each step has its own try block, so a failure in one does not skip
        /// the others.
        /// </summary>
        protected void OnBuildingDeleted(int tileIdX, int tileIdY, int parcelId) {
            Vector2 location = new Vector2(tileIdX, tileIdY);
            if (Entity.Location == location && parcelId == _parcelID) {
                try {
                    // The parcel id is converted to a cell position in the tile grid, which is
                    // then used to index TileGrid.grid.
                    GridPosition gridPos = GridPositionExtensions.LotIdToGridPosition((uint) parcelId, 80u);
                    if (_map.TryGetTile(location, out IMapTile mapTile)) {
                        mapTile.TileGrid.grid[gridPos.X, gridPos.Y].isUsable = true;
                    }
                }
                catch (Exception e) {
                    Log.Exception(e.Message, "MapBuilding.PlayerBuildingsProviderONBuildingDeleted() Set grid pos usable failed");
                }

                try {
                    _playerBuildingsProvider.OnBuildingDeleted -= OnBuildingDeleted;
                }
                catch (Exception) {
                }

                try {
                    if (gameObject != null) {
                        _destroyer.Destroy(gameObject);
                    }
                }
                catch (Exception) {
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The coordinates passed in are not used; ShouldHide reads the location service's current
        /// player coordinates instead.
        /// </summary>
        protected virtual void CheckIfShouldHide(Vector2 playerCoords) {
            gameObject.SetActive(ShouldHide());
        }       

        /// <summary>
        /// Removes the location and building-deletion handlers so events do not reach a destroyed
        /// object. Exceptions from each removal are swallowed, so a failure in one does not stop
        /// the other.
        /// </summary>
        private void OnDestroy() {
            try {
                _locationManager.onOriginSet -= CheckIfShouldHide;
                _locationManager.onLocationChanged -= CheckIfShouldHide;
                
            }
            catch (Exception) {
            }

            try {
                _playerBuildingsProvider.OnBuildingDeleted -= OnBuildingDeleted;
            }
            catch (Exception) {
            }
        }
        #endregion
    }
}
