using System;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Api.Poco
{
    public class BarrackUnit
    {
        public TroopTypeEnum UnitType { get; set; }
        public DateTime AvailableAfter { get; set; }
        public DateTime CreatedAt { get; set; }

        public bool IsFinished
        {
            // Compared against IxnovioTime.UtcNow rather than DateTime.UtcNow, so the result changes
            // as that clock moves and is re-evaluated on every read.
            get { return AvailableAfter <= IxnovioTime.UtcNow; }
        }

        public string Id { get; set; }

        /// <summary>
        /// Copies fields one to one; the numeric unit type is cast to TroopTypeEnum without range
        /// checking.
        /// </summary>
        public static explicit operator BarrackUnit(BarrackUnitProto dto)
        {
            var barrackUnit = new BarrackUnit()
            {
                UnitType = (TroopTypeEnum)dto.UnitType,
                AvailableAfter = dto.AvailableAfter,
                CreatedAt = dto.CreatedAt,
                Id = dto.Id
            };

            return barrackUnit;
        }
    }
}
