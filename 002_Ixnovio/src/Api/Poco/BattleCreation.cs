/*
 * Holds the server's answer to creating a battle: the battle id and one BattleBuff per parcel
 * building type.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class BattleCreation
    {
        public string BattleId { get; set; }
        public Dictionary<ParcelBuildingTypeEnum, BattleBuff> BuildingBuffs { get; set; }

        /// <summary>
        /// The default id "No Battle Id!" is the same text the conversion uses when the proto id is
        /// null or empty, so both paths agree.
        /// </summary>
        public BattleCreation()
        {
            BattleId = "No Battle Id!";
            BuildingBuffs = new Dictionary<ParcelBuildingTypeEnum, BattleBuff>();
        }
        
        /// <summary>
        /// Null buff entries become a new BattleBuff with zero values and an empty BuffType map.
        /// </summary>
        public static implicit operator BattleCreation(BattleCreateProtoResponse dto)
        {
            var battleCreation = new BattleCreation
            {
                BattleId = string.IsNullOrEmpty(dto.BattleId) ? "No Battle Id!" : dto.BattleId,
                BuildingBuffs = dto.BuildingBuffs != null ? dto.BuildingBuffs.ToDictionary(bb => (ParcelBuildingTypeEnum)bb.Key, bb => (bb.Value != null) ? (BattleBuff)bb.Value : new BattleBuff()) : new Dictionary<ParcelBuildingTypeEnum, BattleBuff>()                 
            };

            return battleCreation;
        }
    }
}
