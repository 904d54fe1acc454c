/*
 * Maps each game visual effect request to a named prefab in the models asset bundle and hands it
 * back as a promise. Every public method only chooses an asset name, sometimes from an enum value
 * or a level, and passes it to ModelFetch. ModelFetch loads the bundle, fetches the GameObject,
 * and forwards weighted progress and the final result or error to a new promise for each call.
 * Enum values and levels that have no match fall back to a default asset instead of failing.
 */
using System;
using RSG;
using Ixnovio.Extensions;
using UnityEngine;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge
{
    public class AssetBundleVFXProvider : IVfxProvider
    {
        // Buildings
        public IPromise<GameObject> BuildingFire()
        {
            return ModelFetch("vfx_Burning");
        }

        public IPromise<GameObject> BuildingUpgradeComplete()
        {
            return ModelFetch("vfx_BuildingUpgrade_v1");
        }

        public IPromise<GameObject> ChestOpeningGlow(BuildingTypeEnum lootCrateType)
        {
            // Crate types without their own colour fall back to the white glow, the same as
            // CommonLootCrate.
            switch (lootCrateType)
            {
                case BuildingTypeEnum.CommonLootCrate:
                    return ModelFetch("vfx_ChestOpenWhite_v1");

                case BuildingTypeEnum.RareLootCrate:
                    return ModelFetch("vfx_ChestOpenBlue_v1");

                case BuildingTypeEnum.LegendaryLootCrate:
                    return ModelFetch("vfx_ChestOpenOrange_v1");

                case BuildingTypeEnum.EpicLootCrate:
                    return ModelFetch("vfx_ChestOpenViolet_v1");

                default:
                    return ModelFetch("vfx_ChestOpenWhite_v1");
            }
        }

        // Heroes
        public IPromise<GameObject> DragonFireBreath()
        {
            return ModelFetch("vfx_DragonFire");
        }

        public IPromise<GameObject> SorceressProjectile()
        {
            return ModelFetch("vfx_FireballProjectile_v3");
        }

        public IPromise<GameObject> SorceressImpact()
        {
            return ModelFetch("vfx_FireballImpact_v1");
        }

        // Weapons
        public IPromise<GameObject> MortarExplosion()
        {
            return ModelFetch("vfx_MortarBombExplosion");
        }

        public IPromise<GameObject> BarrelRocketExplosion()
        {
            return ModelFetch("vfx_RocketExplosions_v1");
        }

        public IPromise<GameObject> BarrelRocketLaunch(uint level)
        {
            // Levels 0 to 5 use the v1 warm-up effect and 6 and above use v2, because the test is
            // strictly less than 6; for example, level 5 gives v1 and level 6 gives v2.
            return level < 6u ? ModelFetch("vfx_RocketWarmingUp_v1") : ModelFetch("vfx_RocketWarmingUp_v2");
        }

        public IPromise<GameObject> MortarLaunch(uint level)
        {
            // Only levels 1, 2 and 3 have their own launch effect; level 0 and anything above 3
            // reuse the v1 asset through the default branch.
            switch (level)
            {
                case 1:
                    return ModelFetch("vfx_MortarLaunching_v1");

                case 2:
                    return ModelFetch("vfx_MortarLaunching_v2");

                case 3:
                    return ModelFetch("vfx_MortarLaunching_v3");

                default:
                    return ModelFetch("vfx_MortarLaunching_v1");
            }
        }

        public IPromise<GameObject> OutpostShield()
        {
            return ModelFetch("vfx_ShieldWarmpUp_v1");
        }

        // Special Actions
        public IPromise<GameObject> LootingEffect(ItemTypeEnum itemType)
        {
            // Only Wood and Stone have looting effects; any other item type, Gold included, gets
            // the wood effect.
            switch (itemType)
            {
                case ItemTypeEnum.Wood:
                    return ModelFetch("vfx_Looting_wood");

                case ItemTypeEnum.Stone:
                    return ModelFetch("vfx_Looting_stone");

                default:
                    return ModelFetch("vfx_Looting_wood");
            }
        }

        public IPromise<GameObject> ResourcePop(ItemTypeEnum itemType)
        {
            // Gold, Wood and Stone each map to their own pop effect, and any other item type falls
            // back to the gold pop.
            switch (itemType)
            {
                case ItemTypeEnum.Gold:
                    return ModelFetch("vfx_GoldPop");

                case ItemTypeEnum.Wood:
                    return ModelFetch("vfx_WoodPop");

                case ItemTypeEnum.Stone:
                    return ModelFetch("vfx_StonePop");

                default:
                    return ModelFetch("vfx_GoldPop");
            }
        }

        public IPromise<GameObject> ResourceUICollection(ItemTypeEnum itemType)
        {
            // Picks the prefab that moves the collected resource, with the same Gold, Wood and
            // Stone mapping and gold fallback as ResourcePop.
            switch (itemType)
            {
                case ItemTypeEnum.Gold:
                    return ModelFetch("GoldMover");

                case ItemTypeEnum.Wood:
                    return ModelFetch("WoodMover");

                case ItemTypeEnum.Stone:
                    return ModelFetch("StoneMover");

                default:
                    return ModelFetch("GoldMover");
            }
        }

        public IPromise<GameObject> BuildingUpgradingEffect()
        {
            return ModelFetch("vfx_BuildingUpgradingGreen_v3");
        }

        public IPromise<GameObject> BuildingResearchingEffect()
        {
            return ModelFetch("vfx_UniversityResearchBlueOrange_v1");
        }

        public IPromise<GameObject> BuildingRecruitingEffect()
        {
            return ModelFetch("vfx_ToopsRecruitingRedOrange_v1");
        }

        public IPromise<GameObject> TroopDeath(TroopTypeEnum troopType)
        {
            return ModelFetch("vfx_TroopDie");
        }

        /// <summary>
        /// Wraps the two-stage load in a fresh promise so callers see one progress range and one
        /// outcome. Bundle loading fills 0 to 0.8 and fetching the named asset fills 0.8 to 0.9, so
        /// a bundle at 0.5 reports 0.4 and an asset fetch at 0.5 reports 0.85.
        /// </summary>
        private IPromise<GameObject> ModelFetch(string name)
        {
            Promise<GameObject> vfxPromise = new Promise<GameObject>();

            // Finally runs on success and on failure, so progress always reaches 1.0 before Done
            // resolves with the fetched GameObject or rejects with the error from either stage.
            AssetBundleProvider.Models()
                .Progress(modelsAssetBundleProgress => vfxPromise.ReportProgress(modelsAssetBundleProgress * 0.8f))
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>(name))
                .Progress(fetchAssetProgress => vfxPromise.ReportProgress(0.8f + (fetchAssetProgress * 0.1f)))
                .Finally(() => vfxPromise.ReportProgress(1.0f))
                .Done(go => vfxPromise.Resolve(go), ex => vfxPromise.Reject(ex));

            return vfxPromise;
        }
    }
}
