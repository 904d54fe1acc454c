/*
 * Exposes sound asset groups as promises plus an IsDone flag, so callers can chain on a group
 * whether or not it is ready yet.
 */
using RSG;

namespace Ixnovio.Mobile.Sounds
{
    public interface ISoundProvider
    {
        bool IsDone { get; }
        IPromise<SoundsMusic> SoundsMusic { get; }
        /// <summary>
        /// Each unit kind has its own property of the shared SoundsUnit type; the two building
        /// properties share SoundsBuilding the same way.
        /// </summary>
        IPromise<SoundsUnit> AxemanUnit { get; }
        IPromise<SoundsUnit> ArcherUnit { get; }
        IPromise<SoundsUnit> BatteringRamUnit { get; }
        IPromise<SoundsUnit> CatapultUnit { get; }
        IPromise<SoundsUnit> DragonUnit { get; }
        IPromise<SoundsUnit> RaiderUnit { get; }
        IPromise<SoundsUnit> SorceressUnit { get; }
        IPromise<SoundsUnit> WarElephantUnit { get; }
        IPromise<SoundsBuilding> BarrelRocketBuilding { get; }
        IPromise<SoundsBuilding> MortarBuilding { get; }
        IPromise<SoundsEffects> SoundsEffects { get; }
    }
}
