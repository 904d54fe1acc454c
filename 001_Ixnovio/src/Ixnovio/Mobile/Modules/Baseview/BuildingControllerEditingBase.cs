/*
 * Lets the player select, drag, rotate and place buildings on their own base grid, and sends
 * confirmed changes to the base provider. Input comes from the node click, pointer-down and hover
 * signals subscribed in the constructor. A click selects a building through EditBuilding, a press
 * on the selected building starts a drag, and hovering moves it while the drag lasts. EndEditing
 * commits edits to an existing building. A new building is placed by EditNewBuilding as a local
 * placeholder, then EndEditingNewBuilding either sends it to the server or removes it. These paths
 * share the selected controller, the editing, new-building and dragging flags, and the set of grid
 * positions that have a server request in flight.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Common;
    using Bridge;
    using Extensions;
    using Mobile.UI;
    using Mobile.UI.DialogService;
    using Mobile.Sounds;
    using Rune;
    using Ixnovio.Communication.Protobuf;

    using RSG;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using Ixnovio.Api.Poco;
    using Zenject;
    using Ixnovio.Grid;
    using Main;
    using Tutorial;
    using Ixnovio.Mobile.Time;

    public class BuildingControllerEditingBase : IEditingBase
    {
        /// <summary>
        /// Injected into the field rather than through the constructor. It is the source of
        /// building controllers, grid bounds, grid outlines and world-to-grid conversion for every
        /// method below.
        /// </summary>
        [Inject]
        private readonly IBaseViewer _baseViewer;
        private IBaseProvider _baseProvider;
        private IBuildingTypeProvider _buildingTypeProvider;
        [Inject]
        private readonly BaseViewCamera _baseViewCamera;
        private ITextProvider _textProvider;
        private IDialogService _dialogService;
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        private ISoundProvider _soundProvider;
        private ISoundService _soundService;
        private IGreatHallProvider _greatHallProvider;
        private ITutorialService _tutorialService;
        private IPushNotificationService _pushNotificationService;

        private OnBaseNodeClicked _onBaseNodeClicked;
        private OnHoverOverNodeSignal _onHoverOverNodeSignal;
        private OnBaseNodePointerDownSignal _onBaseNodePointerDownSignal;
        private BaseViewStateSignal _baseViewStateSignal;
        private UpdateBuildMenuEntrySignal _updateBuildMenuEntrySignal;

        private EditBuildingViewModel _editBuildingViewModel;
        private EditArrowsViewModel _editArrowsViewModel;
        private EditCancelConfirmViewModel _editCancelConfirmViewModel;
        private BarracksViewModel _barracksViewModel;

        /// <summary>
        /// The controller being edited, or null when nothing is selected. EditBuilding sets it
        /// through its out argument, and EndEditing clears it. Callbacks that finish after
        /// EndEditing take a local copy of it first.
        /// </summary>
        private IBaseBuildingController _editingBuilding;
        /// <summary>
        /// The grid position of the last building whose editing ended. Until a building is
        /// deselected it holds GridPosition.MaxValue, set in the constructor. EditPreviousBuilding
        /// falls back to the center tower when no controller is found at this position.
        /// </summary>
        private GridPosition _previousEditingBuildingGridPosition;
        /// <summary>
        /// The grid position where the selected building stood when selection began.
        /// EditConfirmExistingBuilding derives the parcel id from it and moves the building back to
        /// it if the server update fails.
        /// </summary>
        private GridPosition _editingBuildingStartPosition;
        /// <summary>
        /// The node under the pointer at the last accepted drag step. OnDragBuilding subtracts the
        /// building's origin from it to get the grab offset, so the building moves with the pointer
        /// without jumping to it.
        /// </summary>
        private GridPosition _triggerDragGridPositon;

        /// <summary>
        /// Grid positions with an update or add request still pending. A second request for the
        /// same position is refused until the first one settles, whether it succeeds or fails.
        /// </summary>
        private HashSet<GridPosition> _unEditablePositions = new HashSet<GridPosition>();
        private bool _isDragging;
        private bool _isEditingBase;
        private bool _isNewBuilding;
        private bool _isLocatingBuilding;
        /// <summary>
        /// Set by RotateBuilding and by accepted drag steps. EditConfirmExistingBuilding only sends
        /// an update when this is true, and EditBuilding and EndEditing reset it.
        /// </summary>
        private bool _hasEditedBuilding;

        [Inject]
        public BuildingControllerEditingBase(
                OnBaseNodeClicked onBaseNodeClicked,
                OnHoverOverNodeSignal onHoverOverNodeSignal,
                IBaseProvider              baseProvider,
                BaseViewStateSignal        baseViewStateSignal,
                EditBuildingViewModel      editBuildingViewModel,
                BarracksViewModel barracksViewModel,
                ITextProvider              textProvider,
                OnBaseNodePointerDownSignal onBaseNodePointerDownSignal,
                UpdateBuildMenuEntrySignal updateBuildMenuEntrySignal,
                EditArrowsViewModel editArrowsViewModel,
                EditCancelConfirmViewModel editCancelConfirmViewModel,
                IDialogService dialogService,
                IBuildingTypeProvider buildingTypeProvider,
                IPlayerBuildingsProvider playerBuildingsProvider,
                ISoundProvider soundProvider,
                ISoundService soundService,
                IGreatHallProvider greatHallProvider,
                ITutorialService tutorialService,
                IPushNotificationService pushNotificationService)
        {
            _onBaseNodeClicked = onBaseNodeClicked;
            _onHoverOverNodeSignal = onHoverOverNodeSignal;
            _baseProvider = baseProvider;
            _baseViewStateSignal = baseViewStateSignal;
            _editBuildingViewModel = editBuildingViewModel;
            _textProvider = textProvider;
            _buildingTypeProvider = buildingTypeProvider;
            _onBaseNodePointerDownSignal = onBaseNodePointerDownSignal;
            _updateBuildMenuEntrySignal = updateBuildMenuEntrySignal;
            _editArrowsViewModel = editArrowsViewModel;
            _editCancelConfirmViewModel = editCancelConfirmViewModel;
            _dialogService = dialogService;
            _playerBuildingsProvider = playerBuildingsProvider;
            _barracksViewModel = barracksViewModel;
            // This starting value stands for "no previous building" until EndEditing or a
            // confirmed new building records a real position.
            _previousEditingBuildingGridPosition = GridPosition.MaxValue;
            _soundProvider = soundProvider;
            _soundService = soundService;
            _greatHallProvider = greatHallProvider;
            _tutorialService = tutorialService;
            _pushNotificationService = pushNotificationService;

            // The edit panel's rotate, fun and rune buttons are routed to the handlers below. The
            // three grid signals feed the click, pointer-down and hover handlers.
            _editBuildingViewModel.OnRotateButtonClickedEvent += RotateBuilding;
            _editBuildingViewModel.OnFunButtonClickedEvent += ClickFunButton;
            _editBuildingViewModel.OnRuneCompleteClickedEvent += CompleteWithRunes;
            _onBaseNodeClicked += OnBaseNodeClicked;
            _onHoverOverNodeSignal += OnHoverOverNode;
            _onBaseNodePointerDownSignal += OnBaseNodePointerDown;
        }

        #region IEditingBase implementation

        public IBaseBuildingController GetEditingBuilding()
        {
            return this._editingBuilding;
        }

        /// <summary>
        /// Callers set _isNewBuilding before calling this, because it decides which button set is
        /// shown. Any lookup or selection failure ends editing and returns the view to the player
        /// base.
        /// </summary>
        public void EditBuilding(GridPosition buildingPosition)
        {
            _hasEditedBuilding = false;
            _isEditingBase = true;

            // The out argument writes straight into _editingBuilding, so the selection changes
            // before any of the checks below run.
            if (!_baseViewer.TryGetBaseBuildingController(buildingPosition, out _editingBuilding))
            {
                EndEditing();
                _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                return;
            }

            // Recorded here so that later drags and rotations can be rolled back, and so the
            // parcel id is computed from where the building started.
            _editingBuildingStartPosition = (GridPosition)_editingBuilding.ParcelBuilding.GridPos;

            try
            {
                _editingBuilding.OnBuildingSelected();
            }
            catch (Exception ex)
            {
                // EndEditing still sees the controller here. _hasEditedBuilding was reset above,
                // so no update is sent for it before it is unselected.
                Log.Exception("Failed to select building: " + ex.Message, "BuildingControllerEditingBase.EditBuilding()");
                EndEditing();
                _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                return;
            }

            if (!_isNewBuilding)
            {
                this._editBuildingViewModel.EditNewBuilding = false;

                // In effect, the center tower always gets the fun button. Barracks, universities
                // and training grounds get it only once construction is done, and every other type
                // never gets it.
                bool isFunButtonEnabled = 
                    ((_editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Barrack
                        || _editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.University
                        || _editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower
                        || _editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.TrainingGround)
                        && _editingBuilding.ParcelBuilding.IsDoneBuilding) 
                        || _editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower;

                // Upgrade needs a finished building below its maximum level, and the rune speed-up
                // is offered only while construction is still running.
                bool isUpgradeButtonEnabled = _editingBuilding.ParcelBuilding.IsDoneBuilding && ! _editingBuilding.ParcelBuilding.IsMaxLevel;
                bool isRuneButtonEnabled = ! _editingBuilding.ParcelBuilding.IsDoneBuilding;

                // The fifth flag is false only for walls. The third is always true for existing
                // buildings.
                this._editBuildingViewModel.SetButtons(
                    _editingBuilding.ParcelBuilding.ParcelBuildingType, 
                    isUpgradeButtonEnabled, 
                    true, 
                    isFunButtonEnabled, 
                    _editingBuilding.ParcelBuilding.ParcelBuildingType != ParcelBuildingTypeEnum.Wall, 
                    isRuneButtonEnabled
                );
                // Takes the seconds left until BuildingAvailableAt and clamps them to the range 0
                // to int.MaxValue before converting to runes. For example, a building due in 90
                // seconds passes 90, and one already finished gives a negative span that clamps to
                // 0.
                int runeCost = RuneConversion.ConvertToRunes((uint)Mathf.Clamp((float)(_editingBuilding.ParcelBuilding.BuildingAvailableAt - IxnovioTime.UtcNow).TotalSeconds, 0f, (float) int.MaxValue));
                this._editBuildingViewModel.RuneCost = runeCost;
                // The name is filled in when the text promise resolves, which may happen after the
                // selection has changed.
                _textProvider.GetText(_editingBuilding.ParcelBuilding.ParcelBuildingType.ToString()).Done(parcelBuildingTypeString => this._editBuildingViewModel.BuildingName = parcelBuildingTypeString);
                this._editBuildingViewModel.BuildingLevel = (int)_editingBuilding.ParcelBuilding.BuildingLevel;
            }
            else
            {
                // A placeholder only gets the wall-dependent flag; upgrade, the third flag, fun
                // and runes are all off.
                this._editBuildingViewModel.EditNewBuilding = true;

                this._editBuildingViewModel.SetButtons(
                    _editingBuilding.ParcelBuilding.ParcelBuildingType, false, false, false, _editingBuilding.ParcelBuilding.ParcelBuildingType != ParcelBuildingTypeEnum.Wall
                , false);
            }
        }

        /// <summary>
        /// Casts a ray from the centre of the screen, using the base camera's pixel size, and
        /// places the new building at the grid node it hits within 1000 units. If nothing is hit,
        /// it returns a rejected promise and no placeholder is created.
        /// </summary>
        public IPromise EditNewBuilding(ParcelBuildingTypeEntry typeToBuild)
        {
            Ray selectionRay = Camera.main.ScreenPointToRay(new Vector3(_baseViewCamera.MainCamera.pixelWidth / 2, _baseViewCamera.MainCamera.pixelHeight / 2));
            RaycastHit hit;

            if (Physics.Raycast(selectionRay, out hit, 1000))
            {
                // Removes the ground's offset and applies the inverse of its Euler angles, so the
                // hit point is expressed relative to the ground before it is turned into a grid
                // position.
                Vector3 potitionOnGround = Quaternion.Euler(-_baseViewer.Ground.rotation.eulerAngles) * (hit.point - _baseViewer.Ground.position);

                return EditNewBuilding(typeToBuild, _baseViewer.GridPosFromWorldPos(potitionOnGround));
            }
            else
            {
                return Promise.Rejected(new Exception("Couldnt find center position"));
            }
        }

        /// <summary>
        /// Finds a free spot near gridPos, adds a placeholder building there, selects it and pans
        /// the camera to it. The returned promise resolves when the spot is found, or rejects when
        /// none fits.
        /// </summary>
        public IPromise EditNewBuilding(ParcelBuildingTypeEntry typeToBuild, GridPosition gridPos)
        {
            Promise editNewBuildingPromise = new Promise();

            // Only one placeholder exists at a time. A pending one is cancelled and removed before
            // a new search starts.
            if (this._isEditingBase && this._isNewBuilding)
            {
                EndEditingNewBuilding(false);
            }

            // The flags are set before the search so that node clicks are ignored while a spot is
            // being located.
            _isEditingBase = true;
            _isNewBuilding = true;

            // A sample size of 0 is treated as a single cell, so the placement finder always
            // searches for at least a 1×1 footprint.
            uint buildingSize = typeToBuild.SampleBuilding.BuildingSize > 0 ? typeToBuild.SampleBuilding.BuildingSize : 1;
            ParcelBuildingPlacementFinder parcelBuildingPlacementFinder = new ParcelBuildingPlacementFinder(_baseViewer, (int)buildingSize);
            IPromise<GridPosition> getSpotPromise;

            // Walls use their own placement search; every other type uses the general building
            // search.
            if (typeToBuild.ParcelBuildingType == ParcelBuildingTypeEnum.Wall)
                getSpotPromise = parcelBuildingPlacementFinder.GetWallPosition(gridPos);
            else
                getSpotPromise = parcelBuildingPlacementFinder.GetBuildingPosition(gridPos);

            _isLocatingBuilding = true;
            getSpotPromise.Done(gridSpot =>
            {
                // The placeholder copies its stats from the type's sample building and is
                // positioned at the found spot.
                ParcelBuilding parcelBuilding = new ParcelBuilding(typeToBuild.ParcelBuildingType, 0, (Vector2)gridSpot, 0, buildingSize) 
                {
                    BuildCost = typeToBuild.SampleBuilding.BuildCost,
                    DefenseTargetRange = typeToBuild.SampleBuilding.DefenseTargetRange,
                    StorageItems = typeToBuild.SampleBuilding.StorageItems,
                    TroopLevelsCap = typeToBuild.SampleBuilding.TroopLevelsCap,
                    DefenseInnerRadius = typeToBuild.SampleBuilding.DefenseInnerRadius,
                    DefenseSplashRadius = typeToBuild.SampleBuilding.DefenseSplashRadius,
                    DefenseUnitsGenerationTimeSpans = typeToBuild.SampleBuilding.DefenseUnitsGenerationTimeSpans,
                    DefenseDamageValue = typeToBuild.SampleBuilding.DefenseDamageValue, 
                    BuildingHp = typeToBuild.SampleBuilding.BuildingHp,
                    BuildWaitTime = typeToBuild.SampleBuilding.BuildWaitTime,
                    DefenseDamageDelay = typeToBuild.SampleBuilding.DefenseDamageDelay,
                    UpgradeGHLevelRequired = typeToBuild.SampleBuilding.UpgradeGHLevelRequired
                };
                // Stays unavailable until EditConfirmNewBuilding replaces this with the real
                // completion time.
                parcelBuilding.BuildingAvailableAt = DateTime.MaxValue;
                _baseViewer.AddBuilding(parcelBuilding);

                _isLocatingBuilding = false;
                // _isNewBuilding is already true at this point, so EditBuilding shows the reduced
                // new-building button set.
                EditBuilding(gridSpot);
                // Pans the camera over 1.5 seconds to the outline of the chosen grid node.
                _baseViewCamera.StartCoroutine(_baseViewCamera.MoveTo(_baseViewer.GridOutlines[gridSpot].transform.position, 1.5f));
                editNewBuildingPromise.Resolve();
            }, ex =>
            {
                // _isNewBuilding is cleared before EndEditing. If an existing building was still
                // selected, EndEditing treats it as existing and commits its pending edits.
                _isNewBuilding = false;
                EndEditing();
                _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                editNewBuildingPromise.Reject(ex);
                
                // The alert is shown after the returned promise has already been rejected.
                _dialogService.DisplayAlert("Not enough room!", "rearrange your base in order to fit this building", false, false);
            });

            return editNewBuildingPromise;
        }

        /// <summary>
        /// Ignored while a new building is being placed. Otherwise it reselects the last edited
        /// building, then tries the player's center tower, and ends editing if neither exists.
        /// </summary>
        public void EditPreviousBuilding()
        {
            if (_isEditingBase && _isNewBuilding)
                return;

            IBaseBuildingController previousBuilding;

            // Uses the remembered position only to check that a controller still stands there.
            // EditBuilding then does its own lookup.
            if (_baseViewer.TryGetBaseBuildingController(_previousEditingBuildingGridPosition, out previousBuilding))
            {
                EditBuilding(_previousEditingBuildingGridPosition);
            }
            else
            {
                // Edit the player's Center tower
                ParcelBuilding tower = _baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(pb => pb.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower);

                if (tower != null)
                {
                    EditBuilding((GridPosition)tower.GridPos);
                    var m = "No previous building to select! Selecting Center Tower!";
                    Debug.LogWarning(m);
                    Log.Trace(m, "IEditingBase.EditPreviousBuilding()");
                }
                else
                {
                    EndEditing();
                    _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                }
            }
        }

        /// <summary>
        /// The order matters here. The existing building's edits are committed while
        /// _editingBuilding and _hasEditedBuilding are still set, and only then is the state
        /// cleared. New buildings are not committed here; EndEditingNewBuilding handles them with
        /// its own saved reference.
        /// </summary>
        public void EndEditing()
        {
            this._editArrowsViewModel.IsShowing = false;
            this._editCancelConfirmViewModel.IsShowing = false;
            this._editBuildingViewModel.EditBuildingButtons.Clear();

            _isEditingBase = false;
            _isDragging = false;

            if (_editingBuilding != null)
            {
                if (!_isNewBuilding)
                {
                    // Only existing buildings are remembered here. A new building is remembered by
                    // EndEditingNewBuilding, and only after the server accepts it.
                    this._previousEditingBuildingGridPosition = (GridPosition)_editingBuilding.ParcelBuilding.GridPos;
                    EditConfirmExistingBuilding();
                }

                _editingBuilding.OnBuildingUnselected();
            }

            _isNewBuilding = false;
            _editingBuilding = null;
            _hasEditedBuilding = false;
        }

        /// <summary>
        /// Finishes placing a new building. keepBuilding true sends it to the server, and the
        /// promise follows that request. False removes it locally and resolves at once.
        /// </summary>
        public IPromise EndEditingNewBuilding(bool keepBuilding)
        {
            Promise endEditingPromise = new Promise();

            // Saved before EndEditing, which sets _editingBuilding to null.
            IBaseBuildingController tempBuilding = _editingBuilding;
            EndEditing();

            if (keepBuilding)
            {
                EditConfirmNewBuilding(tempBuilding).Done(() =>
                {
                    endEditingPromise.Resolve();
                    // Runs after Resolve, so handlers attached to the returned promise see the old
                    // previous-building position.
                    _previousEditingBuildingGridPosition = (GridPosition)tempBuilding.ParcelBuilding.GridPos;
                }, ex =>
                {
                    endEditingPromise.Reject(ex);
                });
            }
            else
            {
                EditCancelNewBuilding(tempBuilding);
                endEditingPromise.Resolve();
            }

            return endEditingPromise;
        }

        #endregion

        /// <summary>
        /// Turns the selected building by a quarter turn. A rotation that is not a multiple of 90
        /// snaps up to the next multiple, and the result wraps at 360. For example, 45 gives
        /// ceil(0.5) × 90 = 90, 270 gives 360 then 0, and 350 gives 4 × 90 = 360, which wraps to 0.
        /// </summary>
        public void RotateBuilding()
        {
            if (_editingBuilding != null)
            {
                int newRotation = _editingBuilding.ParcelBuilding.Rotation;

                if (newRotation % 90 != 0)
                {
                    newRotation = Mathf.CeilToInt(newRotation / 90.0f) * 90;
                }
                else
                {
                    newRotation += 90;
                }

                if (newRotation >= 360)
                {
                    newRotation -= 360;
                }

                // Marks the building as edited, so EndEditing sends the new rotation to the
                // server.
                this._hasEditedBuilding = true;
                _editingBuilding.SetRotation(newRotation);
            }
        }

        /// <summary>
        /// Opens the screen that matches the building type. Any other type gets a "coming soon"
        /// alert instead.
        /// </summary>
        private void ClickFunButton()
        {
            if (this._editingBuilding != null)
            {
                if (this._editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Barrack)
                {
                    this._baseViewStateSignal.Fire(BaseViewState.Barracks);
                }
                else if (this._editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.University)
                {
                    this._baseViewStateSignal.Fire(BaseViewState.University);
                }
                else if (this._editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
                {
                    this._baseViewStateSignal.Fire(BaseViewState.TownHall);
                }
                else if (this._editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.TrainingGround)
                {
                    this._baseViewStateSignal.Fire(BaseViewState.TrainingGround);
                }
                else
                {
                    _dialogService.DisplayAlert(string.Empty, "Feature coming soon!", false, false);
                }
            }
        }

        /// <summary>
        /// Recomputes the rune cost at click time, since time has passed since selection, then asks
        /// for confirmation. A cost of 0 or 1 reads as singular "rune" and anything above 1 as
        /// "runes".
        /// </summary>
        private void CompleteWithRunes()
        {
            int runeCost = RuneConversion.ConvertToRunes((uint)Mathf.Clamp((float)(_editingBuilding.ParcelBuilding.BuildingAvailableAt - IxnovioTime.UtcNow).TotalSeconds, 0f, (float) int.MaxValue));
            this._editBuildingViewModel.RuneCost = runeCost;

            this._dialogService.DisplayAlert("Speed Up!", $"Would you like to spend <color=yellow>{runeCost}</color> rune{(runeCost > 1 ? "s" : string.Empty)} to finish construction now?", true, false).Done(decision =>
            {
                if (decision)
                {
                    // The controller is captured before EndEditing clears the field. The server's
                    // updated building is assigned to it whenever ApplyRunes resolves, which
                    // happens after the view has already switched back.
                    IBaseBuildingController curEditingBuilding = this._editingBuilding;
                    _baseProvider
                        .ApplyRunes(curEditingBuilding.ParcelBuilding)
                        .Done(updatedParcelBuilding => 
                    {
                        curEditingBuilding.ParcelBuilding = updatedParcelBuilding;
                    });

                    this.EndEditing();
                    this._baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                }
            });
        }

        /// <summary>
        /// Sends a moved or rotated existing building to the server. It does nothing if the
        /// building was not edited or its position already has a request pending.
        /// </summary>
        private void EditConfirmExistingBuilding()
        {
            if (! this._unEditablePositions.Contains((GridPosition)this._editingBuilding.ParcelBuilding.GridPos))
            {
                if (this._hasEditedBuilding)
                {
                    // Captured because EndEditing sets _editingBuilding to null right after this
                    // method returns, before either callback runs.
                    var tempBuilding = _editingBuilding;

                    if (this._editingBuilding.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
                    {
                        // For the center tower, the rotation is also written into the cached
                        // player-base map entity.
                        _playerBuildingsProvider.GetPlayerBase().Done(playerBaseMapEntity =>
                                                                      {
                            // Update the Map Entity(cache)
                            playerBaseMapEntity.Rotation = tempBuilding.ParcelBuilding.Rotation;
                            _playerBuildingsProvider.UpdateBuilding((int)playerBaseMapEntity.Location.x, (int)playerBaseMapEntity.Location.y, (int)playerBaseMapEntity.ParcelId, playerBaseMapEntity);
                        });
                    }

                    // Reserves the current position so no second update is sent for it until this
                    // one settles.
                    _unEditablePositions.Add((GridPosition)_editingBuilding.ParcelBuilding.GridPos);

                    // Copied because a later selection overwrites _editingBuildingStartPosition
                    // before the failure callback can run.
                    GridPosition tempStartPosition = _editingBuildingStartPosition;

                    // The parcel id is start X × grid width + start Y. For example, a start of (3,
                    // 5) on a grid 40 wide gives 3 × 40 + 5 = 125.
                    int parcelId = Mathf.RoundToInt((_editingBuildingStartPosition.X * _baseViewer.MaxGridPosition.X) + _editingBuildingStartPosition.Y);

                    _baseProvider
                        .UpdateBuilding(_editingBuilding.ParcelBuilding, parcelId)
                        .Done(newBase => 
                        {
                            // Picks the server's copy of the building by matching grid-position
                            // key. If none matches, the local data is kept.
                            ParcelBuilding tempParcelBuilding = newBase.ParcelBuildings.FirstOrDefault(pb => pb.Key == tempBuilding.ParcelBuilding.GridPos).Value;

                            if (tempParcelBuilding != null)
                            {
                                tempBuilding.ParcelBuilding = tempParcelBuilding;
                            }

                            if (this._unEditablePositions.Contains((GridPosition)tempBuilding.ParcelBuilding.GridPos))
                            {
                                this._unEditablePositions.Remove((GridPosition)tempBuilding.ParcelBuilding.GridPos);
                            }
                        }, ex => 
                        {
                            if (this._unEditablePositions.Contains((GridPosition)tempBuilding.ParcelBuilding.GridPos))
                            {
                                this._unEditablePositions.Remove((GridPosition)tempBuilding.ParcelBuilding.GridPos);
                            }

                            // On failure the building is moved back to where editing started. Its
                            // rotation is not reverted here.
                            tempBuilding.MoveBuilding(tempStartPosition);
                        });
                }
            }
        }

        /// <summary>
        /// Stamps the placeholder as a level-1 building under construction and sends it to the
        /// server. If the server rejects it, or its position already has a pending request, the
        /// building is removed locally and the promise rejects.
        /// </summary>
        private IPromise EditConfirmNewBuilding(IBaseBuildingController newBaseBuildingController)
        {
            this._updateBuildMenuEntrySignal.Fire(newBaseBuildingController.ParcelBuilding.ParcelBuildingType);
            Promise editConfirmPromise = new Promise();

            // Set building to be unavailable
            TimeSpan cd;
            // Uses the wait time stored for level 1. Without one, the building stays unavailable
            // indefinitely.
            if (newBaseBuildingController.ParcelBuilding.BuildWaitTime.TryGetValue(1, out cd))
            {
                newBaseBuildingController.ParcelBuilding.BuildingAvailableAt = IxnovioTime.UtcNow.Add(cd);
            }
            else
            {
                newBaseBuildingController.ParcelBuilding.BuildingAvailableAt = DateTime.MaxValue;
            }

            newBaseBuildingController.ParcelBuilding.BuildingStartAt = IxnovioTime.UtcNow;
            newBaseBuildingController.ParcelBuilding.BuildingLevel = 1;
            // Assigns the building back to itself through the controller's setter after the fields
            // above were changed.
            newBaseBuildingController.ParcelBuilding = newBaseBuildingController.ParcelBuilding;

            // Started without awaiting, so the server request below does not wait for the sound.
            PlayConstructionSounds();
            Log.Trace($"BuildingType: {newBaseBuildingController.ParcelBuilding.ParcelBuildingType}\n Lot ID: {newBaseBuildingController.ParcelBuilding.LotId}", "New Building Attempt");

            if (! this._unEditablePositions.Contains((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos))
            {
                _unEditablePositions.Add((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos);

                this._baseProvider
                    .AddNewBuilding(newBaseBuildingController.ParcelBuilding)
                    .Done(newBase =>
                    {
                            // Replaces the local data with the server's copy found by grid
                            // position. A missing copy is logged, but the promise still resolves.
                            ParcelBuilding tempParcelBuilding = newBase.ParcelBuildings.FirstOrDefault(pb => pb.Key == newBaseBuildingController.ParcelBuilding.GridPos).Value;

                            if (tempParcelBuilding != null)
                            {
                                newBaseBuildingController.ParcelBuilding = tempParcelBuilding;
                            }
                            else
                            {
                                Log.Exception("Could not find new building!", "BuildingControllerEditingBase.EditConfirmNewBuilding() Issue");
                            }

                            if (this._unEditablePositions.Contains((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos))
                            {
                                this._unEditablePositions.Remove((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos);
                            }

                            Log.Trace($"BuildingType: {newBaseBuildingController.ParcelBuilding.ParcelBuildingType}\n Lot ID: {newBaseBuildingController.ParcelBuilding.LotId}", "New Building Success");
                            editConfirmPromise.Resolve();
                        }, ex => 
                        {
                            // On failure the view returns to the player base. The placeholder is
                            // removed, and the build menu entry is refreshed so its count reflects
                            // the removal.
                            this._baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);

                            if (this._unEditablePositions.Contains((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos))
                            {
                                this._unEditablePositions.Remove((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos);
                            }

                            // If cannot create a new building from api, remove it
                            Log.Trace($"BuildingType: {newBaseBuildingController.ParcelBuilding.ParcelBuildingType}\n Lot ID: {newBaseBuildingController.ParcelBuilding.LotId}\n Reason: {ex.Message}", "New Building Failure");
                            newBaseBuildingController.RemoveBuilding();
                            this._updateBuildMenuEntrySignal.Fire(newBaseBuildingController.ParcelBuilding.ParcelBuildingType);
                            editConfirmPromise.Reject(ex);
                    });
            } 
            else 
            {
                // Refused because a request for this position is already pending. The building is
                // discarded and the promise rejects without contacting the server.
                if (this._unEditablePositions.Contains((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos))
                {
                    this._unEditablePositions.Remove((GridPosition)newBaseBuildingController.ParcelBuilding.GridPos);
                }

                newBaseBuildingController.RemoveBuilding();
                this._updateBuildMenuEntrySignal.Fire(newBaseBuildingController.ParcelBuilding.ParcelBuildingType);
                editConfirmPromise.Reject(new Exception("Error..Failed to create building"));
            }

            return editConfirmPromise;
        }
       
        /// <summary>
        /// Removes a placeholder that was never confirmed, then resets the type's
        /// CurrentBuildingCount from the controllers that remain. The count covers controllers
        /// whose ParcelBuilding is set and matches the type.
        /// </summary>
        private void EditCancelNewBuilding(IBaseBuildingController newBaseBuildingController)
        {
            ParcelBuildingTypeEnum typeEnum = newBaseBuildingController.ParcelBuilding.ParcelBuildingType;

            newBaseBuildingController.RemoveBuilding();

            ParcelBuildingTypeEntry typeEntry = _buildingTypeProvider.BuildingTypes.FirstOrDefault(bt => bt.ParcelBuildingType == typeEnum);

            if (typeEntry != null)
            {
                typeEntry.CurrentBuildingCount = _baseViewer.BaseBuildingControllers.Count(bc => bc.ParcelBuilding != null && bc.ParcelBuilding.ParcelBuildingType == typeEnum);
            }

            this._updateBuildMenuEntrySignal.Fire(typeEnum);
        }

        /// <summary>
        /// Moves the building so the grabbed cell follows the pointer. A step is refused if any
        /// cell of the new footprint overlaps another building or falls outside the grid. For
        /// example, with the origin at (4,4) grabbed at (5,6), the offset is (1,2), so hovering
        /// (8,9) moves the origin to (7,7).
        /// </summary>
        private void OnDragBuilding(GridPosition newPosition)
        {
            if (this._isEditingBase && _editingBuilding != null)
            {
                GridPosition movedPosition = newPosition - (_triggerDragGridPositon - (GridPosition)_editingBuilding.ParcelBuilding.GridPos);

                List<GridPosition> gridPositionsAsList = new List<GridPosition>();

                // Builds the square size × size footprint starting at the moved origin; a size-2
                // building covers four cells.
                for (int i = 0; i < _editingBuilding.ParcelBuilding.BuildingSize; i++)
                {
                    for (int k = 0; k < _editingBuilding.ParcelBuilding.BuildingSize; k++)
                    {
                        gridPositionsAsList.Add(new GridPosition(movedPosition.X + i, movedPosition.Y + k));
                    }
                }

                // Checks the new footprint against cells occupied by every other controller that
                // has a building, skipping the one being dragged.
                bool hasCollidedWithAnotherBuilding = _baseViewer
                    .BaseBuildingControllers
                    .Where(bbc => bbc.ParcelBuilding != null && bbc != _editingBuilding)
                    .SelectMany(bc => bc.OccupiedGridPositions)
                    .Any(gp => gridPositionsAsList.Contains(gp));
                
                // Valid cells lie in 0 to MaxGridPosition minus 1 on each axis.
                bool isOutsideGrid = gridPositionsAsList.Any(gp => gp.X < 0 || gp.Y < 0 || gp.X >= _baseViewer.MaxGridPosition.X || gp.Y >= _baseViewer.MaxGridPosition.Y);

                if (!hasCollidedWithAnotherBuilding && !isOutsideGrid)
                {
                    this._hasEditedBuilding = true;
                    // The grab node only advances on an accepted step. After a refused step, the
                    // offset is still measured from the last valid node.
                    _triggerDragGridPositon = newPosition;
                    _editingBuilding.MoveBuilding(movedPosition);
                }
            }
        }

        /// <summary>
        /// Selects the clicked building or deselects the current one. It does nothing on a base
        /// that is not the player's, while the camera pans or a drag runs, while a new building is
        /// being placed, or during the tutorial.
        /// </summary>
        private void OnBaseNodeClicked(Vector2 gridPosition)
        {
            if (!_baseProvider.LoadedBase.IsPlayers || this._baseViewCamera.IsPanning || _isDragging)
                return;
            
            // && binds tighter than ||, so the tutorial check applies on its own, whatever the
            // editing state.
            if (_isEditingBase && _isNewBuilding || _tutorialService.IsInTutorial)
                return;

            if (!this._baseViewCamera.IsPanning && !this._baseViewCamera.IsRotating && !this._baseViewCamera.IsZooming)
            {
                IBaseBuildingController previousBuilding = _editingBuilding;

                // Ending the current edit first commits any move or rotation before the selection
                // changes.
                if (_isEditingBase)
                    EndEditing();

                IBaseBuildingController building;

                // Clicking the building that was already selected leaves nothing selected, so the
                // click toggles it off.
                if (_baseViewer.TryGetBaseBuildingController((GridPosition)gridPosition, out building) && building != previousBuilding)
                {
                    EditBuilding((GridPosition)gridPosition);
                    _baseViewStateSignal.Fire(BaseViewState.EditingBase);
                    return;
                }
                else
                {
                    _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                }
            }
        }

        /// <summary>
        /// A press on any cell of the selected building starts a drag, as long as no drag is
        /// running and the camera is not panning, rotating or zooming.
        /// </summary>
        private void OnBaseNodePointerDown(GridPosition gridPosition)
        {
            if ((! this._isEditingBase) || (this._editingBuilding == null) || this._isDragging || this._baseViewCamera.IsPanning || this._baseViewCamera.IsRotating || this._baseViewCamera.IsZooming || this._baseViewCamera.IsPanning)
                return;

            if (this._editingBuilding.OccupiedGridPositions.Contains(gridPosition))
            {
                // The camera is locked so that pointer movement drags the building instead of
                // panning the view.
                this._baseViewCamera.CanMove = false;
                this._isDragging = true;
                this._triggerDragGridPositon = gridPosition;

                // A one-shot PointerUp entry is added to the pressed node's EventTrigger. When it
                // fires, it ends the drag, unlocks the camera and removes itself.
                EventTrigger nodeEventTrigger = _baseViewer.GridOutlines[gridPosition].GetComponentInChildren<EventTrigger>();

                EventTrigger.Entry dropEventEntry = new EventTrigger.Entry();
                dropEventEntry.eventID = EventTriggerType.PointerUp;
                dropEventEntry.callback.AddListener((innerData) =>
                {
                    this._isDragging = false;
                    this._baseViewCamera.CanMove = true;

                    // Removing the entry inside its own callback stops entries from piling up on
                    // the node across repeated drags.
                    nodeEventTrigger.triggers.Remove(dropEventEntry);
                });

                nodeEventTrigger.triggers.Add(dropEventEntry);
            }
        }

        /// <summary>
        /// Forwards hover events to OnDragBuilding only during a drag, and only when the pointer
        /// reaches a node other than the last accepted one.
        /// </summary>
        private void OnHoverOverNode(Node node)
        {
            GridPosition gridPosition = node.gridSpot;

            if (this._isEditingBase && this._editingBuilding != null && this._isDragging && this._triggerDragGridPositon != gridPosition) // DRAG BUILDING
            {
                this.OnDragBuilding(gridPosition);
            }
        }

        /// <summary>
        /// Waits for the sound effects to load, plays the construction sound, then fades it out
        /// from volume 1 over 2.5 seconds. Any exception while loading or playing is caught here
        /// and goes no further.
        /// </summary>
        private async Task PlayConstructionSounds()
        {
            float volume = 1f;
            float fadeDuration = 2.5f;

            try
            {
                SoundsEffects soundEffects = await _soundProvider.SoundsEffects.Await();
                Sound sound = await this._soundService.PlayEffect(soundEffects.ConstructionSounds).Await();

                this._soundService.FadeOut(sound, volume, fadeDuration);
            }
            catch (Exception)
            {
            }
        }
    }
}
