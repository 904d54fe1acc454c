/*
 * Drives the great hall's scene object on top of the default building behaviour. It borrows a
 * shared citizen collection bubble and parents it above the hall while the player's own finished,
 * unselected hall is shown. It hides the bubble outside the player base view and hands it back to
 * its previous parent on destroy. Setup also loads wood, gold and stone resource pop effects as
 * children of the hall; damage only raises a flag, and the next Update plays every loaded pop
 * once. UpdateModel swaps the model when the prefab for the current level and skin changes, and
 * plays an upgrade effect during later-level upgrades.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using Zenject;
using System.Linq;
namespace Ixnovio.Mobile.Modules.Baseview
{
    public class GreatHallController : DefaultBaseBuildingController
    {
        /// <summary>
        /// Shared bubble view model; its GameObject is moved between parents, so the hall puts it
        /// back in OnDestroy.
        /// </summary>
        private CitizenCollectionBubbleViewModel _citizenCollectionBubbleViewModel;
        /// <summary>
        /// Set only when all three pop effects have loaded; if any load is rejected it stays false
        /// and the pops never play.
        /// </summary>
        private bool _resourcePopAvailable = false;
        /// <summary>
        /// Raised by damage and cleared after the pops play; a hit before the effects load stays
        /// pending until they do.
        /// </summary>
        private bool _resourcePopFire = false;
        private IVfxProvider _vfxProvider;
        private List<ParticleSystem> _resourcePopPSList;
        private Transform _citizenCollectionBubbleParent;
        private BaseViewState _lastState;
        protected override BaseViewState LastState
        {
            get => _lastState;
            // Every state change also toggles the bubble, showing it only in the player base view,
            // so it hides in other states even after SetupCitizenBubble placed it.
            set { 
                _lastState = value; 
                _citizenCollectionBubbleViewModel.CitizenBubbleGO.SetActive(LastState == BaseViewState.PlayerBaseView);
            }
        }
        [Inject]
        public void InjectGreatHallController(CitizenCollectionBubbleViewModel citizenCollectionBubbleViewModel, IVfxProvider vfxProvider)
        {
            _citizenCollectionBubbleViewModel = citizenCollectionBubbleViewModel;
            _vfxProvider = vfxProvider;
        }
        protected override void Setup()
        {
            SetupCitizenBubble();
            base.Setup();

            _resourcePopPSList = new List<ParticleSystem>();
            // Promise.All waits for the three effect loads; the pops enter the list in whatever
            // order their loads resolve, which is harmless because they are always played
            // together.
            Promise.All(
                AddResourcePopToList(ItemTypeEnum.Wood),
                AddResourcePopToList(ItemTypeEnum.Gold),
                AddResourcePopToList(ItemTypeEnum.Stone)
            ).Done(() => _resourcePopAvailable = true);
        }
        private IPromise AddResourcePopToList(ItemTypeEnum itemType)
        {
            Promise addPromise = new Promise();
            // Resolves the returned promise only after the instance is in the list, so Promise.All
            // completing means the list holds every loaded pop; a failed load rejects it with the
            // same exception.
            _vfxProvider.ResourcePop(itemType).Done(go => {
                GameObject newGO = Instantiate(go, (transform));
                
                ParticleSystem ps = newGO.GetComponentInChildren<ParticleSystem>();
                
                _resourcePopPSList.Add(ps);
                addPromise.Resolve();
            },
            ex => {
                addPromise.Reject(ex);
            });
            return addPromise;
        }
        private void SetupCitizenBubble()
        {
            if (ParcelBuilding == null)
            {
                return;
            }
            // The bubble is shown only on the player's own base, for a level above 0 that has
            // finished building and is not selected; otherwise it is hidden.
            if (_baseProvider.LoadedBase.IsPlayers && ParcelBuilding.BuildingLevel != 0 && ParcelBuilding.IsDoneBuilding && !_isSelected)
            {
                _citizenCollectionBubbleViewModel.CitizenBubbleGO.SetActive(true);

                // Activating the GameObject does not re-enable components that were disabled one
                // by one, so each Behaviour is enabled explicitly.
                Behaviour[] behaviours = _citizenCollectionBubbleViewModel.CitizenBubbleGO.GetComponents<Behaviour>();
                for (int i = 0; i < behaviours.Length; i++)
                {
                    behaviours[i].enabled = true;
                }

                // The original parent is captured once, and not when the bubble already sits under
                // this hall, so OnDestroy returns it to the parent it had when this hall first
                // took it.
                if (_citizenCollectionBubbleParent == null && _citizenCollectionBubbleViewModel.CitizenBubbleGO.transform.parent != transform)
                {
                    _citizenCollectionBubbleParent = _citizenCollectionBubbleViewModel.CitizenBubbleGO.transform.parent;
                }

                _citizenCollectionBubbleViewModel.CitizenBubbleGO.transform.SetParent(transform);
                // Keeps the bubble 25 units above the hall's origin in local space.
                _citizenCollectionBubbleViewModel.CitizenBubbleGO.transform.localPosition = new Vector3(0, 25, 0);
            }
            else
            {
                _citizenCollectionBubbleViewModel.CitizenBubbleGO.SetActive(false);
            }
        }

        protected override void Update()
        {
            base.Update();
            // Pops play once per damage flag: every loaded particle system is moved to layer 20
            // and started, then the flag is cleared.
            if (_resourcePopPSList != null && _resourcePopPSList.Count > 0 && _resourcePopAvailable && _resourcePopFire)
            {
                foreach (ParticleSystem ps in _resourcePopPSList)
                {
                    ps.gameObject.layer = 20;
                    ps.Play();
                }
                _resourcePopFire = false;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // If no original parent was captured, SetParent(null) moves the bubble to the scene
            // root.
            _citizenCollectionBubbleViewModel.CitizenBubbleGO.transform.SetParent(_citizenCollectionBubbleParent);
        }

        public override void UpdateModel()
        {
            if (ParcelBuilding == null)
            {
                return;
            }

            ParcelBuildingTypeEntry type = _buildingTypeProvider.BuildingTypes
                .FirstOrDefault(bt => bt.ParcelBuildingType == ParcelBuilding.ParcelBuildingType);

            if (type != null)
            {
                // Level 0 uses the level 1 model, e.g. a hall still at level 0 shows the prefab
                // for level 1 with its skin.
                uint bLevel = ParcelBuilding.BuildingLevel > 0 ? ParcelBuilding.BuildingLevel : 1;
                GameObject prefab = type.RetrieveBuildingGameObject(
                    (int)bLevel,
                    ParcelBuilding.ParcelBuildingSkin);
                
                if (prefab != null)
                {
                    // The instance is renamed to the prefab name below, so comparing names shows
                    // whether level or skin now maps to a different prefab; a matching name leaves
                    // the existing model untouched.
                    if (_buildingGameObject == null || !_buildingGameObject.name.Equals(prefab.name))
                    {
                        if (_buildingGameObject != null)
                        {
                            _destroyer.Destroy(_buildingGameObject);
                        }
                        _buildingGameObject = Instantiate(prefab, transform);

                        _buildingGameObject.name = prefab.name;

                        RaiseBuildingGameObject();
                        SetupBuildingHeight();

                        if (_isSelected)
                        {
                            // A selected building is drawn on the AboveGround layer; otherwise it
                            // goes back to the default layer.
                            SetBuildingLayer("AboveGround");
                        }
                        else
                        {
                            SetBuildingLayer("0");
                        }
                    }
                }
                // The upgrade effect is skipped while the first level is being built; it is
                // created once on first need and replayed on later calls.
                if (ParcelBuilding.IsUpgrading)
                {
                    _isUnderConstruction = true;
                    if (!ParcelBuilding.IsConstructingFirstLevel)
                    {
                        if (_upgradingEffect == null)
                        {
                            _vfxProvider.BuildingUpgradingEffect().Done(upgradeEffect =>
                            {
                                GameObject upgradeEffectObject = Instantiate(upgradeEffect, (transform));
                                
                                ParticleSystem ps = upgradeEffectObject.GetComponentInChildren<ParticleSystem>();

                                // Scaled to half the building size on every axis, e.g. size 4
                                // gives a scale of 2.
                                ps.transform.localScale = new Vector3(
                                    (float)ParcelBuilding.BuildingSize / 2.0f,
                                    (float)ParcelBuilding.BuildingSize / 2.0f,
                                    (float)ParcelBuilding.BuildingSize / 2.0f);

                                _upgradingEffect = ps;

                                ps.Play();
                            });
                        }
                        else
                        {
                            _upgradingEffect.Play();
                        }
                    }
                }
            }
            else
            {
                // Without a type entry there is no model to show, so the error is logged and the
                // building removed.
                Log.Exception(string.Format("No Building Type Entry for type: {0}", ParcelBuilding.ParcelBuildingType),
                    "DefaultBaseBuildingController.UpdateModel()");
                RemoveBuilding();
            }
        }
        /// <summary>
        /// Only flags the pop; Update plays it on a later frame once the effects are loaded.
        /// </summary>
        protected override void OnDamageTaken()
        {
            _resourcePopFire = true;
        }
    }
}
