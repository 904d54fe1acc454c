/*
 * Returns asset bundles as promises for mapping, UI, models, sounds and text, and fixes materials
 * from a bundle request. default(AssetBundlePlatform) is Android, its first member.
 */
using RSG;
using UnityEngine;

namespace Ixnovio.Common {
    public enum AssetBundlePlatform {
        Android,
        iOS,
        Windows
    }

    public interface IAssetBundleProvider {
        void FixMaterials(AssetBundleRequest materialsRequest);
        IPromise<AssetBundle> Mapping();
        IPromise<AssetBundle> UI();
        IPromise<AssetBundle> Models();
        IPromise<AssetBundle> Sounds();
        IPromise<AssetBundle> Text();
    }
}
