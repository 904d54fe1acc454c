/*
 * Loads the parcel building type definitions and materials from the Models asset bundle
 * asynchronously and reports completion through a promise. The public initializer waits for the
 * bundle and starts two async asset loads. It hands each request to a helper that polls it through
 * one shared PromiseTimer. The building-type helper fills BuildingTypes as a side effect, and the
 * returned promise resolves with that property only after both helpers finish. Failures in the
 * chain are logged and passed on as a rejection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Modules.Main;
using UnityEngine;
using RSG;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class AssetBundleBuildingTypeProvider : IBuildingTypeProvider
    {
        private List<ParcelBuildingTypeEntry> _buildingTypes;
        public List<ParcelBuildingTypeEntry> BuildingTypes
        {
            get { return _buildingTypes; }
            set { _buildingTypes = value; }
        }
        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public List<BuildingTypeEntry> OutpostBuildingTypes { get; set; } 

        /// <summary>
        /// Reads the types from the Models bundle only; listToUse (the base's own entries) is not
        /// merged in.
        /// </summary>
        public IPromise<IEnumerable<ParcelBuildingTypeEntry>> InitializeBuildingTypes(BaseInfo curBaseInfo, IEnumerable<ParcelBuildingTypeEntry> listToUse)
        {
            var initializeBuildingTypesPromise = new Promise<IEnumerable<ParcelBuildingTypeEntry>>();
            // Both helpers poll through this single timer, which is handed to PromiseTimerRunner
            // before any wait begins.
            var pt = new PromiseTimer();
            PromiseTimerRunner.Run(pt);

            string bundleName = null;
            AssetBundleProvider.Models()
                .Then((AssetBundle ab) =>
                {
                    bundleName = ab.name;
                    var buildTypeRequest = ab.LoadAllAssetsAsync<ParcelBuildingTypeScriptableObject>();
                    var materialRequest = ab.LoadAllAssetsAsync<Material>();
                    // List order is relied on at the next step: index 0 holds the building-type
                    // request and index 1 the material request.
                    return new List<AssetBundleRequest>() { buildTypeRequest, materialRequest };
                })
                .Then(reqs => Promise.All(BuildTypePromise(pt, reqs[0]), MaterialPromise(pt, reqs[1])))
                .Done(() =>
                {
                    // Resolves with the property BuildTypePromise assigned, so the value is
                    // whatever that helper last stored.
                    initializeBuildingTypesPromise.Resolve(BuildingTypes);
                },
                ex =>
                {
                    Debug.LogError(ex.Message);
                    initializeBuildingTypesPromise.Reject(ex);
                });

            return initializeBuildingTypesPromise;
        }

        private IPromise BuildTypePromise(PromiseTimer pt, AssetBundleRequest buildTypeRequest)
        {
            // Nothing is read from allAssets until the request reports isDone.
            return pt.WaitUntil(timeData => buildTypeRequest.isDone)
                .Then(() =>
                {
                    var buildTypeScriptableObjects = new List<ParcelBuildingTypeScriptableObject>();

                    foreach (ParcelBuildingTypeScriptableObject s in buildTypeRequest.allAssets)
                    {
                        buildTypeScriptableObjects.Add(s);
                    }

                    // Replaces the whole list on each call, producing one entry per scriptable
                    // object with its ID, build list entry type and per-level game objects copied
                    // across.
                    BuildingTypes = buildTypeScriptableObjects.Select(bt => new ParcelBuildingTypeEntry
                    {
                        ParcelBuildingType = bt.BuildingID,
                        BuildingListEntry = bt.BuildListEntryType,
                        BuildingGameObjectsByLevel = bt.BuildingTypeGameObjects
                    }).ToList();
                    return Promise.Resolved();
                }, ex =>
                {
                    Promise.Rejected(ex);
                });
        }

        private IPromise MaterialPromise(PromiseTimer pt, AssetBundleRequest materialRequest)
        {
            // Same polling pattern as BuildTypePromise, on the same timer.
            return pt.WaitUntil(timeData => materialRequest.isDone)
                .Then(() =>
                        {
                            // The material request is passed to FixMaterials only after loading
                            // completes.
                            AssetBundleProvider.FixMaterials(materialRequest);
                            return Promise.Resolved();
                        }, ex =>
                        {
                            Promise.Rejected(ex);
                        });

        }
    }
}
