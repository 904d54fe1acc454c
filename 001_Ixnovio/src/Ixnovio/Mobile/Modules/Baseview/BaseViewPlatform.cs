/*
 * Builds and swaps the platform model that sits under the base view. Inject subscribes to the base
 * provider's load event. Each load takes the skin of the first center-tower building, or the
 * default skin, and passes it to SetupPlatform. SetupPlatform fetches the matching prefab from the
 * models asset bundle, destroys any previous instance and parents a new one at this object's
 * origin with the inspector scale. Its promise resolves after placement or rejects with the fetch
 * error.
 */
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UnityWrapper;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BaseViewPlatform : MonoBehaviour
    {
        private IBaseProvider _baseProvider;
        private IDestroyer _destroyer;

        /// <summary>
        /// Scale set in the inspector and applied to every platform instance in place of the
        /// prefab's own scale.
        /// </summary>
        [SerializeField]
        private Vector3 _localScale;

        /// <summary>
        /// The one live platform instance; each successful SetupPlatform call replaces it, and the
        /// old one is destroyed through the injected destroyer.
        /// </summary>
        private GameObject _platform;

        [Inject]
        public void Inject(IBaseProvider baseProvider, IDestroyer destroyer)
        {
            _baseProvider = baseProvider;
            _destroyer = destroyer;

            // The platform is built only from this event, so a base load must fire after injection
            // for any platform to appear.
            _baseProvider.OnBaseLoaded += BaseProvider_OnBaseLoaded;
        }

        /// <summary>
        /// Uses the skin of the Great Hall (center tower); with none, the default skin is used.
        /// </summary>
        private void BaseProvider_OnBaseLoaded()
        {
            BuildingSkinEnum skin = BuildingSkinEnum.Default;
            // Takes the first center tower in the dictionary's value order; any other building
            // types are ignored.
            ParcelBuilding parcelBuildingInfo = _baseProvider.LoadedBase.ParcelBuildings.Values.
                                                FirstOrDefault(b => b.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower);
            if (parcelBuildingInfo != null)
            {
                skin = parcelBuildingInfo.ParcelBuildingSkin;
            }

            // The promise is not awaited here; the platform appears whenever the asset arrives.
            SetupPlatform(skin);
        }

        public IPromise SetupPlatform(BuildingSkinEnum parcelBuildingSkinEnum)
        {
            Promise promise = new Promise();

            // A skin value X maps to the asset name BaseViewPlatform_X, while the default skin
            // uses the bare name BaseViewPlatform.
            string platformName = string.Format("BaseViewPlatform_{0}", parcelBuildingSkinEnum.ToString());
            if (parcelBuildingSkinEnum == BuildingSkinEnum.Default)
            {
                platformName = "BaseViewPlatform";
            }

            AssetBundleProvider.Models().Then(assetBundle => assetBundle.FetchAsset<GameObject>(platformName)).Done(
                baseViewPlatformPrefab =>
                {
                    // The old platform is removed only after the new prefab has loaded, so a
                    // failed fetch leaves the current one in place.
                    if (_platform != null)
                    {
                        _destroyer.Destroy(_platform);
                    }

                    _platform = Instantiate(baseViewPlatformPrefab);
                    _platform.transform.localScale = _localScale;

                    // SetParent keeps the world position by default, so local position and
                    // rotation are zeroed afterwards to centre the platform on this object.
                    _platform.transform.SetParent(transform);
                    _platform.transform.localPosition = Vector3.zero;
                    _platform.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    promise.Resolve();
                },
                ex =>
                {
                    promise.Reject(ex);
                });

            return promise;
        }
    }
}
