/*
 * Shows the card dealer on the map as a cart standing on a platform, and handles taps on it.
 * SetModel loads the cart and platform models from the models bundle at the same time, creates
 * both, scales them and seats the cart on the platform. A successful click sets the loading art,
 * publishes the dealer's base info, aims the map camera here and switches the mapping state to
 * card dealer selection; a refused click shows an out-of-range message in red. Update needs the
 * renderer that SetModel finds, and the nested factories create instances from a prefab with the
 * MapEntity injected.
 */
using Ixnovio.Mobile.UI;
using UnityEngine;
using Zenject;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Common;
using Ixnovio.Extensions;
using System.Linq;
using System;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Modules.Main;
using RSG;
using Ixnovio.Mobile.UI.DialogService;

namespace Ixnovio.Mobile.Modules.Mapping
{

    public class MapCardDealer : MapBuilding
    {

        /// <summary>
        /// Zenject calls this at injection time, so these services are in place before Update or
        /// OnClicked run.
        /// </summary>
        [Inject]
        void MapCardDealerInject(MappingStateSignal mappingStateSignal,
                                BaseInfoSignal baseInfoSignal,
                                ITextProvider textProvider,
                                IDialogService dialogService,
                                BuildingWasRenderedSignal buildingWasRenderedSignal,
                                LoadingScreenViewModel loadingScreenViewModel)
        {
            _dialogService = dialogService;
            _textProvider = textProvider;
            _mappingStateSignal = mappingStateSignal;
            _baseInfoSignal = baseInfoSignal;
            _buildingWasRenderedSignal = buildingWasRenderedSignal;
            _loadingScreenViewModel = loadingScreenViewModel;
        }

        private MappingStateSignal _mappingStateSignal;
        private BaseInfoSignal _baseInfoSignal;
        private BuildingWasRenderedSignal _buildingWasRenderedSignal;
        private ITextProvider _textProvider;
        private IDialogService _dialogService;
        private LoadingScreenViewModel _loadingScreenViewModel;

        private GameObject _cartGO;
        private GameObject _platformGO;

        void Update()
        {
            // _renderer stays null until SetModel has built the cart, so nothing fires before
            // that. The flag makes the signal fire at most once per instance, and only during the
            // tutorial; if the cart is first seen outside the tutorial, a later visible frame in
            // the tutorial still fires it.
            if (_renderer != null && _tutorialService.IsInTutorial == true && _renderer.isVisible == true && _hasBeenRendered == false)
            {
                _hasBeenRendered = true;
                _buildingWasRenderedSignal.Fire(this);
            }
        }

        public override void OnClicked()
        {
            // The CanClick result arrives asynchronously, so the click's effects happen when its
            // promise resolves, not inside this call.
            CanClick().Done(canClick =>
            {
                if (canClick == true)
                {
                    _loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.CardDealer;
                    // The int casts drop any fractional part of the coordinates toward zero, so
                    // 12.9 becomes 12 and -3.7 becomes -3.
                    _baseInfoSignal.Fire(new BaseInfo((int)Entity.Location.x,
                        (int)Entity.Location.y, (int)Entity.ParcelId,
                        Entity.IsPlayers, Entity.BuildingName, Entity.EntityId));

                    // The camera is retargeted before the state change is announced.
                    ZoomTo();
                    _mappingStateSignal.Fire(MappingState.CardDealerSelection);
                }
                else
                {
                    // If the localized lookup fails, an English fallback is shown for the same 1.3
                    // s, in the same red and with the same flag.
                    _textProvider.GetText("CardDealerOutOfRange").Done(
                        (string text) =>
                    {
                        _dialogService.ShowText(text, 1.3f, Color.red, false);
                    },
                        (Exception ex) =>
                    {
                        _dialogService.ShowText("Card Dealer out of range. Move closer to enter her shop.", 1.3f, Color.red, false);
                    });
                }
            });
        }

        MeshRenderer _renderer;

        bool _hasBeenRendered = false;

