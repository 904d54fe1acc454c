/*
 * Represents a base on the map, either the player's own or another, and owns its tower model and
 * click handling. SetModel loads the building's scriptable object from the models asset bundle,
 * picks the game object for the entity's level and skin, clones it at 0.85 scale and drops it into
 * place. A click goes through the inherited CanClick check first. In range, it publishes the
 * base's info and moves to the tutorial state or the base view. A barbarian base that is out of
 * range shows a red warning instead. Zenject supplies the dependencies by method injection, and
 * FactoryHandler builds instances from a prefab with the MapEntity passed as an extra argument.
 */
using System;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.UI;
using UnityEngine;
using Zenject;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.StateMachine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class BaseBuilding : MapBuilding
    {
        private BaseInfoSignal _baseInfoSignal;
        private GameStateSignal _gameStateSignal;
        private IDialogService _dialogService;
        private ICountLerpController _countLerpController;
        private ITextProvider _textProvider;
        private MeshRenderer _renderer;
        private LoadingScreenViewModel _loadingScreenViewModel;
        private BuildingWasRenderedSignal _buildingWasRenderedSignal;

        private bool _hasBeenRendered = false;
        private bool _isAddedOnNearby = false;

        /// <summary>
        /// Zenject calls this after the prefab is instantiated, because a MonoBehaviour cannot take
        /// constructor injection. Every dependency used by OnClicked, SetModel and DropModel
        /// arrives here.
        /// </summary>
        [Inject]
        public void BaseBuildingInject(BaseInfoSignal baseInfoSignal, GameStateSignal gameStateSignal, ICountLerpController countLerpController,
                                        ITextProvider textProvider, IDialogService dialogService, BuildingWasRenderedSignal buildingWasRenderedSignal,
                                        LoadingScreenViewModel loadingScreenViewModel)
        {
            _baseInfoSignal = baseInfoSignal;
            _gameStateSignal = gameStateSignal;
            _countLerpController = countLerpController;
            _textProvider = textProvider;
            _dialogService = dialogService;
            _buildingWasRenderedSignal = buildingWasRenderedSignal;
            _loadingScreenViewModel = loadingScreenViewModel;
        }


        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// The click result comes from the asynchronous CanClick. Out-of-range bases whose skin is
        /// not Barbarian get no response at all.
        /// </summary>
        public override void OnClicked()
        {
            CanClick().Done(canClick =>
            {
                if (canClick)
                {
                    // The float location is truncated toward zero by the int casts; for example,
                    // (12.7, -3.2) becomes (12, -3).
                    _baseInfoSignal.Fire(new BaseInfo((int)Entity.Location.x, (int)Entity.Location.y, (int)Entity.ParcelId,
                                                        Entity.IsPlayers, Entity.BuildingName, Entity.EntityId));
                    if (_tutorialService.IsInTutorial)
                        _mappingStateSignal.Fire(MappingState.TutorialDynamic);
                    else
                    {
                        // The loading screen art is assigned before BaseView is fired, so it is
                        // already set when the state change is signalled.
                        _loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.BaseView;
                        _gameStateSignal.Fire(GameState.BaseView);
                    }
                }
                else if (Entity.BuildingSkin == BuildingSkinEnum.Barbarian)
                {
                    _textProvider.GetText("BarbarianOutOfRange")
                        .Done(text =>
                        {
                            // The message stays up for 1.3 seconds in red.
                            _dialogService.ShowText(text, 1.3f, Color.red);
                        },
                        ex =>
                        {
                            // This fixed English text is used only when the localized text lookup
                            // rejects, so the player still gets the warning.
                            _dialogService.ShowText("Barbarian base is out of range. Move closer to scout and attack.", 1.3f, Color.red);
                        });
                }
            });
        }

        /// <summary>
        /// Wraps the load chain in a separate promise. That way both a rejected load and an
        /// exception thrown while cloning or placing the model reject the returned promise instead
        /// of escaping the callback. Either failure is also logged.
        /// </summary>
        public override IPromise SetModel()
        {
            Promise setModelPromise = new Promise();

            AssetBundleProvider.Models().Then<GameObject>(ab => LoadTowerModel(ab))
                .Done(baseModel =>
                {
                    try
                    {
                        GameObject clonedBaseModel = CreateGameObject(baseModel);

                        clonedBaseModel.transform.localScale = Vector3.one * 0.85f;

                        // This is the first MeshRenderer found under the clone, and it is null if
                        // the model has none.
                        _renderer = clonedBaseModel.GetComponentInChildren<MeshRenderer>();
                        DropModel(clonedBaseModel);

                        setModelPromise.Resolve();
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex.Message);
                        setModelPromise.Reject(ex);
                    }
                },
                ex =>
                {
                    Debug.Log(ex.Message);
                    setModelPromise.Reject(ex);
                });

            return setModelPromise;
        }

        /// <summary>
        /// The scriptable object is fetched by the name of the BuildingType enum value. It then
        /// supplies the game object for the current level and skin, and the result is forwarded
        /// into a new promise.
        /// </summary>
        private IPromise<GameObject> LoadTowerModel(AssetBundle ab)
        {
            Promise<GameObject> loadTowerPromise = new Promise<GameObject>();
            ab.FetchAsset<TileBuildingTypeScriptableObject>(Entity.BuildingType.ToString()).Then(tbtso =>
            {
                return tbtso.RetrieveBuildingGameObject(Entity.BuildingLevel, Entity.BuildingSkin);
            }).Done(towerGameObject =>
            {
                loadTowerPromise.Resolve(towerGameObject);
            },
            ex =>
            {
                loadTowerPromise.Reject(ex);
            });

            return loadTowerPromise;
        }

        /// <summary>
        /// Counts from FallDistance down to 0 over 0.2 seconds, raising the model by that amount
        /// above its start position at each step. With FallDistance 5 and a start y of 0, the model
        /// starts at y 5 and lands at y 0. The null check stops updates after the model is
        /// destroyed mid-animation. Zero or negative distances skip the animation.
        /// </summary>
        private void DropModel(GameObject building)
        {
            // The start position is captured once, so each step offsets from the original spot
            // rather than adding onto the last step.
            Vector3 startPos = new Vector3(building.transform.position.x, building.transform.position.y, building.transform.position.z);
            if (FallDistance > 0)
            {
                _countLerpController.CountTo((val) =>
                {
                    if (building != null)
                        building.transform.position = startPos + new Vector3(0, val, 0);
                }, FallDistance, 0, 0.2f);
            }
            else if (building != null)
                building.transform.position = startPos;
        }

        public class Factory : Factory<MapEntity, BaseBuilding> { }
        public class FactoryHandler : IFactory<MapEntity, BaseBuilding>
        {
            private readonly DiContainer _container;
            private readonly GameObject _prefab;

            [Inject]
            public FactoryHandler(DiContainer diContainer, GameObject prefab)
            {
                _container = diContainer;
                _prefab = prefab;
            }

            public BaseBuilding Create(MapEntity param)
            {
                // Instantiates the injected prefab through the container, supplying the MapEntity
                // as an extra injectable argument. It returns the prefab's BaseBuilding component.
                return _container.InstantiatePrefabForComponent<BaseBuilding>(_prefab, new[] { param });
            }
        }
    }
}
