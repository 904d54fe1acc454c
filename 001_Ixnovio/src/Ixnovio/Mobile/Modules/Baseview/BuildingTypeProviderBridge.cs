/*
 * Loads building-type definitions and materials from the models asset bundle and, for a player's
 * base, merges them with a list the caller supplies. InitializeBuildingTypes chains the bundle
 * load into BuildTypePromise, which turns ParcelBuildingTypeScriptableObject assets into
 * ParcelBuildingTypeEntry objects, and starts MaterialPromise, which runs FixMaterials on the
 * loaded materials. A PromiseTimer polls two flags and resolves the returned promise once both are
 * set, storing the result in BuildingTypes. Progress is reported from 0.1 up to 1 across the
 * stages.
 */
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
	public class BuildingTypeProviderBridge : IBuildingTypeProvider
	{
		private IApiClient _apiClient;
		private IDialogService _dialogService;
		public BuildingTypeProviderBridge(IApiClient apiClient, IDialogService dialogService)
		{
			_apiClient = apiClient;
			_dialogService = dialogService;
		}

		public List<ParcelBuildingTypeEntry> BuildingTypes { get; set; }

		/// <summary>
		/// Wraps a pending asset request in a promise that forwards its progress, sets progress to
		/// 1 when it ends either way, and resolves with one entry per loaded asset.
		/// </summary>
		private IPromise<List<ParcelBuildingTypeEntry>> BuildTypePromise(AssetBundleRequest buildTypeRequest)
		{
			var buildTypePromise = new Promise<List<ParcelBuildingTypeEntry>>();

			buildTypeRequest.WaitUntilDone().Progress((float buildTypeRequestProgress) =>
			{
				buildTypePromise.ReportProgress(buildTypeRequestProgress);
			})
			.Finally(() => { buildTypePromise.ReportProgress(1f); })
			.Done(() =>
			{
				var incomingBuildingDescriptors = new List<ParcelBuildingTypeEntry>();

				foreach (ParcelBuildingTypeScriptableObject building in buildTypeRequest.allAssets)
				{
					var addBuildingType = new ParcelBuildingTypeEntry
					{
						ParcelBuildingType = building.BuildingID,
						BuildingListEntry = building.BuildListEntryType,
						BuildingGameObjectsByLevel = building.BuildingTypeGameObjects
					};
					incomingBuildingDescriptors.Add(addBuildingType);
				}
				buildTypePromise.Resolve(incomingBuildingDescriptors);
			}, (ex) =>
			{
				buildTypePromise.Reject(ex);
			});
			return buildTypePromise;
		}

		public IPromise<IEnumerable<ParcelBuildingTypeEntry>> InitializeBuildingTypes(BaseInfo curBaseInfo, IEnumerable<ParcelBuildingTypeEntry> listToUse)
		{
			var initializeBuildingTypesPromise = new Promise<IEnumerable<ParcelBuildingTypeEntry>>();
			var initializeBuildingTypesPromiseTimer = new PromiseTimer();
			// The timer has to be registered with the runner for the WaitUntil below to be polled;
			// the success and failure paths each stop it.
			PromiseTimerRunner.Run(initializeBuildingTypesPromiseTimer);

			var buildingList = new List<ParcelBuildingTypeEntry>();
			string bundleName = null;
			var bridgeDone = false;
			//Bridge is only necessary if it's from a player's base
			if (curBaseInfo.IsPlayers)
			{
				// For a player's base the caller's list is copied for the merge below; other bases
				// use the bundle entries unchanged.
				buildingList = listToUse.ToList();
				bridgeDone = true;
			}
			else
			{
				bridgeDone = true;
			}

			initializeBuildingTypesPromise.ReportProgress(.1f);

			var assetBundleDone = false;
			var _backendParcelBuildingTypeEntries = new List<ParcelBuildingTypeEntry>();
			AssetBundleProvider.Models().
				Progress((float modelsAssetBundleProgress) =>
				{
					// The bundle load covers 0.1 to 0.55: progress 0.5 gives 0.1 + 0.25 * 0.9 =
					// 0.325, and 1 gives 0.55.
					initializeBuildingTypesPromise.ReportProgress(.1f + (modelsAssetBundleProgress / 2) * .9f);
				})
				.Then((ab) =>
				{
					bundleName = ab.name;

					var parcelBuildTypeRequest = ab.LoadAllAssetsAsync<ParcelBuildingTypeScriptableObject>();
					var materialRequest = ab.LoadAllAssetsAsync<Material>();

					return new List<AssetBundleRequest> { parcelBuildTypeRequest, materialRequest };
				})
				.Then((reqs) =>
				{
					// The material request is started here but not awaited; only the building-type
					// request continues down the chain.
					MaterialPromise(reqs[1]);
					return reqs[0];
				})
				.Then(req => BuildTypePromise(req))
				.Progress((float assetBundleProgress) =>
				{
					// The building-type request covers 0.55 to 1: progress 1 gives 0.55 + 0.5 *
					// 0.9 = 1.0.
					initializeBuildingTypesPromise.ReportProgress(.55f + (assetBundleProgress / 2) * .9f);
				})
				.Finally(() => { initializeBuildingTypesPromise.ReportProgress(1f); })
				.Done((buildingTypeEntries) =>
				{
					_backendParcelBuildingTypeEntries = buildingTypeEntries;
					assetBundleDone = true;
				}, (ex) =>
				{
					// On a failure anywhere in the chain the timer is stopped, so the wait below
					// is no longer polled, and the returned promise is rejected instead.
					Ixnovio.Common.Log.Exception(ex.Message, "BuildingTypeProviderBridge Asset Bundle Failure!");
					PromiseTimerRunner.Stop(initializeBuildingTypesPromiseTimer);
					initializeBuildingTypesPromise.Reject(ex);
				});

			// Resolves only after the bundle chain's Done sets assetBundleDone; bridgeDone is
			// already set synchronously above.
			initializeBuildingTypesPromiseTimer.WaitUntil((timeData) => bridgeDone && assetBundleDone).Done(() =>
			{
				PromiseTimerRunner.Stop(initializeBuildingTypesPromiseTimer);
				if (curBaseInfo.IsPlayers)
				{
					var combinedParcelTypeEntry = new List<ParcelBuildingTypeEntry>();

					foreach (ParcelBuildingTypeEntry buildingItem in buildingList)
					{
						// Each caller entry is matched to the first bundle entry with the same
						// ParcelBuildingType. Caller entries with no match are dropped, and bundle
						// entries with no caller entry are left out of the result. The matched
						// bundle object is changed in place, taking list entry, counts, sample and
						// research from the caller.
						ParcelBuildingTypeEntry newBuildingItem = _backendParcelBuildingTypeEntries.FirstOrDefault(bt => bt.ParcelBuildingType == buildingItem.ParcelBuildingType);
						if (newBuildingItem != null)
						{
							newBuildingItem.BuildingListEntry = buildingItem.BuildingListEntry;
							newBuildingItem.CurrentBuildingCount = buildingItem.CurrentBuildingCount;
							newBuildingItem.MaxBuildingCount = buildingItem.MaxBuildingCount;
							newBuildingItem.SampleBuilding = buildingItem.SampleBuilding;
							newBuildingItem.RequiredResearch = buildingItem.RequiredResearch;
							combinedParcelTypeEntry.Add(newBuildingItem);
						}
					}

					BuildingTypes = combinedParcelTypeEntry;
				}
				else
				{
					BuildingTypes = _backendParcelBuildingTypeEntries;
				}
				initializeBuildingTypesPromise.Resolve(BuildingTypes);
			});

			return initializeBuildingTypesPromise;
		}

		private IPromise MaterialPromise(AssetBundleRequest materialRequest)
		{
			var materialPromise = new Promise();
			materialRequest.WaitUntilDone().Progress((float materialRequestProgress) =>
			{
				materialPromise.ReportProgress(materialRequestProgress);
			})
			.Done(()=>
			{
				AssetBundleProvider.FixMaterials(materialRequest);
				materialPromise.Resolve();
			}, (ex) =>
			{
				materialPromise.Reject(ex);
			});
			return materialPromise;
		}
	}
}
