/*
 * Controls a resource building's scene object on top of the default building behaviour. Setup runs
 * the base setup, lets any child IResourceBuildingController set up its resources, and loads one
 * resource pop effect whose type comes from the building's storage. UpdateModel swaps the model
 * when the prefab for level and skin changes. It injects the new instance through the DI
 * container, sets up its resources again, and shows an upgrade effect during construction or
 * upgrade. Damage raises a flag that the next Update turns into one play of the pop.
 */
using System;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using Zenject;
namespace Ixnovio.Mobile.Modules.Baseview
{
    public class ResourceBuildingController : DefaultBaseBuildingController
    {

        /// <summary>
        /// Used to inject dependencies into model instances created in UpdateModel, since a plain
        /// Instantiate does not inject them.
        /// </summary>
        private DiContainer _container;
        private bool _resourcePopAvailable = false;
        private bool _resourcePopFire = false;
        private IVfxProvider _vfxProvider;
        private ParticleSystem _resourcePopPS;

        [Inject]
        public void ResourceBuildingControllerInject(DiContainer diContainer, IVfxProvider vfxProvider)
        {
            _container = diContainer;
            _vfxProvider = vfxProvider;
        }
        protected override void Setup()
        {
            // Cleared before loading so a repeated Setup plays no pop until the new effect has
            // loaded.
            _resourcePopAvailable = false;
            base.Setup();
            
            // Searched in this object and its children; when none is found, resource setup is
            // skipped.
            IResourceBuildingController resourceController = GetComponentInChildren<IResourceBuildingController>();
            if (resourceController != null)
            {
                resourceController.SetupResources();
            }
            // The null-conditional makes the expression null when ParcelBuilding is null, and an
            // empty first list is skipped too, so no pop is loaded in either case.
            var firstStorageList = ParcelBuilding?.StorageItems.FirstOrDefault().Value;
            if (firstStorageList != null && firstStorageList.Any())
            {
                // The pop type comes from the first entry of the first storage list, so the pop
                // is only set up when a storage entry with one item exists.
                _vfxProvider.ResourcePop(firstStorageList.First().ResourceType).Done(go => {
                    GameObject newGO = Instantiate(go, (transform));

                    _resourcePopPS = newGO.GetComponentInChildren<ParticleSystem>();
                    _resourcePopAvailable = true;
                });
            }
        }
        protected override void Update()
        {
            base.Update();
            // Plays the single pop on layer 20 once per damage flag; a flag raised before the
            // effect loads waits until it does.
            if (_resourcePopPS != null && _resourcePopAvailable && _resourcePopFire)
            {
                _resourcePopPS.gameObject.layer = 20;
                _resourcePopPS.Play();
                _resourcePopFire = false;
            }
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
                // Level 0 maps to the level 1 model, e.g. a building at level 0 uses the prefab
                // for level 1 with its skin.
                uint bLevel = ParcelBuilding.BuildingLevel > 0 ? ParcelBuilding.BuildingLevel : 1;
                GameObject prefab = type.RetrieveBuildingGameObject(
                    (int)bLevel,
                    ParcelBuilding.ParcelBuildingSkin);
                
                if (prefab != null)
                {
                    // Instances carry the prefab's name, so a name mismatch means level or skin
                    // now selects a different prefab.
                    if (_buildingGameObject == null || !_buildingGameObject.name.Equals(prefab.name))
                    {
                        // True only when an earlier model instance is destroyed here; it then
                        // causes the stored rotation to be applied to the new instance.
                        bool hasGoneFromDoneToNotDone = false;
                        if (_buildingGameObject != null)
                        {
                            _destroyer.Destroy(_buildingGameObject);
                            hasGoneFromDoneToNotDone = true;
                        }
                        _buildingGameObject = Instantiate(prefab, transform);


                        // Injects the new model's components before SetupResources runs on them.
                        _container.InjectGameObject(_buildingGameObject);


                        _buildingGameObject.name = prefab.name;

                        RaiseBuildingGameObject();
                       
                        
                        // Searched on the new instance only, so each replacement model gets its
                        // resources set up.
                        IResourceBuildingController resourceController = _buildingGameObject.GetComponentInChildren<IResourceBuildingController>();
                        if (resourceController != null)
                        {
                            resourceController.SetupResources();
                        }
                        
                        SetupBuildingHeight();

                        if (_isSelected)
                        {
                            SetBuildingLayer("AboveGround");
                        }
                        else
                        {
                            SetBuildingLayer("0");
                        }
                        if(hasGoneFromDoneToNotDone)
                            SetRotation(ParcelBuilding.Rotation);
                    }


                }
                // Unlike the great hall, the effect also runs while the first level is being
                // constructed; it is created once and replayed on later calls.
                if (ParcelBuilding.IsUpgrading || ParcelBuilding.IsConstructingFirstLevel)
                {
                    _isUnderConstruction = true;
                    
                    if (_upgradingEffect == null)
                    {
                        _vfxProvider.BuildingUpgradingEffect().Done(upgradeEffect =>
                        {
                            GameObject upgradeEffectObject = Instantiate(upgradeEffect, (transform));
                            
                            ParticleSystem ps = upgradeEffectObject.GetComponentInChildren<ParticleSystem>();

                            // Half the building size on each axis, e.g. size 3 gives 1.5.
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
            else
            {
                // Without a type entry the building cannot be drawn, so the error is logged and
                // the building removed.
                Log.Exception(string.Format("No Building Typen Entry for type: {0}", ParcelBuilding.ParcelBuildingType),
                    "DefaultBaseBuildingController.UpdateModel()");
                RemoveBuilding();
            }

        }

        /// <summary>
        /// Only raises the flag; Update plays the pop.
        /// </summary>
        protected override void OnDamageTaken()
        {
            _resourcePopFire = true;
        }

    }
}
