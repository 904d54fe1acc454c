/*
 * Loads visual effects, each as a promise of a GameObject. Most take no arguments. Others select
 * the effect by item type, troop type or loot crate building type, or take a uint level for the
 * launches.
 */
using RSG;
using Ixnovio.Communication.Protobuf;
using UnityEngine;

namespace Ixnovio.Mobile.Bridge {
    public interface IVfxProvider {
        IPromise<GameObject> ChestOpeningGlow(BuildingTypeEnum lootCrateType);
        IPromise<GameObject> ResourcePop(ItemTypeEnum itemType);
        IPromise<GameObject> ResourceUICollection(ItemTypeEnum itemType);
        IPromise<GameObject> BuildingUpgradeComplete();
        IPromise<GameObject> MortarExplosion();
        IPromise<GameObject> BarrelRocketExplosion();
        /// <summary>
        /// The launch effects take a uint level, while the matching MortarExplosion and
        /// BarrelRocketExplosion take nothing.
        /// </summary>
        IPromise<GameObject> BarrelRocketLaunch(uint level);
        IPromise<GameObject> MortarLaunch(uint level);
        IPromise<GameObject> OutpostShield();
        IPromise<GameObject> LootingEffect(ItemTypeEnum itemType);
        IPromise<GameObject> TroopDeath(TroopTypeEnum troopType);
        IPromise<GameObject> DragonFireBreath();
        IPromise<GameObject> SorceressProjectile();
        IPromise<GameObject> SorceressImpact();
        IPromise<GameObject> BuildingFire();
        IPromise<GameObject> BuildingUpgradingEffect();
        IPromise<GameObject> BuildingResearchingEffect();
        IPromise<GameObject> BuildingRecruitingEffect();
    }
}
