/*
 * Manages the player's army through promises. Available units, recruiting units and troop stats
 * each pair a getter with a change event. Barrack units are created from troop types, removed by
 * recruiting id or by available type, and recruiting ones can receive runes. The ReSetup methods
 * replace either collection, and Setup takes an Army or returns a promise.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public interface IArmyProvider {
        IPromise<IEnumerable<BarrackUnit>> GetAvailableBarrackUnits();
        event BarrackUnitCollectionEventHandler OnAvailableBarrackUnitsChanged;

        IPromise<IEnumerable<BarrackUnit>> GetRecruitingBarrackUnits();
        event BarrackUnitCollectionEventHandler OnRecruitingBarrackUnitsChanged;

        /// <summary>
        /// Stats are nested by troop type and then by uint level, which is the same pair
        /// GetTroopStat takes.
        /// </summary>
        IPromise<Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>>> GetTroopStats();
        event TroopUnitCollectionEventHandler OnTroopStatsChanged;
        IPromise<TroopUnit> GetTroopStat(TroopTypeEnum troopType, uint level);

        IPromise<Army> CreateBarrackUnits(IEnumerable<TroopTypeEnum> troopTypes);

        IPromise<IEnumerable<BarrackUnit>> RemoveRecruitingBarrackUnit(string troopId);
        IPromise<IEnumerable<BarrackUnit>> RemoveAvailableBarrackUnit(TroopTypeEnum troopType);

        IPromise<Army> ApplyRunesOnRecruitingBarrackUnits();

        void ReSetupRecruitingBarrackUnits(IEnumerable<BarrackUnit> newRecruitingBarrackUnits);
        void ReSetupAvailableBarrackUnits(IEnumerable<BarrackUnit> newAvailableBarrackUnits);
        void Setup(Army army);
        IPromise Setup();
    }
}
