/*
 * Lets the player pick a parcel of map land near their GPS position and buy it.
 * CreateGridSelections turns the player's coordinates into a map tile and grid node, and gathers
 * the usable nodes in the 5x5 block around that node through AddSelectableNode, which reaches into
 * neighbouring tiles at grid edges. Once the tile grid has checked them, it spawns a price
 * selector for each node. Clicking a selector stores the chosen tile and node and raises
 * OnTileSelected. ConfirmPurchase then checks that the player can afford the cached parcel price
 * and asks the building provider to create OutpostToBuild there. RemoveAllNodeSelectors tears the
 * selectors down, and each path that finds no claimable land puts the mapping state back to
 * Default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Log = Ixnovio.Common.Log;
using Node = Ixnovio.Grid.Node;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class TiledLandClaimer : MonoBehaviour, ILandClaimer
    {
        [Header("Prefabs")]
        public GameObject nodeSelectorPrefab;

        MappingStateSignal _mappingStateSignal;
        IMapper _map;
        MapCamera _mapCamera;
        ILocationService _locationManager;
        ITileEntityProvider _towerProvider;
        IPlayerBuildingsProvider _playerBuildingsProvider;
        ParcelPriceViewModel.Factory _parcelPriceViewModelFactory;
        IPlayerInventory _playerInventory;
        ICountLerpController _countLerpController;
        IMapBuildingProvider _mapBuildingProvider;
        IDialogService _dialogService;

        /// <summary>
        /// Set by a selector's click listener and read by ConfirmPurchase's callback;
        /// RemoveAllNodeSelectors does not reset it, so it keeps the last clicked tile.
        /// </summary>
        IMapTile _selectedTile;
        Node _selectedNode;
        /// <summary>
        /// Selector object spawned for each node; RemoveAllNodeSelectors destroys these. Adding a
        /// node that is already a key throws, and CreateGridSelections' per-node catch logs that.
        /// </summary>
        Dictionary<Node, GameObject> nodeSelectors = new Dictionary<Node, GameObject>();
        /// <summary>
        /// Usable nodes collected by AddSelectableNode. Only RemoveAllNodeSelectors empties it, so
        /// nodes from an earlier CreateGridSelections stay here until that runs.
        /// </summary>
        List<Node> selectableNodes = new List<Node>();
        /// <summary>
        /// View models whose selectors get the OnTileSelected click listener in SetSelectedNode.
        /// </summary>
        List<ParcelPriceViewModel> parcelPriceViewModels = new List<ParcelPriceViewModel>();
        /// <summary>
        /// Price of one parcel. It is an empty Resource until Start's fetch or a vacancy-cost
        /// change replaces it, and both the selector labels and ConfirmPurchase's affordability
        /// check read it.
        /// </summary>
        Resource _parcelPrice = new Resource();
        SelectNodeSignal _selectNodeSignal;

        public BuildingTypeEnum BuildingType { get; set; }
        public event TileSelectedEventHandler OnTileSelected;
        public event RemoveAllNodeSelectorsEventHandler OnRemoveAllNodeSelectors;

        [Inject]
        void Initialize(IMapper map, ILocationService locationManager, MappingStateSignal mappingStateSignal, ITileEntityProvider towerProvider, MapCamera mapCamera, ParcelPriceViewModel.Factory parcelPriceViewModelFactory, IDialogService dialogService, IPlayerBuildingsProvider playerBuildingsProvider, IPlayerInventory playerInventory, ICountLerpController countLerpController, SelectNodeSignal selectNodeSignal, IMapBuildingProvider mapBuildingProvider)
        {
            _map = map;
            _locationManager = locationManager;
            _mappingStateSignal = mappingStateSignal;
            _towerProvider = towerProvider;
            _mapCamera = mapCamera;
            _parcelPriceViewModelFactory = parcelPriceViewModelFactory;
            _dialogService = dialogService;
            _playerBuildingsProvider = playerBuildingsProvider;
            _selectNodeSignal = selectNodeSignal;
            _playerInventory = playerInventory;
            // Keeps _parcelPrice current after the initial value that Start fetches.
            _playerBuildingsProvider.OnVacancyCostChange += PlayerBuildingsProviderOnVacancyCostChange;
            _countLerpController = countLerpController;
            _mapBuildingProvider = mapBuildingProvider;
        }

        public BuildingTypeEntry OutpostToBuild { get; set; }

        void PlayerBuildingsProviderOnVacancyCostChange(Resource newVacancyCost)
        {
            _parcelPrice = newVacancyCost;
        }

        void Start()
        {
            // Loads the initial parcel price. A failure is only logged, which leaves the previous
            // value in place.
            _playerBuildingsProvider.GetVacancyCost().Done(cost =>
            {
                _parcelPrice = cost;

            }, ex =>
            {
                Debug.Log(ex.ToString());
            });
        }

        /// <summary>
        /// Creates selection available for land based on location and area available
        /// </summary>
        /// <remarks>
        /// Creates a 5x5 grid of nodes around the player and displays available
        /// land within it. Selecting the land marks that node as the one to claim.
        /// </remarks>
        public void CreateGridSelections()
        {
            // Player position in the space that FindNodeFromPosition expects, used below to find
            // the node the player stands on.
            var playerPosition = CIGPSEncoder.GPSToUCS(_locationManager.PlayerCoordinates);

            // Two-step lookup: the player's latitude and longitude become Mercator meters, then a
            // tile coordinate at the location service's current zoom.
            var mercatorCoordinate = CIGM.LatLonToMeters(_locationManager.PlayerCoordinates.x, _locationManager.PlayerCoordinates.y);
            var mapTileCoordinate = Conversions.MetersToTile(new Vector2d(mercatorCoordinate.x, mercatorCoordinate.y), _locationManager.Zoom);
            IMapTile curTile;

            if (_map.TryGetTile(mapTileCoordinate, out curTile))
            {
                Node curNode;
                // Tile grids are built on first use, before any node lookup; AddSelectableNode
                // does the same for neighbouring tiles.
                if (curTile.TileGrid.grid == null)
                {
                    curTile.TileGrid.CreateGrid(new Vector2(80, 80), false);
                }

                try
                {
                    // Any exception here ends the claim at once: Default fires straight away,
                    // without the one-update delay used on the other failure paths.
                    curNode = curTile.TileGrid.FindNodeFromPosition(playerPosition);
                }
                catch (Exception)
                {
                    _mappingStateSignal.Fire(MappingState.Default);
                    _dialogService.DisplayAlert(string.Empty, "You cannot claim land here!", false);
                    return;
                }

                // Width of one node, later used as the selector's starting scale.
                var nodeSize = curNode.bounds.size.x;

                var curNodeGridPos = (Vector2)curNode.gridSpot;

                // Create selectable node for 5x5 grid centered around the player
                const int buffer = 2;
                var failed = false;
                // Walks rows z and columns x from centre-2 to centre+2, which is 25 cells. For a
                // centre at (10,10) both run 8..12. For a centre at (0,5), x values -2 and -1 fall
                // off the grid and AddSelectableNode looks them up in the tile to the left.
                for (int z = (int)curNodeGridPos.y - buffer; z <= curNodeGridPos.y + buffer; ++z)
                {
                    for (var x = (int)curNodeGridPos.x - buffer; x <= curNodeGridPos.x + buffer; ++x)
                    {
                        try
                        {
                            AddSelectableNode(curTile, curNode, nodeSize, x, z);
                        }
                        catch (Exception e)
                        {
                            // A single cell that throws, such as one whose neighbouring tile is
                            // not loaded, marks the whole selection as failed after the loop.
                            // Nodes already added stay in selectableNodes.
                            Log.Exception(e.Message, "LandClaimer.CreateGridSelections.AddSelectableNode failed!");
                            failed = true;
                        }
                    }
                }

                if (failed)
                {
                    //Display message for playability of getting failing 5x5 node selections.
                    var timer = new PromiseTimer().Run();

                    // Default fires only once the timer has counted at least one update, so the
                    // alert below is raised first and the state change follows on a later update.
                    // The timer is stopped when the wait ends.
                    timer.WaitUntil(timeData =>
                    {
                        // return true if the promise should continue
                        return timeData.elapsedUpdates >= 1;
                    }).Then(() =>
                    {
                        timer.Stop();
                    }).Done(() =>
                    {
                        _mappingStateSignal.Fire(MappingState.Default);
                    });

                    _dialogService.DisplayAlert("Invalid Area", "Cannot claim land here!", false);
                    return;
                }

                // Despite its name, this holds the usable nodes themselves; they are passed on to
                // the tile grid to check.
                var usableCount = selectableNodes.Where(n => n.isUsable).ToList();
                if (usableCount.Count > 0)
                {
                    // Selectors are built only after NodesUsable resolves.
                    curTile.TileGrid.NodesUsable(usableCount, false).Done(() =>
                    {
                        // Snaps the camera yaw to the nearest multiple of 90°; for example, 130/90
                        // = 1.44 rounds to 1, giving 90°. Every selector and the claiming camera
                        // share this heading.
                        var direction = Mathf.Round(_mapCamera.transform.rotation.eulerAngles.y / 90) * 90;

                        // Filtered again after NodesUsable resolves, so only nodes still marked
                        // usable at that point get selectors.
                        var nodesList = selectableNodes.Where(n => n.isUsable).ToList();
                        if (nodesList.Count > 0)
                        {
                            foreach (var selectableNode in nodesList)
                            {
                                try
                                {
                                    var parcelPrice = _parcelPriceViewModelFactory.Create();
                                    parcelPriceViewModels.Add(parcelPrice);

                                    var selectorGo = parcelPrice.gameObject;
                                    // The node's position is mapped onto the XZ plane. The
                                    // selector is tilted 90° about X and turned to the snapped
                                    // camera heading.
                                    selectorGo.transform.SetPositionAndRotation(selectableNode.position.ToVector3xz(), Quaternion.Euler(new Vector3(90, direction, 0)));
                                    parcelPrice.ParcelPrice = _parcelPrice.ResourceValue;

                                    // This first click listener stores the clicked tile and node,
                                    // which ConfirmPurchase later reads. Each iteration captures
                                    // its own selectableNode.
                                    selectorGo.GetComponentInChildren<Button>().onClick.AddListener(() =>
                                    {
                                        _selectedTile = curTile;
                                        _selectedNode = selectableNode;
                                    });

                                    // Overwritten by SetNodeEffect when the selector appears.
                                    selectorGo.transform.localScale = Vector3.one * nodeSize;

                                    selectorGo.transform.SetParent(transform);

                                    //Figure out how far away from the center node it is
                                    var xDistanceFromCenter = Math.Abs(curNodeGridPos.x - selectableNode.gridSpot.X);
                                    // A node taken from a neighbouring tile carries that tile's
                                    // grid index, so a raw difference larger than buffer is
                                    // wrapped by the current grid's length. For example, with a
                                    // grid 50 wide, a centre at x=49 and a neighbour node at X=0:
                                    // |49-0| = 49, and |49-50| = 1.
                                    if (xDistanceFromCenter > buffer)
                                    {
                                        xDistanceFromCenter = Math.Abs(xDistanceFromCenter - curTile.TileGrid.grid.GetLength(0));
                                    }

                                    var yDistanceFromCenter = Math.Abs(curNodeGridPos.y - selectableNode.gridSpot.Y);
                                    if (yDistanceFromCenter > buffer)
                                    {
                                        yDistanceFromCenter = Math.Abs(yDistanceFromCenter - curTile.TileGrid.grid.GetLength(1));
                                    }
                                    // Chebyshev distance, so each square ring around the centre
                                    // shares a delay.
                                    var distance = Math.Max(yDistanceFromCenter, xDistanceFromCenter);

                                    // Ring 0 appears after 0.7 s, ring 1 after about 0.87 s and
                                    // ring 2 after about 1.03 s, so selectors pop in outward from
                                    // the player.
                                    var timeToPlace = distance / 6 + .7f;
                                    SetNodeEffect(selectorGo, timeToPlace);

                                    nodeSelectors.Add(selectableNode, selectorGo);

                                }
                                catch (Exception e)
                                {
                                    // A failure here skips only this node; the loop carries on
                                    // with the others.
                                    Log.Exception(e.Message, "TiledLandClaimer.CreateGridSelections");
                                }
                            }

                            // Centres the claiming camera on the player's node, using the heading
                            // the selectors were turned to.
                            _mapCamera.StartClaimingLand(curNode.position, direction);

                            // Runs after all selectors exist, so every view model in
                            // parcelPriceViewModels gets the second listener.
                            SetSelectedNode();
                        }
                        else
                        {

                            // No node stayed usable after the grid check: the same deferred reset
                            // to Default as the failed path, with its own alert.
                            var timer = new PromiseTimer().Run();

                            timer.WaitUntil(timeData =>
                            {
                                // return true if the promise should continue
                                return timeData.elapsedUpdates >= 1;
                            }).Then(() =>
                            {
                                timer.Stop();
                            }).Done(() =>
                            {
                                _mappingStateSignal.Fire(MappingState.Default);
                            });

                            _dialogService.DisplayAlert(string.Empty, "Sorry! No available land here!", false);
                        }
                    });
                }
                else
                {
                    // None of the 25 cells had a usable node.
                    var timer = new PromiseTimer().Run();

                    timer.WaitUntil(timeData =>
                    {
                        // return true if the promise should continue
                        return timeData.elapsedUpdates >= 1;
                    }).Then(() =>
                    {
                        timer.Stop();
                    }).Done(() =>
                    {
                        _mappingStateSignal.Fire(MappingState.Default);
                    });

                    _dialogService.DisplayAlert(string.Empty, "Sorry! No available land here!", false);
                }
            }
            else
            {
                // No loaded tile lies under the player.
                var timer = new PromiseTimer().Run();

                timer.WaitUntil(timeData =>
                {
                    // return true if the promise should continue
                    return timeData.elapsedUpdates >= 1;
                }).Then(() =>
                {
                    timer.Stop();
                }).Done(() =>
                {
                    _mappingStateSignal.Fire(MappingState.Default);
                });

                _dialogService.DisplayAlert("Invalid Area", "Cannot claim land here!", false);
            }
        }

        /// <summary>
        /// Hides the selector, waits timeToPlace seconds, sets its scale to 2, starts CountTo with
        /// 2, 7.6 and 0.4, and then shows the selector. Every value CountTo reports is applied as a
        /// uniform scale.
        /// </summary>
        void SetNodeEffect(GameObject node, float timeToPlace)
        {
            node.SetActive(false);
            var setPromiseTimer = new PromiseTimer();
            setPromiseTimer.Run();

            setPromiseTimer.WaitFor(timeToPlace).Then(() =>
                                                      {
                                                          setPromiseTimer.Stop();
                                                      }).Done(() =>
                                                              {
                                                                  // Sets the starting scale before the lerp begins, so
                                                                  // the selector never shows at the nodeSize scale set
                                                                  // in CreateGridSelections.
                                                                  node.transform.localScale = new Vector3(2, 2, 2);
                                                                  _countLerpController.CountTo((val) =>
                                                                  {
                                                                      node.transform.localScale = new Vector3((float)val, (float)val, (float)val);
                                                                  }, 2, 7.6m, 0.4f);
                                                                  node.SetActive(true); });
        }
        /// <summary>
        /// Adds a second listener to each selector's button. It is added after the one that stores
        /// _selectedTile and _selectedNode, so by the time OnTileSelected is raised those fields
        /// hold the clicked node.
        /// </summary>
        void SetSelectedNode()
        {
            Debug.Log(parcelPriceViewModels);
            foreach (var vm in parcelPriceViewModels)
            {
                try
                {
                    // Passing true includes inactive children. SetNodeEffect has already
                    // deactivated every selector at this point, and the parameterless overload
                    // would skip them.
                    vm.gameObject.GetComponentInChildren<Button>(true).onClick.AddListener(() =>
                    {
                        vm.IsSelected = true;
                        _selectNodeSignal.Fire(vm);

                        OnTileSelected?.Invoke();
                    });
                }
                catch (Exception e)
                {
                    Log.Exception(e.Message, "TiledLandClaimer.SetSelectedNode");
                }
            }
        }

        /// <summary>
        /// Requires a selector to have been clicked first, so that _selectedTile and _selectedNode
        /// are set.
        /// </summary>
        public void ConfirmPurchase()
        {
            // The affordability check resolves asynchronously; the lines after this call run
            // before its callback does.
            _playerInventory.CanAfford(new Resource[]{ _parcelPrice }).Done((canAfford) =>
                                                                                          {
                                                // When the player can afford it, the selection is
                                                // first set from the chosen tile coordinate and node
                                                // cell. Once CreateBuilding resolves, it is replaced
                                                // with the created entity's location, parcel, name
                                                // and id.
                                                if (canAfford)
                                                {
                    // only one node can be selected at a time.
                    _mapBuildingProvider.SetSelected(new BaseInfo((int)_selectedTile.TileCoordinate.x, (int)_selectedTile.TileCoordinate.y, _selectedNode.Cell, true, "FakeName", "FakeID"));

                    _mapBuildingProvider.CreateBuilding(OutpostToBuild).Done(mapBuilding =>
                    {
                        _mapBuildingProvider.SetSelected(new BaseInfo((int)mapBuilding.Entity.Location.x, (int)mapBuilding.Entity.Location.y, (int)mapBuilding.Entity.ParcelId, true, mapBuilding.Entity.BuildingName, mapBuilding.Entity.EntityId));
                    }, (ex) =>
                    {
                        // A failed creation is only logged, with the tile and parcel; the player
                        // sees no dialog.
                        Log.Exception(string.Format("TowerProvider_ClaimLand() Failed for tile: {0},{1} parcel: {2}\n {3}, ", _selectedTile.TileCoordinate.x, _selectedTile.TileCoordinate.y, _selectedNode.Cell, ex.ToString()), "TiledLandClaimer ClaimLand() Failed");
                    });
                                                }
                else
                {
                    // The only outcome the player sees when the check returns false.
                    _dialogService.DisplayAlert(string.Empty, "You do not have enough gold to purchase this land!", false);
                }
            });
            // Runs straight away, without waiting for the check. The callback still works because
            // clearing selectors leaves _selectedTile and _selectedNode untouched.
            RemoveAllNodeSelectors();

            // Fired before the purchase check finishes; TutorialLandClaimer relies on firing its
            // own state after this call returns.
            _mappingStateSignal.Fire(MappingState.Default);
        }

        public void RemoveAllNodeSelectors()
        {
            // Subscribers are told before the selectors are destroyed. Each view model's
            // gameObject is one of the selectors destroyed here.
            OnRemoveAllNodeSelectors?.Invoke();
            foreach (var selector in nodeSelectors.Values)
            {
                Destroy(selector);
            }
            nodeSelectors.Clear();
            selectableNodes.Clear();
            parcelPriceViewModels.Clear();
        }

        /// <summary>
        /// Adds selectable nodes along a grid.
        /// </summary>
        /// <remarks>
        /// Checks the current tile's grid and, when the position lies
        /// outside of it, the grid of the neighbouring tile. Handles edge
        /// cases where a node is not on the current grid.
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the neighbouring tile holding the node does not exist.
        /// </exception>
        public void AddSelectableNode(IMapTile curTile, Node curNode, float nodeSize, int x, int y)
        {
            // In-range indices are read straight from the current tile's grid; unusable nodes are
            // skipped silently.
            if (x < curTile.TileGrid.grid.GetLength(0) && y < curTile.TileGrid.grid.GetLength(1) && x >= 0 && y >= 0)
            {
                if (curTile.TileGrid.grid[x, y].isUsable)
                {
                    selectableNodes.Add(curTile.TileGrid.grid[x, y]);

                }
            }
            else
            {
                IMapTile newTile;
                // Past the right edge, the node comes from the tile at TileCoordinate.x + 1, with
                // 80 subtracted from the index; for example, x=81 becomes 1.
                if (x >= curTile.TileGrid.grid.GetLength(0))
                {
                    if (_map.TryGetTile(new Vector2(curTile.TileCoordinate.x + 1, curTile.TileCoordinate.y), out newTile))
                    {
                        if (newTile.TileGrid.grid == null)
                        {
                            newTile.TileGrid.CreateGrid(new Vector2(80, 80), false);
                        }
                        // The row is also in range, so only the column is shifted.
                        if (y < newTile.TileGrid.grid.GetLength(1) && y >= 0)
                        {
                            //x more y 
                            if (newTile.TileGrid.grid[x - 80, y].isUsable)
                            {
                                selectableNodes.Add(newTile.TileGrid.grid[x - 80, y]);
                            }

                        }
                        else if (y >= newTile.TileGrid.grid.GetLength(1))
                        {
                            // Corner case beyond both ends: the tile at (x+1, y-1), with both
                            // indices reduced by 80.
                            IMapTile newTileY;
                            if (_map.TryGetTile(
                                    new Vector2(curTile.TileCoordinate.x + 1, curTile.TileCoordinate.y - 1),
                                    out newTileY))
                            {
                                if (newTileY.TileGrid.grid == null)
                                {
                                    newTileY.TileGrid.CreateGrid(new Vector2(80, 80), false);
                                }
                                //x more y more
                                if (newTileY.TileGrid.grid[x - 80, y - 80].isUsable)
                                {
                                    selectableNodes.Add(newTileY.TileGrid.grid[x - 80, y - 80]); 
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException("Cannot add selectable node here!");
                            }
                        }
                        else if (y < 0)
                        {
                            // Corner with negative y: the tile at (x+1, y+1), with y shifted up by
                            // 80; for example, y=-1 becomes 79.
                            IMapTile newTileY;
                            if (_map.TryGetTile(new Vector2(curTile.TileCoordinate.x + 1, curTile.TileCoordinate.y + 1), out newTileY))
                            {
                                if (newTileY.TileGrid.grid == null)
                                {
                                    newTileY.TileGrid.CreateGrid(new Vector2(80, 80), false);
                                }
                                //x more y less
                                if (newTileY.TileGrid.grid[x - 80, y + 80].isUsable)
                                {
                                    selectableNodes.Add(newTileY.TileGrid.grid[x - 80, y + 80]);
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException("Cannot add selectable node here!");
                            }
                        }
                    }
                    else
                    {
                        // A missing neighbour throws. CreateGridSelections catches this and
                        // abandons the whole 5x5 selection.
                        throw new InvalidOperationException("Cannot add selectable node here!");
                    }
                }
                else if (x < 0)
                {

                    // Past the left edge, the node comes from the tile at TileCoordinate.x - 1,
                    // with 80 added to the index; for example, x=-2 becomes 78.
                    if (_map.TryGetTile(new Vector2(curTile.TileCoordinate.x - 1, curTile.TileCoordinate.y), out newTile))
                    {
                        if (newTile.TileGrid.grid == null)
                        {
                            newTile.TileGrid.CreateGrid(new Vector2(80, 80), false);
                        }
                        if (y < newTile.TileGrid.grid.GetLength(1) && y >= 0)
                        {
                            //x less y
                            if (newTile.TileGrid.grid[x + 80, y].isUsable)
                            {
                                selectableNodes.Add(newTile.TileGrid.grid[x + 80, y]);
                            }

                        }
                        else if (y >= newTile.TileGrid.grid.GetLength(1))
                        {
                            IMapTile newTileY;
                            if (_map.TryGetTile(
                                    new Vector2(curTile.TileCoordinate.x - 1, curTile.TileCoordinate.y - 1),
                                    out newTileY))
                            {
                                if (newTileY.TileGrid.grid == null)
                                {
                                    newTileY.TileGrid.CreateGrid(new Vector2(80, 80), false);
                                }
                                //x less y more
                                if (newTileY.TileGrid.grid[x + 80, y - 80].isUsable)
                                {
                                    selectableNodes.Add(newTileY.TileGrid.grid[x + 80, y - 80]);
                                    
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException("Cannot add selectable node here!");
                            }
                        }
                        else if (y < 0)
                        {
                            IMapTile newTileY;
                            if (_map.TryGetTile(
                                    new Vector2(curTile.TileCoordinate.x - 1, curTile.TileCoordinate.y + 1),
                                    out newTileY))
                            {
                                if (newTileY.TileGrid.grid == null)
                                {
                                    newTileY.TileGrid.CreateGrid(new Vector2(80, 80), false);
                                }
                                //x less y less
                                if (newTileY.TileGrid.grid[x + 80, y + 80].isUsable)
                                {
                                    selectableNodes.Add(newTileY.TileGrid.grid[x + 80, y + 80]);
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException("Cannot add selectable node here!");
                            }
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Cannot add selectable node here!");
                    }
                }

                // Runs after the x branch for every out-of-range case, corners included. For a
                // corner, the x bounds check below skips the add, but a missing tile above or
                // below still throws.
                if (y >= curTile.TileGrid.grid.GetLength(1))
                {
                    IMapTile newTileY;
                    // Grid y beyond the end maps to the tile whose y coordinate is one lower, with
                    // the index reduced by 80.
                    if (_map.TryGetTile(new Vector2(curTile.TileCoordinate.x, curTile.TileCoordinate.y - 1), out newTileY))
                    {
                        if (newTileY.TileGrid.grid == null)
                        {
                            newTileY.TileGrid.CreateGrid(new Vector2(80, 80), false);
                        }
                        if (x < newTileY.TileGrid.grid.GetLength(0) && x >= 0)
                        {
                            //y more x
                            if (newTileY.TileGrid.grid[x, y - 80].isUsable)
                            {
                                selectableNodes.Add(newTileY.TileGrid.grid[x, y - 80]);
                            }
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Cannot add selectable node here!");
                    }
                }
                else if (y < 0)
                {
                    IMapTile newTileY;
                    // Negative grid y maps to the tile whose y coordinate is one higher, with the
                    // index raised by 80.
                    if (_map.TryGetTile(new Vector2(curTile.TileCoordinate.x, curTile.TileCoordinate.y + 1), out newTileY))
                    {
                        if (newTileY.TileGrid.grid == null)
                        {
                            newTileY.TileGrid.CreateGrid(new Vector2(80, 80), false);
                        }
                        if (x < newTileY.TileGrid.grid.GetLength(0) && x >= 0)
                        {
                            //y less x
                            if (newTileY.TileGrid.grid[x, y + 80].isUsable)
                            {
                                selectableNodes.Add(newTileY.TileGrid.grid[x, y + 80]);
                            }
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Cannot add selectable node here!");
                    }
                }
            }
        }
    }
}
