/*
 * Describes one troop type's combat stats, army space and barracks cost, built from its proto by
 * an explicit conversion. Training time is kept as a table keyed by barracks count and is read
 * through GetBarracksWaitTime, which clamps counts that fall outside the table's keys.
 */
using Ixnovio.Communication.Protobuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixnovio.Api.Poco
{
    public class TroopUnit
    {
        /// <summary>
        /// Maps a barracks count to the training wait time at that count; the constructor stores
        /// the dictionary reference it receives, so it is shared with that dictionary.
        /// </summary>
        private Dictionary<uint, TimeSpan> _barracksWaitTime;

        public TroopTypeEnum TroopType { get; set; }

        public float Speed { get; set; }

        public float Range { get; set; }

        public float Damage { get; set; }

        public int Hp { get; set; }
        
        public float HitSpeed { get; set; }
        public PreferredTargetEnum PreferredTarget { get; set; }
        public AttackTypeEnum AttackType { get; set; }
        public bool IsMercenary { get; set; }
        public float DamageDelay { get; set; }
        public int ArmySpace { get; set; }

        public List<Resource> BarracksCost { get; set; }
        
        public TroopUnit()
        {
            _barracksWaitTime = new Dictionary<uint, TimeSpan>();
        }

        public TroopUnit(Dictionary<uint, TimeSpan> barracksWaitTime)
        {
            _barracksWaitTime = barracksWaitTime;
        }

        /// <summary>
        /// A count below the smallest key takes the smallest key's time, and a count above the
        /// largest key takes the largest key's time. A count between keys that is not itself a key
        /// also falls back to the smallest key's time. Example with keys 1 and 5: 0 gives key 1, 9
        /// gives key 5 and 3 gives key 1. An empty table makes Min() throw
        /// InvalidOperationException.
        /// </summary>
        public TimeSpan GetBarracksWaitTime(uint barracksAmount)
        {
            if (barracksAmount < _barracksWaitTime.Keys.Min())
            {
                return _barracksWaitTime[_barracksWaitTime.Keys.Min()];

            }
            else if (barracksAmount > _barracksWaitTime.Keys.Max())
            {
                return _barracksWaitTime[_barracksWaitTime.Keys.Max()];
            }
            else if (_barracksWaitTime.ContainsKey(barracksAmount))
            {
                return _barracksWaitTime[barracksAmount];
            }
            else
            {
                return _barracksWaitTime[_barracksWaitTime.Keys.Min()];
            }
        }

        public static explicit operator TroopUnit(TroopUnitProto dto)
        {
            // A null WaitTime map becomes an empty table and a null InventoryCost gives an empty
            // BarracksCost. The double stats are narrowed to float, and the numeric codes are cast
            // to their enums.
            return new TroopUnit(dto.WaitTime ?? new Dictionary<uint, TimeSpan>())
            {
                Damage = (float)dto.Damage,
                Hp = dto.Hp,
                Range = (float)dto.Range,
                Speed = (float)dto.Speed,
                TroopType = (TroopTypeEnum)dto.TroopType,
                AttackType = (AttackTypeEnum)dto.AttackType,
                PreferredTarget = (PreferredTargetEnum)dto.PreferredTarget,
                HitSpeed = (float)dto.HitSpeed,
                BarracksCost = dto.InventoryCost != null ? dto.InventoryCost.Select(rp => (Resource) rp).ToList() : new List<Resource>(),
                IsMercenary = dto.IsMercenary,
                DamageDelay = (float)dto.DamageDelay,
                ArmySpace = dto.ArmySpace
            };
        }
    }
}
