/*
 * Gives the axeman unit behaviour a spearman model, instantiated from the models asset bundle at
 * 1.4 scale; it creates no shadow, and the returned promise resolves once the model exists.
 */
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class SentryBattleUnit : AxemanBattleUnit
    {
        protected override IPromise<GameObject> SetupUnitGameObject()
        {
            Promise<GameObject> setupUnitGameObjectPromise = new Promise<GameObject>();

            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("Spearman"))
                .Done(axemanPrefab => {
                    _unitGameObject = Instantiate(axemanPrefab);
                    _unitGameObject.transform.localScale = Vector3.one * 1.4f;

                    setupUnitGameObjectPromise.Resolve(_unitGameObject);
                });

            return setupUnitGameObjectPromise;
        }
    }
}
