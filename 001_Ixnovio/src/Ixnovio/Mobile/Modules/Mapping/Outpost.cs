using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Map building for an outpost (a lumber mill or a stone quarry). While it is being built or
    /// upgraded a loading bar stands over it; once built, the player's own outpost shows a bubble
    /// to collect what it produced. Tapping the player's outpost opens its panel (rotate, upgrade,
    /// finish with runes); tapping another player's shows what it holds, to raid.
    /// </summary>
    public class Outpost : MapBuilding
    {
        /// <summary>
        /// The states in which a tapped outpost stays selected (its panels, and the shop they open).
        /// </summary>
        private static readonly HashSet<MappingState> SelectedStates = new HashSet<MappingState>
        {
            MappingState.PlayerOutpost,
            MappingState.OutpostUpgrade,
            MappingState.OutpostInfo,
            MappingState.Outposts,
            MappingState.InAppPurchaseShop
        };

        private PlayerOutpostViewModel _playerOutpostViewModel;
        private EnemyOutpostViewModel _enemyOutpostViewModel;
        private OutpostUpgradeViewModel _outpostUpgradeViewModel;
        private IOutpostUpgradeProvider _outpostUpgradeProvider;
        private OutpostLoadingBarViewModel.Factory _loadingBarFactory;
        private ResourceCollectionBubbleViewModel.Factory _collectionBubbleFactory;
        private IPlayerInventory _playerInventory;
        private IGreatHallProvider _greatHallProvider;
        private IProfilePicSpriteProvider _profilePicSpriteProvider;
        private ITextProvider _textProvider;
        private IDialogService _dialogService;
        private IUniversityProvider _universityProvider;

        private GameObject _model;
        private OutpostLoadingBarViewModel _loadingBar;
        private ResourceCollectionBubbleViewModel _collectionBubble;
        private bool _isSelected;
        private bool _isUpgrading;

        [Inject]
        void OutpostInject(
            PlayerOutpostViewModel playerOutpostViewModel,
            EnemyOutpostViewModel enemyOutpostViewModel,
            OutpostUpgradeViewModel outpostUpgradeViewModel,
            IOutpostUpgradeProvider outpostUpgradeProvider,
            OutpostLoadingBarViewModel.Factory loadingBarFactory,
            ResourceCollectionBubbleViewModel.Factory collectionBubbleFactory,
            IPlayerInventory playerInventory,
            IGreatHallProvider greatHallProvider,
            IProfilePicSpriteProvider profilePicSpriteProvider,
            ITextProvider textProvider,
            IDialogService dialogService,
            IUniversityProvider universityProvider)
        {
            _playerOutpostViewModel = playerOutpostViewModel;
            _enemyOutpostViewModel = enemyOutpostViewModel;
            _outpostUpgradeViewModel = outpostUpgradeViewModel;
            _outpostUpgradeProvider = outpostUpgradeProvider;
            _loadingBarFactory = loadingBarFactory;
            _collectionBubbleFactory = collectionBubbleFactory;
            _playerInventory = playerInventory;
            _greatHallProvider = greatHallProvider;
            _profilePicSpriteProvider = profilePicSpriteProvider;
            _textProvider = textProvider;
            _dialogService = dialogService;
            _universityProvider = universityProvider;
        }

        protected override void Start()
        {
            base.Start();
            // An upgrade or a rune finish made elsewhere (the base's outpost list, this panel)
            // comes back through these events.
            _playerBuildingsProvider.OnBuildingUpgraded += OnBuildingChanged;
            _playerBuildingsProvider.OnBuildingUpdated += OnBuildingChanged;
        }

        /// <summary>
        /// True from the start of a build or upgrade until its finish time.
        /// </summary>
        public bool IsUnderConstruction => Entity.LevelAvailableAt > IxnovioTime.UtcNow;

        public override void OnClicked()
        {
            CanClick().Done(canClick =>
            {
                if (!canClick)
                {
                    _textProvider.GetText("OutpostOutOfRange").Done(
                        text => _dialogService.ShowText(text, 1.3f, Color.red),
                        ex => _dialogService.ShowText("Outpost is out of range. Move closer to visit it.", 1.3f, Color.red));
                    return;
                }

                Select();
                if (Entity.IsPlayers)
                {
                    _playerOutpostViewModel.PlayerOutpost = Entity;
                    _mappingStateSignal.Fire(MappingState.PlayerOutpost);
                }
                else
                {
                    SetupEnemyOutpostViewModel();
                    _mappingStateSignal.Fire(MappingState.Outposts);
                }
            });
        }

        /// <summary>
        /// Places the model of the outpost's level, then its loading bar while it is being built,
        /// or its collection bubble when it is the player's. Called again when the level changes.
        /// </summary>
        public override IPromise SetModel()
        {
            var setModelPromise = new Promise();

            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<TileBuildingTypeScriptableObject>(Entity.BuildingType.ToString()))
                .Then(buildingType => buildingType.RetrieveBuildingGameObject(Entity.BuildingLevel, Entity.BuildingSkin))
                .Done(outpostModel =>
                {
                    try
                    {
                        if (_model != null)
                        {
                            _destroyer.Destroy(_model);
                        }
                        _model = CreateGameObject(outpostModel);
                        DropModel(_model);

                        ShowProgress();
                        setModelPromise.Resolve();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "Outpost.SetModel");
                        setModelPromise.Reject(ex);
                    }
                }, ex =>
                {
                    Log.Exception(ex.Message, "Outpost.SetModel");
                    // The bar or bubble still shows without a model.
                    ShowProgress();
                    setModelPromise.Reject(ex);
                });

            return setModelPromise;
        }

        /// <summary>
        /// The model falls from FallDistance above its place in 0.2 s; 0 or less places it at once.
        /// </summary>
        private void DropModel(GameObject model)
        {
            if (model == null || FallDistance <= 0)
            {
                return;
            }

            var restPosition = model.transform.position;
            _countLerpController.CountTo(val =>
            {
                if (model != null)
                {
                    model.transform.position = restPosition + new Vector3(0f, val, 0f);
                }
            }, FallDistance, 0, 0.2f);
        }

        private void ShowProgress()
        {
            if (IsUnderConstruction)
            {
                if (_loadingBar == null)
                {
                    _loadingBar = _loadingBarFactory.Create(this, Entity.LevelStartAt, Entity.LevelAvailableAt);
                    _loadingBar.transform.SetParent(transform, false);
                }
                else
                {
                    _loadingBar.StartTime = Entity.LevelStartAt;
                    _loadingBar.FinishTime = Entity.LevelAvailableAt;
                }
            }
            else if (Entity.IsPlayers && _collectionBubble == null)
            {
                _collectionBubble = _collectionBubbleFactory.Create(this);
                _collectionBubble.transform.SetParent(transform, false);
            }
        }

        private void Select()
        {
            if (_isSelected)
            {
                return;
            }

            _isSelected = true;
            _mapCamera.SetViewTargetProperties(Entity.BuildingType, Entity.IsPlayers);
            _mapCamera.viewTarget = transform;
            if (Entity.IsPlayers)
            {
                _playerOutpostViewModel.RotateEvent += Rotate;
                _playerOutpostViewModel.ShowUpgradeEvent += ShowUpgrade;
            }
            else
            {
                _enemyOutpostViewModel.RaidEvent += Raid;
            }
            _mappingStateSignal += OnMappingStateChanged;
        }

        /// <summary>
        /// Leaving the outpost's panels (back to the map, or to another building) lets it go.
        /// </summary>
        private void OnMappingStateChanged(MappingState state)
        {
            if (!SelectedStates.Contains(state))
            {
                Release();
            }
        }

        private void Release()
        {
            if (!_isSelected)
            {
                return;
            }

            _isSelected = false;
            _playerOutpostViewModel.RotateEvent -= Rotate;
            _playerOutpostViewModel.ShowUpgradeEvent -= ShowUpgrade;
            _enemyOutpostViewModel.RaidEvent -= Raid;
            _mappingStateSignal -= OnMappingStateChanged;
            if (_outpostUpgradeViewModel.OnUpgradeCallback == (Action)Upgrade)
            {
                _outpostUpgradeViewModel.OnUpgradeCallback = null;
            }
            if (_mapCamera.viewTarget == transform)
            {
                _mapCamera.DismissViewTarget();
            }
        }

        /// <summary>
        /// A quarter turn clockwise, kept on the server.
        /// </summary>
        private void Rotate()
        {
            var rotation = (Entity.Rotation + 90) % 360;
            _playerBuildingsProvider.UpdateRotation((int)Entity.Location.x, (int)Entity.Location.y, (int)Entity.ParcelId, rotation, Entity.EntityId)
                .Done(rotated =>
                {
                    Entity.Rotation = rotated.Rotation;
                    transform.rotation = Quaternion.Euler(0f, Entity.Rotation, 0f);
                }, ex => Log.Exception(ex.Message, "Outpost.Rotate"));
        }

        private void ShowUpgrade()
        {
            _outpostUpgradeViewModel.IsUpgrading = true;
            _outpostUpgradeViewModel.OnUpgradeCallback = Upgrade;
            _outpostUpgradeProvider.Setup(Entity);
            _mappingStateSignal.Fire(MappingState.OutpostUpgrade);
        }

        private void Upgrade()
        {
            if (_isUpgrading)
            {
                return;
            }

            _isUpgrading = true;
            _playerBuildingsProvider.UpgradeBuilding((int)Entity.Location.x, (int)Entity.Location.y, (int)Entity.ParcelId, Entity.EntityId)
                .Done(upgraded =>
                {
                    _isUpgrading = false;
                    // The new level comes back here through OnBuildingUpgraded, right after.
                    _mappingStateSignal.Fire(MappingState.Default);
                }, ex =>
                {
                    _isUpgrading = false;
                    Log.Exception(ex.Message, "Outpost.Upgrade");
                    _dialogService.DisplayAlert(string.Empty, "The outpost could not be upgraded!", false);
                });
        }

        /// <summary>
        /// Another player's outpost is raided through the route that collects from outposts; the
        /// answer's inventory reaches the player's inventory through the API's response handler,
        /// and the panel shows what both hold after the raid.
        /// </summary>
        private void Raid()
        {
            _playerBuildingsProvider.CollectOutpost((int)Entity.Location.x, (int)Entity.Location.y, (int)Entity.ParcelId, Entity.EntityId)
                .Done(collection =>
                {
                    var raided = collection.UpdatedBuildings.First();
                    Entity.BuildingResource = raided.BuildingResource;
                    Entity.NextAvailableRaid = raided.NextAvailableRaid;
                    SetupEnemyOutpostViewModel();
                    _enemyOutpostViewModel.CollectResource();
                }, ex => _dialogService.DisplayAlert(string.Empty, ex.Message, "Ok", false));
        }

        private void OnBuildingChanged(MapEntity changed)
        {
            // A destroyed outpost stops listening.
            if (this == null)
            {
                _playerBuildingsProvider.OnBuildingUpgraded -= OnBuildingChanged;
                _playerBuildingsProvider.OnBuildingUpdated -= OnBuildingChanged;
                return;
            }

            if (changed == null || changed.EntityId != Entity.EntityId)
            {
                return;
            }

            Entity = changed;
            if (_isSelected && Entity.IsPlayers)
            {
                _playerOutpostViewModel.PlayerOutpost = Entity;
            }
            if (gameObject.activeInHierarchy)
            {
                SetModel();
            }
        }

        /// <summary>
        /// What another player's outpost holds, against what the player can still carry.
        /// </summary>
        private void SetupEnemyOutpostViewModel()
        {
            var resource = Entity.BuildingResource;
            _enemyOutpostViewModel.ResourceType = resource.ResourceType;
            _enemyOutpostViewModel.ResourceAmount = resource.ResourceValue;
            _enemyOutpostViewModel.HasNoResources = resource.ResourceValue <= 0;
            _enemyOutpostViewModel.HasShield = _hasShield;
            _enemyOutpostViewModel.UserName = Entity.UserNickName;
            _enemyOutpostViewModel.EnemyProfilePicture = null;

            _textProvider.GetText(Entity.BuildingType.ToString()).Done(
                text => _enemyOutpostViewModel.OutpostType = text,
                ex => _enemyOutpostViewModel.OutpostType = Entity.BuildingName);
            _profilePicSpriteProvider.GetProfilePicSprite(Entity.AvatarId).Done(
                sprite => _enemyOutpostViewModel.EnemyProfilePicture = sprite,
                ex => Log.Exception(ex.Message, "Outpost.SetupEnemyOutpostViewModel"));
            _playerInventory.GetInventoryItem(resource.ResourceType).Done(owned =>
            {
                _enemyOutpostViewModel.InventoryAmount = owned.ResourceValue;
                _enemyOutpostViewModel.MaxInventoryAmount = owned.ResourceMaxCapacity;
                _enemyOutpostViewModel.IsAtMaxCapacity = owned.ResourceValue >= owned.ResourceMaxCapacity;
            }, ex => Log.Exception(ex.Message, "Outpost.SetupEnemyOutpostViewModel"));
            // Stone is raided once discovered, as the scout screen shows it; wood needs no research.
            _universityProvider.HasResearched(resource.ResourceType == ItemTypeEnum.Stone ? new[] { ResearchTypeEnum.DiscoverStone } : new ResearchTypeEnum[0]).Done(
                hasResearched => _enemyOutpostViewModel.HasResearch = hasResearched,
                ex => Log.Exception(ex.Message, "Outpost.SetupEnemyOutpostViewModel"));
            _greatHallProvider.GetGreatHallLevel().Done(greatHallLevel =>
            {
                // Without a requirement for the outpost's level, any great hall may raid it.
                uint requiredLevel;
                _enemyOutpostViewModel.HasGhLevel = !Entity.RaidableLevelRequired.TryGetValue((uint)Entity.BuildingLevel, out requiredLevel)
                                                    || greatHallLevel >= requiredLevel;
            }, ex => Log.Exception(ex.Message, "Outpost.SetupEnemyOutpostViewModel"));
        }

        public class Factory : Factory<MapEntity, Outpost>
        {
        }
    }
}
