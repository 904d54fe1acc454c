/*
 * Shows one base building on the grid view and keeps its model, pose, footprint and effects in
 * step with its ParcelBuilding data. Zenject injection stores the services, subscribes to the
 * view-state and building-damaged signals, reparents the object under the ground's
 * "BuildingParent" and computes a first height and footprint. Setup runs from Start, when a
 * non-null ParcelBuilding is assigned, and when Update sees construction finish. It loads the
 * model for the level and skin, then applies rotation, grid position, the loading bar and occupied
 * cells. Update raises the model while a player's building is under construction. Model-dependent
 * work, such as rotation and selection, is deferred through promise timers until
 * _buildingGameObject exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Battle;
using Zenject;
using Ixnovio.Grid;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.UnityWrapper;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class DefaultBaseBuildingController : MonoBehaviour, IBaseBuildingController
    {
        /// <summary>
        /// Injection stores parcelBuilding in the backing field and not through the ParcelBuilding
        /// setter, so Setup does not run here; Start runs it later. Height and occupied cells
        /// computed here are provisional and are recomputed once the model is instantiated.
        /// </summary>
        [Inject]
        public void InjectDefaultBaseBuildingController(ParcelBuilding parcelBuilding, IBaseViewer baseViewer, IBuildingTypeProvider buildingTypeProvider, ISoundService soundService, ISoundProvider soundProvider, IVfxProvider vfxProvider, BuildingLoadingBarViewModel.Factory buildingLoadingBarViewModelFactory, IBaseProvider baseProvider, EditArrowsViewModel editArrowsViewModel, EditCancelConfirmViewModel editCancelConfirmViewModel, IDialogService dialogService, IUpgradeProvider upgradeProvider, ICountLerpController countLerpController, HealthBarViewModel.Factory healthBarViewModelFactory, BaseViewStateSignal baseViewStateSignal, ITextProvider textProvider, IDestroyer destroyer, OnBuildingDamagedSignal onBuildingDamagedSignal)
        {
            _parcelBuilding = parcelBuilding;
            _baseViewer = baseViewer;
            _buildingTypeProvider = buildingTypeProvider;
            _buildingLoadingBarViewModelFactory = buildingLoadingBarViewModelFactory;
            _healthBarViewModelFactory = healthBarViewModelFactory;
            _baseProvider = baseProvider;
            _editArrowsViewModel = editArrowsViewModel;
            _editCancelConfirmViewModel = editCancelConfirmViewModel;
            _upgradeProvider = upgradeProvider;
            _countLerpController = countLerpController;
            _soundService = soundService;
            _soundProvider = soundProvider;
            _baseViewStateSignal = baseViewStateSignal;
            _vfxProvider = vfxProvider;
            _dialogService = dialogService;

            // Every view-state change is recorded in LastState, which OnBuildingSelected reads to
            // decide whether to set up the upgrade provider.
            _baseViewStateSignal += SetStateProperties;
            _textProvider = textProvider;

            _destroyer = destroyer;

            _onBuildingDamagedSignal = onBuildingDamagedSignal;
            // This handler is removed again in OnDestroy.
            _onBuildingDamagedSignal += OnBuildingDamaged;

            // The object is reparented under the ground and its local rotation is reset, so later
            // local positions and rotations are measured in ground space.
            _buildingParent = _baseViewer.Ground.Find("BuildingParent");
            transform.SetParent(_buildingParent);
            transform.localRotation = Quaternion.Euler(Vector3.zero);

            SetupBuildingHeight();
            // With a null ParcelBuilding the loop bounds compare against a lifted null and
            // evaluate false, so the footprint list just stays empty.
            SetupOccupiedPositions();
        }

        protected BaseViewState CurrentState { get; set; }

        /// <summary>
        /// Written only by SetStateProperties in this class; virtual so a subclass can redirect
        /// where the last view state is kept.
        /// </summary>
        protected virtual BaseViewState LastState { get; set; }

        /// <summary>
        /// True only after Setup has finished and the deferred rotation in SetRotation has
        /// completed, whether it succeeded or logged a failure.
        /// </summary>
        public virtual bool IsSetup { get { return _rotationSetup && _initialSetup; } }

        public ParcelBuilding ParcelBuilding
        {
            get { return _parcelBuilding; }
            // Assigning a non-null building reruns the full Setup. Assigning null, as
            // RemoveBuilding does, only clears the field.
            set
            {
                _parcelBuilding = value;
                if (_parcelBuilding != null)
                {
                    Setup();
                }
            }
        }

        public IList<GridPosition> OccupiedGridPositions
        {
            // Returns a read-only wrapper over the live list, so callers see later rebuilds by
            // SetupOccupiedPositions but cannot edit it.
            get { return _occupiedGridPositions.AsReadOnly(); }
        }

        public GameObject GameObject { get { return gameObject; } }

        /// <summary>
        /// Square footprint of BuildingSize by BuildingSize cells anchored at
        /// ParcelBuilding.GridPos; cleared and refilled on every SetupOccupiedPositions call.
        /// </summary>
        protected List<GridPosition> _occupiedGridPositions = new List<GridPosition>();

        protected IBaseViewer _baseViewer;
        protected IBuildingTypeProvider _buildingTypeProvider;
        protected IBaseProvider _baseProvider;
        protected IUpgradeProvider _upgradeProvider;
        protected ICountLerpController _countLerpController;
        protected ISoundService _soundService;
        protected ISoundProvider _soundProvider;
        protected IVfxProvider _vfxProvider;
        protected IDialogService _dialogService;
        protected ITextProvider _textProvider;
        protected IDestroyer _destroyer;

        protected BuildingLoadingBarViewModel.Factory _buildingLoadingBarViewModelFactory;
        protected HealthBarViewModel.Factory _healthBarViewModelFactory;
        protected EditArrowsViewModel _editArrowsViewModel;
        protected EditCancelConfirmViewModel _editCancelConfirmViewModel;
        private BuildingLoadingBarViewModel _buildingLoadingBarViewModel;

        protected BaseViewStateSignal _baseViewStateSignal;
        protected OnBuildingDamagedSignal _onBuildingDamagedSignal;


        protected bool _rotationSetup;
        /// <summary>
        /// Set at the end of Setup; with _rotationSetup it forms IsSetup.
        /// </summary>
        protected bool _initialSetup;

        /// <summary>
        /// Blocks a second fire sequence from starting while one is still playing on this building.
        /// </summary>
        private bool _isOnFire;
        /// <summary>
        /// Last fire sound started by OnBuildingDamaged; OnDisable fades it out.
        /// </summary>
        private Sound _soundToFadeOut;
        private ParcelBuilding _parcelBuilding;

        protected float _buildingHeight;
        protected Transform _buildingParent;
        /// <summary>
        /// Set by UpdateModel while upgrading or constructing the first level, and cleared by
        /// Update once IsDoneBuilding is seen, which makes the completion block run once.
        /// </summary>
        protected bool _isUnderConstruction;
        /// <summary>
        /// Setup resets this to false, so the first SetRotation after Setup does not shrink the
        /// model and sets it to true; later rotations do shrink.
        /// </summary>
        protected bool _shrinkOnRotation;
        protected bool _isSelected;

        protected GameObject _buildingGameObject;
        protected GameObject _buildingGroundGameObject;
        protected ParticleSystem _upgradingEffect;

        /// <summary>
        /// Keeps ShrinkBuilding from starting a second scale animation while one is running.
        /// </summary>
        private bool _isShrinkingBuilding;

        private void SetStateProperties(BaseViewState newBaseViewState)
        {
            LastState = newBaseViewState;
        }

        /// <summary>
        /// Reacts only when a dragon hits the anchor cell GridPos exactly. It loads the fire
        /// effect, waits one second, attaches it at the building origin and plays a dragon attack
        /// sound above the building. After the clip length it clears _isOnFire and stops its
        /// private timer.
        /// </summary>
        private void OnBuildingDamaged(TroopTypeEnum troopType, GridPosition gridPos)
        {
            if(ParcelBuilding.GridPos.Equals(gridPos) && troopType == TroopTypeEnum.Dragon && !_isOnFire)
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                _isOnFire = true;
                _vfxProvider.BuildingFire().Done(fire =>
                {
                    promiseTimer.WaitFor(1f).Done(() =>
                    {
                        // The effect becomes a child of this building, so it moves and is
                        // destroyed with it.
                        GameObject fireEffect = Instantiate(fire, GameObject.transform);
                        fireEffect.transform.localPosition = Vector3.zero;

                        ParticleSystem instanceParticleSystem = fireEffect.GetComponentInChildren<ParticleSystem>();
                        instanceParticleSystem.Play();

                        _soundProvider.DragonUnit.Then(soundsUnit =>
                        _soundService.PlayEffect(soundsUnit.AttackSounds[2], new Vector3(transform.position.x, 90f, transform.position.z), 0f, 0f, 0f,1f, 5f, 100f, true)).Done(sound =>
                           {
                               _soundToFadeOut = sound;
                               promiseTimer.WaitFor(sound.ClipLength).Done(() =>
                               {
                                   _isOnFire = false;
                                   promiseTimer.Stop();
                               });
                           });
                        // The timer is stopped only after the wait for ClipLength above, which is
                        // registered on the same timer, has finished.
                    });
                });
            }
        }

        /// <summary>
        /// Moves the building grid object by setting the new grid position
        /// </summary>
        /// <param name="newPostion"></param>
        public virtual void MoveBuilding(GridPosition newPostion)
        {
            // The move sound plays asynchronously and does not delay the move itself.
            _soundProvider.SoundsEffects.Done(soundEffects =>
            {
                _soundService.PlayEffect(soundEffects.MoveBuildingSound);
            });
            // GridPos must be updated first: SetupOccupiedPositions reads ParcelBuilding.GridPos,
            // not the argument, and would otherwise rebuild the footprint at the old cell.
            ParcelBuilding.GridPos = newPostion;
            SetPositionFromGridPosition(newPostion);
            SetupOccupiedPositions();
        }

        /// <summary>
        /// removes the building grid object in the scene
        /// </summary>
        public virtual void RemoveBuilding()
        {
            // The object is moved far below the ground at once, so it vanishes from view before
            // the destroy calls take effect.
            transform.position = new Vector3(0, -1000, 0);
            // The type entry is looked up before ParcelBuilding is nulled below, because the
            // lookup reads its ParcelBuildingType; an unknown type simply skips the count
            // decrement.
            ParcelBuildingTypeEntry buildingTypeEntry = _buildingTypeProvider.BuildingTypes.FirstOrDefault(bt => bt.ParcelBuildingType == ParcelBuilding.ParcelBuildingType);
            if (buildingTypeEntry != null) buildingTypeEntry.CurrentBuildingCount--;
            ParcelBuilding = null;
            if (_buildingGameObject != null)
                _destroyer.Destroy(_buildingGameObject);
            _destroyer.Destroy(gameObject);
        }

        /// <summary>
        /// Set the rotation of this building grid object
        /// </summary>
        /// <param name="rotationAmount">Rotation amout in 0 to 360</param>
        public virtual void SetRotation(int rotationAmount)
        {
            // Every rotation after the first one following Setup plays the shrink animation.
            if (_shrinkOnRotation)
            {
                ShrinkBuilding();
            }
            else
            {
                _shrinkOnRotation = true;
            }
            // The model is turned 180 degrees from the stored value; for example, rotationAmount
            // 90 becomes a yaw of 270.
            Quaternion wantedRotation = Quaternion.Euler(0f, (float)(rotationAmount + 180), 0f);
            IPromiseTimer promiseTimer = new PromiseTimer().Run();
            // UpdateModel may not have instantiated the model yet, so this waits for it and then
            // stops the timer to end polling.
            promiseTimer.WaitUntil(timeData => _buildingGameObject != null)
                        .Then(() => promiseTimer.Stop())
                        .Done(() =>
                        {
                            // ParcelBuilding.Rotation is written only when the model's rotation
                            // actually changes.
                            if (_buildingGameObject.transform.localRotation != wantedRotation)
                            {
                                ParcelBuilding.Rotation = rotationAmount;
                                _buildingGameObject.transform.localRotation = wantedRotation;
                            }

                            _rotationSetup = true;
                        }, ex =>
                        {
                            // A failure still marks rotation as set up, so IsSetup does not stay
                            // false forever.
                            Log.Exception(ex.Message, "DefaultBaseBuildingController.SetRotation: Failed to set rotation!");
                            _rotationSetup = true;
                        });
        }

        protected void RaiseBuildingGameObject()
        {
            // Sets a fixed lift above the controller's origin. Update calls this to override its
            // sinking placement during upgrades and on completion.
            if (_buildingGameObject != null)
                _buildingGameObject.transform.localPosition = new Vector3(0f, 0.2f, 0);
        }

        /// <summary>
        /// Sets up the correct model version for this building grid object
        /// </summary>
        public virtual void UpdateModel()
        {
            // Level 0, a building not yet placed, uses the level-1 prefab. The model is matched to
            // the prefab by name and is only replaced when the level or skin yields a different
            // prefab.
            if (ParcelBuilding == null) return;
            ParcelBuildingTypeEntry buildingTypeEntry = _buildingTypeProvider.BuildingTypes.FirstOrDefault(bt => bt.ParcelBuildingType == ParcelBuilding.ParcelBuildingType);
            if (buildingTypeEntry != null)
            {
                //Set building model active
                uint level = ParcelBuilding.BuildingLevel > 0 ? ParcelBuilding.BuildingLevel : 1;
                GameObject buildingPrefab = buildingTypeEntry.RetrieveBuildingGameObject((int)level, ParcelBuilding.ParcelBuildingSkin);
                if (buildingPrefab != null)
                {
                    if (_buildingGameObject == null || !_buildingGameObject.name.Equals(buildingPrefab.name))
                    {
                        bool newObject = false;
                        // newObject is true only when an existing model is replaced. The fresh
                        // instance then has default rotation, so the stored rotation is reapplied.
                        // The first model relies on Setup's own SetRotation call.
                        if (_buildingGameObject != null)
                        {
                            _destroyer.Destroy(_buildingGameObject);
                            newObject = true;
                        }

                        _buildingGameObject = Instantiate(buildingPrefab, transform);
                        _buildingGameObject.name = buildingPrefab.name;
                        RaiseBuildingGameObject();
                        SetupBuildingHeight();

                        // The layer is reapplied so a swapped model matches the current selection
                        // state.
                        if (_isSelected)
                        {
                            SetBuildingLayer("AboveGround");
                        }
                        else
                        {
                            SetBuildingLayer("0");
                        }
                        if (newObject)
                        {
                            SetRotation(ParcelBuilding.Rotation);
                        }
                    }
                }
                // The upgrade particles are created once and replayed on later calls. Their scale
                // is BuildingSize / 2 on each axis, so a size-3 building gets 1.5.
                if (ParcelBuilding.IsUpgrading || ParcelBuilding.IsConstructingFirstLevel)
                {
                    _isUnderConstruction = true;

                    if (_upgradingEffect == null)
                    {
                        _vfxProvider.BuildingUpgradingEffect().Done(upgradeEffect =>
                        {
                            GameObject newUpgradeEffect = Instantiate(upgradeEffect, transform);
                            ParticleSystem instanceParticleSystem = newUpgradeEffect.GetComponentInChildren<ParticleSystem>();
                            instanceParticleSystem.transform.localScale = new Vector3((float)ParcelBuilding.BuildingSize / 2f, (float)ParcelBuilding.BuildingSize / 2f, (float)ParcelBuilding.BuildingSize / 2f);
                            _upgradingEffect = instanceParticleSystem;
                            instanceParticleSystem.Play();
                        });
                    }
                    else
                    {
                        _upgradingEffect.Play();
                    }
                }
            }
            else
            {
                // A building type missing from the provider is logged and the building is removed
                // from the scene.
                Log.Exception($"No Building Typen Entry for type: {ParcelBuilding.ParcelBuildingType}", "DefaultBaseBuildingController.UpdateModel()");
                RemoveBuilding();
            }
        }

        /// <summary>
        /// Called form selection system when this building model is selected
        /// </summary>
        public virtual void OnBuildingSelected()
        {
            // _isSelected is set first so a model instantiated later by UpdateModel gets the
            // AboveGround layer. If no model exists yet, this method re-enters itself once the
            // model appears.
            _isSelected = true;
            if(_buildingGameObject == null)
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _buildingGameObject != null)
                            .Then(() => promiseTimer.Stop())
                            .Done(OnBuildingSelected);
                return;
            }
            if(_editArrowsViewModel != null)
            {
                _editArrowsViewModel.SetParent(transform);
                // Edit arrows scale with the footprint; for example, a size-2 building gives a
                // scale of 1 on each axis.
                _editArrowsViewModel.transform.localScale = new Vector3(0.5f * ParcelBuilding.BuildingSize, 0.5f * ParcelBuilding.BuildingSize, 0.5f * ParcelBuilding.BuildingSize);
                _editArrowsViewModel.IsShowing = true;
            }

            // Level 0 means a new, unplaced building, so the cancel and confirm controls are
            // shown.
            if (ParcelBuilding != null && ParcelBuilding.BuildingLevel == 0)
            {
                _editCancelConfirmViewModel.SetParent(transform);
                _editCancelConfirmViewModel.IsShowing = true;
            }

            if (ParcelBuilding.IsDoneBuilding)
            {
                SetBuildingLayer("AboveGround");
            }

            //Shrink the building, so it won't hit the user finger during movement
            ShrinkBuilding();

            //Setup the upgrade view model for when we enter the upgrade state
            //Don't setup if we're constructing or coming from upgrade state or building info teleport
            try
            {
                // Setup is skipped for unplaced buildings and when returning from the Upgrade or
                // BuildingInfo states. Any exception is logged so that selection still completes.
                if (ParcelBuilding.BuildingLevel != 0 && LastState != BaseViewState.Upgrade && LastState != BaseViewState.BuildingInfo)
                {
                    _upgradeProvider.Setup(ParcelBuilding);
                }
            }
            catch (Exception ex)
            {
                Log.Exception($"Failed to setup upgrade provider: {ex.Message}", "DefaultBaseBuildingController.OnBuildingSelected()");
            }
        }

        public virtual void OnBuildingUnselected()
        {
            // Layer "0" is the same layer UpdateModel uses for unselected buildings; both edit
            // view models are hidden whether or not they were shown.
            SetBuildingLayer("0");
            _editArrowsViewModel.IsShowing = false;
            _editCancelConfirmViewModel.IsShowing = false;
            _isSelected = false;
        }

        protected virtual void Start()
        {
            Setup();
        }

        protected virtual void Update()
        {
            // This runs only for the player's own loaded base, for a placed building that is under
            // construction, and once a model exists.
            if (_baseProvider != null && _baseProvider.LoadedBase != null &&
                _baseProvider.LoadedBase.IsPlayers && ParcelBuilding != null && ParcelBuilding.BuildingLevel != 0 &&
                _isUnderConstruction && _buildingGameObject != null)
            {
                // The model's world Y follows the loading bar: PercentageComplete 0 gives -9, 0.5
                // gives -4.5 and 1 gives 0. While upgrading, RaiseBuildingGameObject overrides
                // this in the same frame.
                _buildingGameObject.transform.position = new Vector3(_buildingGameObject.transform.position.x,
                    -9f + _buildingLoadingBarViewModel.PercentageComplete*9,
                    _buildingGameObject.transform.position.z);
                if (ParcelBuilding.IsUpgrading)
                {
                    RaiseBuildingGameObject();
                }
                if (ParcelBuilding.IsDoneBuilding)
                {
                    // Clearing the flag makes this completion block run once. Setup then refreshes
                    // the model, position and loading bar for the new level.
                    if (_isUnderConstruction)
                    {
                        _isUnderConstruction = false;
                    }
                    RaiseBuildingGameObject();
                    Setup();
                    //Upgrade complete !
                    UpgradeCompleteEffect();
                }
            }
        }


        /// <summary>
        /// The order matters: the model is instantiated first so height, rotation and the loading
        /// bar use the new instance. _shrinkOnRotation is reset so the SetRotation below does not
        /// shrink.
        /// </summary>
        protected virtual void Setup()
        {
            UpdateModel();
            SetupBuildingHeight();
            _shrinkOnRotation = false;
            if (ParcelBuilding != null)
            {
                SetRotation(ParcelBuilding.Rotation);
                SetPositionFromGridPosition((GridPosition)ParcelBuilding.GridPos);
            }
            SetupLoadingBar();
            SetupOccupiedPositions();
            _initialSetup = true;
        }

        /// <summary>
        /// The cell width is taken from the first outline's X scale, or 6.66 when there are none.
        /// The building is offset by (BuildingSize - 1) / 2 cells on X and Z to centre it over its
        /// footprint; for example, size 3 with width 6.66 shifts 6.66 on each axis, and size 1
        /// shifts 0. Every failure is logged instead of thrown.
        /// </summary>
        protected void SetPositionFromGridPosition(GridPosition gridPosition)
        {
            try
            {
                if (_baseViewer.GridOutlines != null)
                {
                    float gridHeight = _baseViewer.GridOutlines.Count > 0 ?
                        _baseViewer.GridOutlines.Values.First().transform.localScale.x :
                        6.66f;

                    GameObject gridOutline;
                    _baseViewer.GridOutlines.TryGetValue(gridPosition, out gridOutline);
                    if (gridOutline != null)
                    {
                        Vector3 gridPosition3D = new Vector3(gridOutline.transform.localPosition.x, gridOutline.transform.localPosition.y, gridOutline.transform.localPosition.z);
                        Vector3 newPosition = gridPosition3D + new Vector3((ParcelBuilding.BuildingSize - 1) / 2f * gridHeight, 0, (ParcelBuilding.BuildingSize - 1) / 2f * gridHeight);

                        if (transform.localPosition != newPosition)
                        {
                            transform.localPosition = newPosition;
                        }
                    }
                    else
                    {
                        Log.Exception($"Could not find grid outline gameobject for: {gridPosition.ToString()}", "DefaultBaseBuildingController.SetPositionFromGridPosition()");
                    }
                }
                else
                {
                    Log.Exception($"Could not find grid outline gameobject for: {gridPosition.ToString()} because GridOutlines collection is null!", "DefaultBaseBuildingController.SetPositionFromGridPosition()");
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex.Message, "DefaultBaseBuildingController.SetPositionFromGridPosition()");
            }
        }

        private void SetupLoadingBar()
        {
            if (ParcelBuilding == null) return;
            // For the player's own base while a placed building is still building, the bar is
            // created once at the building height and afterwards only gets its start and finish
            // times updated.
            if (_baseProvider.LoadedBase.IsPlayers && ParcelBuilding.BuildingLevel != 0 && !ParcelBuilding.IsDoneBuilding)
            {
                if (_buildingLoadingBarViewModel == null)
                {
                    _buildingLoadingBarViewModel = _buildingLoadingBarViewModelFactory.Create(ParcelBuilding.BuildingStartAt, ParcelBuilding.BuildingAvailableAt);
                    _buildingLoadingBarViewModel.transform.SetParent(transform);
                    _buildingLoadingBarViewModel.transform.localPosition = new Vector3(0, _buildingHeight, 0);
                }
                else
                {
                    _buildingLoadingBarViewModel.StartTime = ParcelBuilding.BuildingStartAt;
                    _buildingLoadingBarViewModel.FinishTime = ParcelBuilding.BuildingAvailableAt;
                }
            }
            else if (_buildingLoadingBarViewModel != null && ParcelBuilding.IsDoneBuilding)
            {
                _buildingLoadingBarViewModel.StartTime = ParcelBuilding.BuildingStartAt;
                _buildingLoadingBarViewModel.FinishTime = ParcelBuilding.BuildingAvailableAt;
            }
        }

        /// <summary>
        /// Places the health bar above the highest point found: a MeshFilter's mesh bounds, else a
        /// SkinnedMeshRenderer's bounds, else 3. That point is offset by this object's world Y. It
        /// also hooks the damage event to OnDamageTaken.
        /// </summary>
        public void SetupHealthBar(IBattleHasHealth battleBuilding)
        {
            var healthBarViewModel = _healthBarViewModelFactory.Create(battleBuilding);
            healthBarViewModel.gameObject.transform.localScale = Vector3.one;
            healthBarViewModel.gameObject.transform.SetParent(this.gameObject.transform);

            MeshFilter meshFilter = this.gameObject.GetComponentInChildren<MeshFilter>();
            SkinnedMeshRenderer skinnedMeshRenderer = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

            float maxHeight = meshFilter != null ? meshFilter.mesh.bounds.max.y : skinnedMeshRenderer != null ? skinnedMeshRenderer.bounds.max.y : 3.0f;
            healthBarViewModel.gameObject.transform.localPosition = new Vector3(0, maxHeight + this.gameObject.transform.position.y, 0);

            battleBuilding.OnDamageTaken += OnDamageTaken;
        }

        /// <summary>
        /// Empty hook called on each damage event subscribed in SetupHealthBar, for subclasses to
        /// override.
        /// </summary>
        protected virtual void OnDamageTaken()
        {
        }

        /// <summary>
        /// Height comes from the first source found: BoxCollider world bounds, then MeshFilter mesh
        /// size, then SkinnedMeshRenderer bounds, and 8 as a fallback. An existing loading bar is
        /// moved to the new top.
        /// </summary>
        protected void SetupBuildingHeight()
        {
            GameObject gameObject = this.GameObject;

            //Setup collider
            BoxCollider boxCollider = gameObject.GetComponentInChildren<BoxCollider>();

            if (boxCollider != null)
            {
                _buildingHeight = boxCollider.bounds.max.y - boxCollider.bounds.min.y;
            }
            else
            {
                MeshFilter meshFilter = gameObject.GetComponentInChildren<MeshFilter>();

                if (meshFilter != null)
                {
                    _buildingHeight = meshFilter.mesh.bounds.size.y;
                }
                else
                {
                    SkinnedMeshRenderer skinnedMeshRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

                    if (skinnedMeshRenderer != null)
                    {
                        _buildingHeight = skinnedMeshRenderer.bounds.size.y;
                    }
                    else
                    {
                        //manually set height if no renderer can be found either
                        _buildingHeight = 8.0f;
                    }
                }
            }
            if (_buildingLoadingBarViewModel != null)
                _buildingLoadingBarViewModel.transform.localPosition = new Vector3(0, _buildingHeight, 0);
        }

        /// <summary>
        /// Applies the layer to this object and all descendants, except direct children of the five
        /// named Underbuilding objects and anything under the loading bar. The Underbuilding
        /// objects themselves and their deeper descendants are still changed.
        /// </summary>
        protected void SetBuildingLayer(string layerName)
        {
            foreach (Transform child in GameObject.GetComponentsInChildren<Transform>())
            {
                if (child.parent == null || (!child.parent.name.Equals("Underbuilding_1_Default") && !child.parent.name.Equals("Underbuilding_2_Default") && !child.parent.name.Equals("Underbuilding_3_Default") && !child.parent.name.Equals("Underbuilding_4_Default") && !child.parent.name.Equals("Underbuilding_5_Default")))
                {
                    if (_buildingLoadingBarViewModel != null)
                    {
                        if (!child.IsChildOf(_buildingLoadingBarViewModel.transform))
                        {
                            child.gameObject.layer = LayerMask.NameToLayer(layerName);
                        }
                    }
                    else
                    {
                        child.gameObject.layer = LayerMask.NameToLayer(layerName);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the construction particles, then spawns the completion effect, scaled like the
        /// upgrade effect, and plays the completion sound. The localized type name is fetched
        /// before the "BuildingComplete" template, which is formatted with it and shown for two
        /// seconds.
        /// </summary>
        protected virtual void UpgradeCompleteEffect()
        {
            if (_upgradingEffect != null)
            {
                _upgradingEffect.Stop();
            }
            _vfxProvider.BuildingUpgradeComplete().Done(upgradeEffect =>
            {
                GameObject fusionEffect = Instantiate(upgradeEffect, this.transform);
                ParticleSystem instanceParticleSystem = fusionEffect.GetComponentInChildren<ParticleSystem>();
                instanceParticleSystem.transform.localScale = new Vector3((float)ParcelBuilding.BuildingSize / 2f, (float)ParcelBuilding.BuildingSize / 2f, (float)ParcelBuilding.BuildingSize / 2f);
                instanceParticleSystem.Play();
            });
            _soundProvider.SoundsEffects.Done(soundEffects =>
            {
                _soundService.PlayEffect(soundEffects.BuildingCompleteSound);
            });

            string buildingName = "Building";
            _textProvider.GetText(ParcelBuilding.ParcelBuildingType.ToString())
            .Then(name =>
            {
                buildingName = name;
                return _textProvider.GetText("BuildingComplete");
            })
            .Done(details =>
            {
                _dialogService.ShowText(string.Format(details, buildingName), 2f);
            });
        }

        /// <summary>
        /// The scale captured at the start has the lerped value added to each axis. The call passes
        /// 10% of the current X scale and 0 as its values, so for scale 1 the offset moves between
        /// 0.1 and 0. When the lerp finishes the flag is cleared, which allows a new shrink.
        /// </summary>
        protected void ShrinkBuilding()
        {
            if (!_isShrinkingBuilding)
            {
                _isShrinkingBuilding = true;
                float shrinkSpeed = 0.2f;
                Vector3 startSize = GameObject.transform.localScale;
                _countLerpController.CountTo(val =>
                {
                    float growth = (float)val;
                    if (GameObject != null)
                    {
                        GameObject.transform.localScale = new Vector3(startSize.x + growth, startSize.y + growth, startSize.z + growth);
                    }
                }, (decimal)(GameObject.transform.localScale.x * 0.1f), 0, shrinkSpeed)
                    .Done(() =>
                    {
                        _isShrinkingBuilding = false;
                    });
            }
        }

        /// <summary>
        /// Example: size 2 at (4,7) yields (4,7), (4,8), (5,7) and (5,8), in that order.
        /// </summary>
        protected virtual void SetupOccupiedPositions()
        {
            _occupiedGridPositions.Clear();
            for (int x = 0; x < ParcelBuilding?.BuildingSize; x++)
            {
                for (int y = 0; y < ParcelBuilding?.BuildingSize; y++)
                {
                    _occupiedGridPositions.Add(new GridPosition((int)ParcelBuilding.GridPos.x + x, (int)ParcelBuilding.GridPos.y + y));
                }
            }
        }

        protected virtual void OnDestroy()
        {
            // Detaching here stops the signal from calling into a destroyed building.
            _onBuildingDamagedSignal -= OnBuildingDamaged;
        }

        protected virtual void OnDisable()
        {
            // Fades out the last fire sound when the building is disabled.
            _soundService.FadeOut(_soundToFadeOut);
        }
    }
}
