/*
 * A tutorial map building that loads its tower model from an asset bundle, drops it into place and
 * reports when it is first seen on screen. SetModel chains the bundle fetch through
 * LoadTowerModel, then instantiates and scales the model, keeps its MeshRenderer for Update, and
 * calls DropModel before resolving. Update uses that renderer to fire BuildingWasRenderedSignal
 * once, and only while the tutorial is active. A click outside a transition fetches the player
 * base, fires its details on BaseInfoSignal and switches the mapping state to TutorialDynamic.
 * Zenject supplies dependencies through TutorialBaseBuildingInject and creates instances from a
 * prefab through FactoryHandler.
 */
using RSG;
using System;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using Zenject;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Modules.Main;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Mapping {
    public class TutorialBaseBuilding : MapBuilding {

        BaseInfoSignal _baseInfoSignal;
        GameStateSignal _gameStateSignal;
        ICountLerpController _countLerpController;
        ITextProvider _textProvider;
        IDialogService _dialogService;
        MappingStateSignal _mappingStateSignal;
        /// <summary>
        /// Set in SetModel from the first MeshRenderer under the loaded model. It stays null until
        /// then, which keeps Update from firing.
        /// </summary>
        MeshRenderer _renderer;
        /// <summary>
        /// Becomes true on the first qualifying frame, so the rendered signal fires at most once
        /// per instance.
        /// </summary>
        Boolean _hasBeenRendered = false;
        BuildingWasRenderedSignal _buildingWasRenderedSignal;

        public TutorialBaseBuilding() {
            
        }

        /// <summary>
        /// Unity components are created by instantiation, so dependencies arrive through this
        /// injected method and not through constructor parameters.
        /// </summary>
        [Inject] 
        public void TutorialBaseBuildingInject(BaseInfoSignal baseInfoSignal,
            GameStateSignal gameStateSignal,
            MappingStateSignal mappingStateSignal,
            ICountLerpController countLerpController,
            ITextProvider textProvider,
            IDialogService dialogService,
            BuildingWasRenderedSignal buildingWasRenderedSignal
            ) {
            this._baseInfoSignal = baseInfoSignal;
            this._gameStateSignal = gameStateSignal;
            _countLerpController = countLerpController;
            _textProvider = textProvider;
            _dialogService = dialogService;
            _mappingStateSignal = mappingStateSignal;
            _buildingWasRenderedSignal = buildingWasRenderedSignal;
        }

        protected override void Start() {
            base.Start();
        }

        private void Update() {
            // All four checks must hold in the same frame. Outside the tutorial the flag stays
            // false, so a later tutorial frame can still fire the signal.
            if(_renderer != null && _tutorialService.IsInTutorial && _renderer.isVisible && _hasBeenRendered == false) {
                _hasBeenRendered = true;
                _buildingWasRenderedSignal.Fire(this);
            }
        }

        /// <summary>
        /// Clicks are ignored while a transition is in progress.
        /// </summary>
        bool TutorialCanClick() {
            return !_isInTransition;
        }

        public override void OnClicked() {

            if(TutorialCanClick()) {

                // The base is fetched asynchronously, so both signals below fire only after the
                // promise resolves. A failure is only logged, and the state stays unchanged.
                _playerBuildingsProvider.GetPlayerBase().Done(playerBase => {

                    // The casts truncate each location component, so an x of 12.7 becomes 12.
                    _baseInfoSignal.Fire(new BaseInfo((int)playerBase.Location.x, (int)playerBase.Location.y, (int)playerBase.ParcelId,
                                    playerBase.IsPlayers, playerBase.BuildingName, playerBase.EntityId));

                    // The state switches only after the base info has been fired.
                    _mappingStateSignal.Fire(MappingState.TutorialDynamic);

                }, ex => {

                    Common.Log.Exception(ex.Message, "TutorialBaseBuilding.OnClicked() Getting player base failed!");
                });
                
            }
        }

        /// <summary>
        /// Returns a promise that resolves after DropModel has been called. It rejects if the
        /// bundle, the asset or the object creation fails.
        /// </summary>
        public override IPromise SetModel() {

            var setModelPromise = new Promise();

            AssetBundleProvider.Models()
                .Then(ab => LoadTowerModel(ab))
                .Done(baseModel => {
                    // Exceptions thrown while building the object are caught here, so they reject
                    // the returned promise and do not escape the Done callback.
                    try {               
                        var building = CreateGameObject(baseModel);

                        // Scales the model to 85% on every axis, so a prefab scale of 1 becomes
                        // 0.85.
                        building.transform.localScale = Vector3.one * 0.85f;

                        // Kept for the visibility check in Update. If the model has no
                        // MeshRenderer, this is null and the rendered signal never fires.
                        _renderer = building.GetComponentInChildren<MeshRenderer>();

                        DropModel(building);

                        setModelPromise.Resolve();
                    }

                    catch (Exception ex) {
                        Debug.Log(ex.Message);
                        setModelPromise.Reject(ex);

                    }

                }, ex => {
                    // Failures from fetching the bundle or from LoadTowerModel arrive here.
                    Debug.Log(ex.Message);
                    setModelPromise.Reject(ex);

                });

            return setModelPromise;
        }

        /// <summary>
        /// Looks up the building-type asset by the name of the entity's BuildingType, then asks it
        /// for the object that matches the entity's level and skin. Any failure along the chain
        /// rejects the returned promise.
        /// </summary>
        IPromise<GameObject> LoadTowerModel(AssetBundle ab) {

            Promise<GameObject> loadTowerPromise = new Promise<GameObject>();

            ab.FetchAsset<TileBuildingTypeScriptableObject>(Entity.BuildingType.ToString())
                .Then(tbtso => tbtso.RetrieveBuildingGameObject(Entity.BuildingLevel, Entity.BuildingSkin))
                .Done(towerGameObject => {
                    loadTowerPromise.Resolve(towerGameObject);

                }, ex => {
                    loadTowerPromise.Reject(ex);

                });

            return loadTowerPromise;
        }

        /// <summary>
        /// When FallDistance is positive, CountTo is given FallDistance, 0 and 0.2f, and each value
        /// it reports is added to the start height. With FallDistance 5 and a reported value of
        /// 2.5, y becomes startY + 2.5.
        /// </summary>
        void DropModel(GameObject building) {

            // Captured once, so every callback offsets from the same origin and the offsets don't
            // accumulate.
            Vector3 startPos = new Vector3(building.transform.position.x,
                                            building.transform.position.y,
                                            building.transform.position.z);

            if(FallDistance > 0) {

                _countLerpController.CountTo(val => {

                    // The object may be destroyed while the count is still running, and this check
                    // skips the update in that case.
                    if(building != null) {
                        building.transform.position = startPos + new Vector3(0, val, 0);
                    }

                }, FallDistance, 0, 0.2f);
            }

            else if(building != null) {
                building.transform.position = startPos;
            }
        }

        #region Zenject Factories
        /// <summary>
        /// Zenject factory that creates a TutorialBaseBuilding from a MapEntity.
        /// </summary>
        public class Factory : Factory<MapEntity, TutorialBaseBuilding> {
        }

        public class FactoryHandler : IFactory<MapEntity, TutorialBaseBuilding> {

            readonly DiContainer _container;
            /// <summary>
            /// The prefab instantiated on each Create call.
            /// </summary>
            readonly GameObject _prefab;

            [Inject]
            public FactoryHandler(DiContainer diContainer,
                                  GameObject prefab) {
                _container = diContainer;
                _prefab = prefab;
            }

            public TutorialBaseBuilding Create(MapEntity param) {
                // Instantiates the prefab, injects the MapEntity as an extra argument and returns
                // the TutorialBaseBuilding component from it.
                return _container.InstantiatePrefabForComponent<TutorialBaseBuilding>(_prefab, new[] { param });
            }
        }
        #endregion
    }
}
