/*
 * Groups a player's troop units that are available or still training, together with stat tables
 * per troop type. Two implicit conversions fill it from different server responses. The
 * constructor and both conversions leave none of the three collections null.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Rune;

namespace Ixnovio.Api.Poco
{
    public class Army
    {
        public Army()
        {
            AvailableTroopUnits = new List<BarrackUnit>();
            TrainingTroopUnits = new List<BarrackUnit>();
            TroopStats = new Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>>();
        }

        public IEnumerable<BarrackUnit> AvailableTroopUnits { get; set; }

        public IEnumerable<BarrackUnit> TrainingTroopUnits { get; set; }

        public Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>> TroopStats { get; set; }

        #region Conversions

        /// <summary>
        /// Troop type keys arrive as numbers and are cast to TroopTypeEnum. Each inner map keeps
        /// its uint key and casts its value to TroopUnit. The two unit lists stay deferred Select
        /// projections over the response.
        /// </summary>
        public static implicit operator Army(PlayerRetrieveProtoResponse dto)
        {
            return new Army
            {
                AvailableTroopUnits = dto.AvailableTroopUnits == null ? new List<BarrackUnit>() : dto.AvailableTroopUnits.Select(bup => (BarrackUnit)bup),
                TrainingTroopUnits = dto.TrainingTroopUnits == null ? new List<BarrackUnit>() : dto.TrainingTroopUnits.Select(bup => (BarrackUnit)bup),
                TroopStats = dto.TroopStats == null ? new Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>>() :
                    dto.TroopStats.ToDictionary(ts => (TroopTypeEnum)ts.Key,
                                                ts => ts.Value.ToDictionary(tu => tu.Key,
                                                                            tu => (TroopUnit)tu.Value))
            };
        }

        /// <summary>
        /// This response carries no stat tables, so TroopStats starts empty here and is not taken
        /// from any earlier Army.
        /// </summary>
        public static implicit operator Army(AppliedRunesTroopUnitProtoResponse dto)
        {
            return new Army
            {
                AvailableTroopUnits = dto.AvailableTroopUnits == null ? new List<BarrackUnit>() : dto.AvailableTroopUnits.Select(bup => (BarrackUnit)bup),
                TrainingTroopUnits = dto.TrainingTroopUnits == null ? new List<BarrackUnit>() : dto.TrainingTroopUnits.Select(bup => (BarrackUnit)bup),
                TroopStats = new Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>>()
            };
        }

        #endregion
    }
}