        public override IPromise SetModel()
        {
            Promise setModelPromise = new Promise();

            // Resolves only after both cart and platform are created. A failure while loading
            // either model rejects the returned promise.
            AssetBundleProvider.Models().Done(ab =>
            {
                // Promise.All keeps results in argument order, so First() is the cart prefab and
                // Last() is the platform prefab.
                Promise<GameObject>.All(LoadCardDealerCartModel(ab),
                LoadPlatformModel(ab)).Done(list =>
                {
                    _cartGO = CreateGameObject(list.First());
                    _platformGO = CreateGameObject(list.Last());
                    // Update checks this renderer's visibility.
                    _renderer = _cartGO.GetComponentInChildren<MeshRenderer>();

                    _cartGO.transform.localScale = Vector3.one;
                    // The platform is shrunk to 80% in x and z with its height unchanged; the cart
                    // is reset to unit scale.
                    _platformGO .transform.localScale = new Vector3(0.8f, 1, 0.8f);

                    // Both scales are set first, so the placement sees the final sizes.
                    PlaceOnPlatform(_cartGO, _platformGO);

                    setModelPromise.Resolve();
                },
                ex =>
                {
                    setModelPromise.Reject(ex);
                });
            },
            ex =>
            {
                setModelPromise.Reject(ex);
            });

            return setModelPromise;
        }

        /// <summary>
        /// Applies the card dealer view settings to the map camera, then makes this building its
        /// view target.
        /// </summary>
        private void ZoomTo()
        {
            _mapCamera.SetViewTargetProperties(BuildingTypeEnum.CardDealer, false);
            _mapCamera.viewTarget = transform;
        }

        /// <summary>
        /// Fetches the scriptable object named after the entity's building type and takes its level
        /// 1, default skin building. It resolves with that prefab, not an instance, and a failure
        /// in either step rejects.
        /// </summary>
        IPromise<GameObject> LoadCardDealerCartModel(AssetBundle ab)
        {
            Promise<GameObject> loadOutposePromise = new Promise<GameObject>();

            ab.FetchAsset<TileBuildingTypeScriptableObject>(Entity.BuildingType.ToString())
            .Then(tbtso => tbtso.RetrieveBuildingGameObject(1,
                                                            BuildingSkinEnum.Default))
            .Done(dealerPrefab =>
            {
                loadOutposePromise.Resolve(dealerPrefab);
            },
            ex =>
            {
                loadOutposePromise.Reject(ex);
            });

            return loadOutposePromise;
        }

        /// <summary>
        /// Starts an async load of the asset named CardDealerPlatform and polls it each tick with a
        /// dedicated timer. If the asset is missing or is not a GameObject, the promise still
        /// resolves, with null.
        /// </summary>
        IPromise<GameObject> LoadPlatformModel(AssetBundle ab)
        {

            Promise<GameObject> loadPlatformPromise = new Promise<GameObject>();

            PromiseTimer promiseTimer = new PromiseTimer();
            // The timer only advances while it is registered with the runner; it is removed again
            // once the request completes.
            PromiseTimerRunner.Run(promiseTimer);

            AssetBundleRequest platformRequest = ab.LoadAssetAsync<GameObject>("CardDealerPlatform");

            promiseTimer.WaitUntil((timeData) => platformRequest.isDone).Done(() =>
            {
                GameObject platformGO = platformRequest.asset as GameObject;
                loadPlatformPromise.Resolve(platformGO);

                PromiseTimerRunner.Stop(promiseTimer);
            },
            (Exception ex) =>
            {
                loadPlatformPromise.Reject(ex);
            });

            return loadPlatformPromise;
        }

        /// <summary>
        /// Hides the inherited factory type. TutorialCreate builds a FactoryHandler through the
        /// container, passing the container as an extra argument; the prefab it needs must come
        /// from the container's bindings.
        /// </summary>
        public new class Factory : Factory<MapEntity, MapCardDealer>
        {

            DiContainer _container;

            [Inject]
            public Factory(DiContainer diContainer)
            {
                _container = diContainer;
            }

            public new MapCardDealer TutorialCreate(MapEntity param)
            {
                return _container.Instantiate<FactoryHandler>(new object[] { _container }).TutorialCreate(param);
            }
        }

        /// <summary>
        /// Create and TutorialCreate behave the same: each instantiates the prefab, returns its
        /// MapCardDealer component and supplies the MapEntity as an extra injection argument.
        /// </summary>
        public class FactoryHandler : IFactory<MapEntity, MapCardDealer>
        {
            readonly DiContainer _container;
            readonly GameObject _prefab;

            [Inject]
            public FactoryHandler(DiContainer diContainer, GameObject prefab)
            {
                _container = diContainer;
                _prefab = prefab;
            }

            public MapCardDealer Create(MapEntity param)
            {
                return _container.InstantiatePrefabForComponent<MapCardDealer>(_prefab, new object[] { param });
            }

            public MapCardDealer TutorialCreate(MapEntity param)
            {
                return _container.InstantiatePrefabForComponent<MapCardDealer>(_prefab, new object[] { param });
            }
        }
    }
}
