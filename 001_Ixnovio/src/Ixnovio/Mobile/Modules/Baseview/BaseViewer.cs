/*
 * Displays a base as a grid of clickable tile outlines and keeps one controller for each parcel
 * building on it. Initialize chains the stages: on the first call it builds the tile grid and
 * outlines, then loads the base, its building types and the build menu, creates the building
 * controllers and waits until each reports IsSetup, and last colours the outlines from the centre
 * tower's skin. Later calls reuse the grid and outlines and only reload the base. GridOutlines and
 * _tileGrid are set only inside Initialize, so the position queries depend on it having run.
 * BaseViewerCreator re-injects the same viewer to switch between the tutorial and regular base
 * providers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.StateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using RSG;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BaseViewer : MonoBehaviour, IBaseViewer
    {
        [Header("Prefabs")]
        public GameObject NodeOutline;

        [Header("Scene References")]
        [SerializeField]
        private Transform _ground;
        public Transform Ground
        {
            get
            {
                return _ground;
            }
        }

        /// <summary>
        /// Positions are valid when X and Y each lie between 0 and 31, as enforced by
        /// IsGridPositionsUsable.
        /// </summary>
        private Ixnovio.Grid.GridPosition _maxGridPosition = new Ixnovio.Grid.GridPosition(32, 32);
        public Ixnovio.Mobile.StateMachine.IStateMachineBase ModuleStateMachine { get; private set; }
        public Dictionary<Ixnovio.Grid.GridPosition, GameObject> GridOutlines { get; private set; }
        public Ixnovio.Grid.GridPosition MaxGridPosition => _maxGridPosition;
        /// <summary>
        /// Lazily filtered, so each enumeration reflects the list as it is then and skips
        /// controllers whose ParcelBuilding is null.
        /// </summary>
        public IEnumerable<IBaseBuildingController> BaseBuildingControllers => _buildingControllers.AsReadOnly().Where(bc => bc.ParcelBuilding != null);

        private IBaseProvider _baseProvider;
        private IBuildingTypeProvider _buildingTypeProvider;
        private BaseBuildingControllerFactory _baseBuildingControllerFactory;
        private OnBaseNodeClicked _onBaseNodeClickedSignal;
        private OnHoverOverNodeSignal _onHoverOverNodeSignal;
        private OnBaseNodePointerDownSignal _onBaseNodePointerDownSignal;
        private BuildMenuViewModel _buildMenuViewModel;
        private LoadingScreenViewModel _loadingScreenViewModel;

        /// <summary>
        /// Zenject calls this on construction, and BaseViewerCreator calls it again with a
        /// different IBaseProvider, so every field is reassigned on each call.
        /// </summary>
        [Inject]
        public void Inject(IStateMachineBase stateMachineBase, OnBaseNodeClicked onBaseNodeClicked, OnHoverOverNodeSignal onHoverOverNodeSignal, IBaseProvider baseProvider, BuildMenuViewModel buildMenuViewModel, BaseBuildingControllerFactory baseBuildingControllerFactory, IBuildingTypeProvider buildingTypeProvider, OnBaseNodePointerDownSignal onBaseNodePointerDownSignal, LoadingScreenViewModel loadingScreenViewModel)
        {
            ModuleStateMachine = stateMachineBase;
            _onBaseNodeClickedSignal = onBaseNodeClicked;
            _onHoverOverNodeSignal = onHoverOverNodeSignal;
            _baseProvider = baseProvider;
            _buildMenuViewModel = buildMenuViewModel;
            _baseBuildingControllerFactory = baseBuildingControllerFactory;
            _buildingTypeProvider = buildingTypeProvider;
            _onBaseNodePointerDownSignal = onBaseNodePointerDownSignal;
            _loadingScreenViewModel = loadingScreenViewModel;
        }

        [Header("Grid Outline")]
        [SerializeField]
        private Material _gridOutlineMaterialOne;

        [SerializeField]
        private Material _gridOutlineMaterialTwo;

        /// <summary>
        /// Fails fast because SetGridOutlineTheme writes colours into both materials and
        /// CreateGridOutline assigns them to tiles.
        /// </summary>
        private void Awake()
        {
            if (_gridOutlineMaterialOne == null || _gridOutlineMaterialTwo == null)
                throw new MissingFieldException("Both _gridOutlineMaterialOne and _gridOutlineMaterialTwo must be set in the inspector!");
        }

        /// <summary>
        /// Holds every created controller, including ones whose ParcelBuilding has become null, so
        /// the queries below filter on ParcelBuilding.
        /// </summary>
        private List<IBaseBuildingController> _buildingControllers = new List<IBaseBuildingController>();
        private TileGrid _tileGrid;

        /// <summary>
        /// Progress on the first call is 0.2 once the grid exists, then the base's progress is
        /// scaled into 0.2 to 1; for example, a base progress of 0.5 reports 0.2 + 0.4 = 0.6.
        /// </summary>
        public IPromise Initialize()
        {
            var initializePromise = new Promise();
            _buildingControllers.Clear();
            if (_tileGrid == null)
            {
                // A square area centred on the world origin, from -106.66 to 106.67 on both axes,
                // which TileGrid divides into nodes.
                var viewerSize = new Rect(new Vector2(-106.66f, -106.66f), new Vector2(213.33f, 213.33f));
                _tileGrid = new TileGrid(viewerSize);
                _tileGrid.CreateGrid(MaxGridPosition, false).Done(() =>
                {
                    initializePromise.ReportProgress(0.2f);
                    // The outlines are built only after the grid promise resolves, because they
                    // iterate _tileGrid.grid.
                    GridOutlines = CreateGridOutline();
                    InitializeBase()
                        .Progress(initializeBaseProgress => { initializePromise.ReportProgress(0.2f + (initializeBaseProgress * 0.8f)); })
                        .Then(() =>
                        {
                            // The centre tower's skin chooses the outline colours; without a
                            // centre tower the whole Initialize promise is rejected.
                            var gridTheme = _baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(b => b.ParcelBuildingType == Communication.Protobuf.ParcelBuildingTypeEnum.CenterTower);
                            if (gridTheme == null)
                                return Promise.Rejected(new Exception("No Exception Found!"));
                            
                            SetGridOutlineTheme(gridTheme.ParcelBuildingSkin);
                            return Promise.Resolved();
                        })
                        .Finally(() =>
                        {
                            // Finally runs on success and on failure, so progress reaches 1 either
                            // way before the promise settles.
                            initializePromise.ReportProgress(1f);
                        })
                        .Done(() =>
                        {
                            initializePromise.Resolve();
                        }, (ex) =>
                        {
                            initializePromise.Reject(ex);
                        });
                });
            }
            else
            {
                // The grid and outlines already exist, so InitializeBase's progress is forwarded
                // unscaled.
                InitializeBase()
                    .Progress(initializeBaseProgress => { initializePromise.ReportProgress(initializeBaseProgress); })
                    .Then(() =>
                    {
                        var gridTheme = _baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(b => b.ParcelBuildingType == Communication.Protobuf.ParcelBuildingTypeEnum.CenterTower);
                        SetGridOutlineTheme(gridTheme.ParcelBuildingSkin);
                    })
                    .Finally(() =>
                    {
                        initializePromise.ReportProgress(1f);
                    })
                    .Done(() =>
                    {
                        initializePromise.Resolve();
                    }, (ex) =>
                    {
                        initializePromise.Reject(ex);
                    });
            }

            return initializePromise;
        }

        /// <summary>
        /// Removes the buildings but leaves the outline grid under NodeGridParent in place, which
        /// the next Initialize reuses.
        /// </summary>
        public void Deinitialize()
        {
            // ReferenceEquals rules out a true null, and Equals(null) also catches a Unity object
            // that has been destroyed but is still referenced.
            foreach (var buildingController in _buildingControllers
                .Where(bc => bc.ParcelBuilding != null && !ReferenceEquals(bc, null) && !bc.Equals(null)))
            {
                buildingController.RemoveBuilding();
            }
            _buildingControllers.Clear();

            Transform buildingParent = Ground.Find("BuildingParent");
            if (buildingParent != null)
            {
                foreach (Transform child in buildingParent)
                {
                    // Destroy is deferred to the end of the frame, so removing children while
                    // iterating buildingParent does not disturb the loop.
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// After adding the controller, the matching building type's CurrentBuildingCount is
        /// recounted from all live controllers of that type; with two of a type already present,
        /// adding a third sets it to 3.
        /// </summary>
        public void AddBuilding(ParcelBuilding parcelBuilding)
        {
            try
            {
                var baseBuildingController = _baseBuildingControllerFactory.Create(parcelBuilding);
                _buildingControllers.Add(baseBuildingController);

                var buildingType = _buildingTypeProvider.BuildingTypes.FirstOrDefault(bt => bt.ParcelBuildingType == parcelBuilding.ParcelBuildingType);
                if (buildingType != null)
                {
                    buildingType.CurrentBuildingCount = _buildingControllers
                        .Count(bc => bc.ParcelBuilding != null && bc.ParcelBuilding.ParcelBuildingType ==
                                     parcelBuilding.ParcelBuildingType);
                }
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, so one failing building does not stop
                // SetupBuildings from adding the rest.
                Log.Exception(e.Message, "BaseViewer.AddBuilding()");
            }


        }

        public bool TryGetBaseBuildingController(Ixnovio.Grid.GridPosition gridPositon, out IBaseBuildingController baseBuildingController)
        {
            // Returns the first live controller whose occupied positions include the position, so
            // with overlapping footprints the earlier-added one wins.
            var buildingController = _buildingControllers.FirstOrDefault(bc => bc.ParcelBuilding != null && bc.OccupiedGridPositions.Contains(gridPositon));
            if (buildingController != null)
            {
                baseBuildingController = buildingController;
                return true;
            }
            baseBuildingController = null;
            return false;
        }

        public Vector3 WorldPosFromGridPos(Ixnovio.Grid.GridPosition gridPosition)
        {
            GameObject node;
            if (GridOutlines.TryGetValue(gridPosition, out node))
            {
                // TransformVector applies the parent's rotation and scale but not its position, so
                // the result is the node's offset from NodeGridParent's origin.
                return node.transform.parent.TransformVector(node.transform.localPosition);
            }
            else
            {
                // An unknown position yields the zero vector, which cannot be told apart from a
                // real result at the origin.
                return new Vector3(0f, 0f, 0f);
            }
        }

        public GridPosition GridPosFromWorldPos(Vector3 worldPos)
        {
            // Delegates to the tile grid's lookup and returns the found node's gridSpot.
            return _tileGrid.FindNodeFromPosition(worldPos).gridSpot;
        }

        /// <summary>
        /// True only when no live building occupies any of the positions and each one lies within 0
        /// to MaxGridPosition - 1; for example, (31, 0) passes if free and (32, 0) fails. An empty
        /// call returns true.
        /// </summary>
        public bool IsGridPositionsUsable(params Ixnovio.Grid.GridPosition[] gridPositions)
        {
            var gridPositionsAsList = gridPositions.ToList();
            return !_buildingControllers
                    .Where(bc => bc.ParcelBuilding != null)
                    .SelectMany(bc => bc.OccupiedGridPositions)
                    .Any(gp => gridPositionsAsList.Contains(gp))
                && !gridPositionsAsList
                    .Any(gp => gp.X < 0 || gp.Y < 0 || gp.X >= MaxGridPosition.X || gp.Y >= MaxGridPosition.Y);
        }

        /// <summary>
        /// Each stage fills a quarter of the progress: base loading 0 to 0.25, building types 0.25
        /// to 0.5, build menu 0.5 to 0.75, controller setup 0.75 to 1. A building-type progress of
        /// 0.4 reports 0.25 + 0.1 = 0.35.
        /// </summary>
        private IPromise InitializeBase()
        {
            var initializeBasePromise = new Promise();
            var buildingControllerPromiseTimer = new PromiseTimer();
            _baseProvider.InitializeBase()
                .Progress(initializeBaseProgress =>
                {
                    initializeBasePromise.ReportProgress(initializeBaseProgress * 0.25f);
                })
                .Then(newBase =>
                {
                    // Building types are initialised from the just-loaded base, so this step must
                    // follow the base provider's load.
                    return _buildingTypeProvider.InitializeBuildingTypes(_baseProvider.LoadedBaseInfo, _baseProvider.LoadedBase.ParcelBuildingTypeEntries);
                })
                .Progress(buildingTypesProgress =>
                {
                    initializeBasePromise.ReportProgress(0.25f + buildingTypesProgress * 0.25f);
                })
                .Then((buildingTypes) =>
                {
                    return _buildMenuViewModel.SetupPossibleEntries();
                })
                .Progress(buildMenuEntriesProgress =>
                {
                    initializeBasePromise.ReportProgress(0.5f + buildMenuEntriesProgress * 0.25f);
                })
                .Then(() =>
                {
                    // Runs after the building types exist, because AddBuilding updates their
                    // CurrentBuildingCount.
                    SetupBuildings();
                })
                .Then(() =>
                {
                    // The timer is started before the wait below and stopped once every controller
                    // is set up.
                    buildingControllerPromiseTimer.Run();
                })
                .Then(() =>
                {
                    // Polled until each controller reports IsSetup; with 3 of 4 set up it reports
                    // 0.75 + 0.75 * 0.25 = 0.9375. With no controllers the condition 0 >= 0 holds
                    // at once.
                    return buildingControllerPromiseTimer.WaitUntil((timeData) =>
                    {
                        var buildingControllerCount = _buildingControllers.Count;
                        var buildingControllersSetupCount = _buildingControllers.Count(bc => bc.IsSetup);
                        var buildingControllersSetupProgress = (float)buildingControllersSetupCount / (float)buildingControllerCount;
                        initializeBasePromise.ReportProgress(0.75f + buildingControllersSetupProgress * 0.25f);
                        return buildingControllersSetupCount >= buildingControllerCount;
                    });
                })
                .Then(() =>
                {
                    buildingControllerPromiseTimer.Stop();
                })
                .Finally(() =>
                {
                    initializeBasePromise.ReportProgress(1f);
                })
                .Done(() =>
                {
                    initializeBasePromise.Resolve();
                }, ex =>
                {
                    // Logged here and also passed on, so the caller of Initialize sees the same
                    // rejection.
                    Log.Exception(ex.Message, "Couldnt InitializeBase! BaseView.InitializeBase()");
                    initializeBasePromise.Reject(ex);
                });

            return initializeBasePromise;
        }

        private void SetupBuildings()
        {
            // Creates one controller for each entry in the loaded base's ParcelBuildings.
            foreach (var parcelBuilding in _baseProvider.LoadedBase.ParcelBuildings)
            {
                AddBuilding(parcelBuilding.Value);
            }
        }

        /// <summary>
        /// Sets the top and side colours of the two materials used for the alternating tile
        /// pattern.
        /// </summary>
        private void SetGridOutlineTheme(Communication.Protobuf.BuildingSkinEnum parcelBuildingSkinEnum)
        {
            Color firstColor, secondColor;

            switch (parcelBuildingSkinEnum)
            {
                case Communication.Protobuf.BuildingSkinEnum.Barbarian:
                    ColorUtility.TryParseHtmlString("#A99CA5FF", out firstColor);
                    ColorUtility.TryParseHtmlString("#8D818DFF", out secondColor);
                    break;
                case Communication.Protobuf.BuildingSkinEnum.Default:
                // Any skin other than Barbarian, including unknown values, falls back to the
                // default (nature) colours.
                default:
                    ColorUtility.TryParseHtmlString("#7DB05DFF", out firstColor);
                    ColorUtility.TryParseHtmlString("#63A25FFF", out secondColor);
                    break;
            }

            // Each side colour is its top colour with 0.2 taken from every channel, for example a
            // channel of 0.5 becomes 0.3, with alpha fixed at 1.
            Color firstSideColor = new Color(firstColor.r - 0.2f, firstColor.g - 0.2f, firstColor.b - 0.2f, 1);
            Color secondSideColor = new Color(secondColor.r - 0.2f, secondColor.g - 0.2f, secondColor.b - 0.2f, 1);

            _gridOutlineMaterialOne.SetColor("_TopColor", firstColor);
            _gridOutlineMaterialOne.SetColor("_SideColor", firstSideColor);
            _gridOutlineMaterialTwo.SetColor("_TopColor", secondColor);
            _gridOutlineMaterialTwo.SetColor("_SideColor", secondSideColor);
        }

        /// <summary>
        /// Instantiates one NodeOutline per grid node under a new NodeGridParent below Ground,
        /// keyed by the node's gridSpot, alternating the two materials. Each tile's EventTrigger
        /// gets pointer-up, pointer-enter and pointer-down entries that fire the matching signals.
        /// The prefab must contain an EventTrigger in its children, since triggers are added to it
        /// without a check.
        /// </summary>
        private Dictionary<Ixnovio.Grid.GridPosition, GameObject> CreateGridOutline()
        {
            var grid = new Dictionary<Ixnovio.Grid.GridPosition, GameObject>();
            var invertColor = false;
            var nodeCount = 0;
            GameObject nodeGridParent = new GameObject("NodeGridParent");
            nodeGridParent.transform.SetParent(Ground);
            // foreach over a multidimensional array visits elements with the last index changing
            // fastest.
            foreach (var curNode in _tileGrid.grid)
            {
                nodeCount++;
                GameObject node = Instantiate(NodeOutline, transform);
                node.transform.localScale = Vector3.one * _tileGrid.nodeSize;
                // The same flag that picks the material also picks the value passed to
                // ToVector3xz, so the two alternating colours differ in that value as well.
                node.transform.position = curNode.position.ToVector3xz(invertColor ? 0.15f : 0.05f);
                node.transform.SetParent(nodeGridParent.transform);

                grid.Add(curNode.gridSpot, node);
                var useMaterial = invertColor ? _gridOutlineMaterialOne : _gridOutlineMaterialTwo;

                var renderer = node.GetComponentInChildren<Renderer>();
                if (renderer != null)
                    renderer.material = useMaterial;

                var eventTrigger = node.GetComponentInChildren<EventTrigger>();

                EventTrigger.Entry clickEntry = new EventTrigger.Entry();
                clickEntry.eventID = EventTriggerType.PointerUp;
                // Since C# 5 each foreach iteration has its own curNode, so every listener fires
                // the node it was created for.
                clickEntry.callback.AddListener((data) => { _onBaseNodeClickedSignal.Fire(curNode.gridSpot); });
                eventTrigger.triggers.Add(clickEntry);
                EventTrigger.Entry pointerEnterEntry = new EventTrigger.Entry();

                pointerEnterEntry.eventID = EventTriggerType.PointerEnter;
                pointerEnterEntry.callback.AddListener((data) => { _onHoverOverNodeSignal.Fire(curNode); });
                eventTrigger.triggers.Add(pointerEnterEntry);

                EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
                pointerDownEntry.eventID = EventTriggerType.PointerDown;
                pointerDownEntry.callback.AddListener((data) => { _onBaseNodePointerDownSignal.Fire(curNode.gridSpot); });
                eventTrigger.triggers.Add(pointerDownEntry);

                // The flip is skipped at every GetLength(0)-th node, so each run starts with the
                // flag the previous run ended on; with runs of 4 the flags go F, T, F, T and then
                // T, F, T, F.
                if (nodeCount % _tileGrid.grid.GetLength(0) != 0)
                    invertColor = !invertColor;
            }

            return grid;
        }
    }

    /// <summary>
    /// Switches the single IBaseViewer between the tutorial and the regular base provider by
    /// calling its Inject method again.
    /// </summary>
    public class BaseViewerCreator
    {
        DiContainer _container;
        private readonly IBaseViewer _baseViewer;
        private readonly IBaseProvider _baseProvider;
        private readonly IBaseProvider _tutorialBaseProvider;

        [Inject]
        private BaseViewerCreator(DiContainer container, IBaseViewer baseViewer, [Inject(Id = "Tutorial")] IBaseProvider tutorialBaseProvider, IBaseProvider baseProvider)
        {
            _container = container;
            _baseViewer = baseViewer;
            _baseProvider = baseProvider;
            _tutorialBaseProvider = tutorialBaseProvider;
        }

        public IBaseViewer Create()
        {
            // The tutorial provider is given as an extra argument, so it fills the viewer's
            // IBaseProvider parameter in place of the bound one.
            _container.Inject(_baseViewer, new object[] { _tutorialBaseProvider });
            return _baseViewer;
        }

        public IBaseViewer Revert()
        {
            // Passes the regular provider back in the same way, undoing Create.
            _container.Inject(_baseViewer, new object[] { _baseProvider });
            return _baseViewer;
        }
    }
}
