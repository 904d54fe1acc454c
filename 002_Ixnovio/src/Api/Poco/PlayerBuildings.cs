/*
 * Lists the player's buildings as map entities. They are converted from the base buildings of a
 * building response or from the tile buildings of a player retrieve response, and a missing list
 * becomes empty.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class PlayerBuildings
    {
        public PlayerBuildings()
        {
            Buildings = new List<MapEntity>();
        }

        public IEnumerable<MapEntity> Buildings { get; set; }

        /// <summary>
        /// Select is lazy and is not materialized here, so each enumeration of Buildings runs the
        /// MapEntity conversion again and produces new objects.
        /// </summary>
        public static implicit operator PlayerBuildings(PlayerBuildingProtoResponse dto)
        {
            return new PlayerBuildings
            {
                Buildings = dto.BaseBuildings == null ? new List<MapEntity>() : dto.BaseBuildings?.Select(bp => { return (MapEntity)bp; })
            };
        }

        public static explicit operator PlayerBuildings(PlayerRetrieveProtoResponse dto)
        {
            return new PlayerBuildings
            {
                Buildings = dto.TileBuildings == null ? new List<MapEntity>() : dto.TileBuildings?.Select(bp => { return (MapEntity)bp; })
            };
        }
    }
}
