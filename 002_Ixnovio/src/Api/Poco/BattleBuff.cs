/*
 * Holds the four numeric battle buff values plus a map from each buff type to its operator,
 * converted from the battle buff proto.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class BattleBuff
    {
        public double HealthBuff { get; set; }
        public double AttackBuff { get; set; }
        public double HitSpeedBuff { get; set; }
        public double SpeedBuff { get; set; }        
        public Dictionary<BuffTypeEnum, BuffOperatorEnum> BuffType { get; set; }

        /// <summary>
        /// Starting BuffType as an empty dictionary lets instances built this way be read without
        /// null checks, including the fallback BattleCreation uses for null buffs.
        /// </summary>
        public BattleBuff()
        {
            BuffType = new Dictionary<BuffTypeEnum, BuffOperatorEnum>();
        }
        
        /// <summary>
        /// A null proto map yields an empty dictionary; otherwise each key and value is cast to its
        /// enum, keeping the numbers unchanged.
        /// </summary>
        public static explicit operator BattleBuff(BattleBuffProto dto)
        {
            var battleBuff = new BattleBuff
            {
                HealthBuff = dto.HealthBuff,
                AttackBuff = dto.AttackBuff,
                HitSpeedBuff = dto.HitSpeedBuff,
                SpeedBuff = dto.SpeedBuff, 
                BuffType = dto.BuffType != null ? dto.BuffType.ToDictionary(bt => (BuffTypeEnum)bt.Key, bt => (BuffOperatorEnum)bt.Value) : new Dictionary<BuffTypeEnum, BuffOperatorEnum>()                 
            };

            return battleBuff;
        }
    }
}
