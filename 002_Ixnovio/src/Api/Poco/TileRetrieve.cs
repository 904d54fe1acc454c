/*
 * Wraps the map entities on a tile, each one converted from the tile retrieve response.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class TileRetrieve 
    {
        public TileRetrieve()
        {
            this.Buildings = new List<MapEntity>();
        }

        public List<MapEntity> Buildings { get; set; }

        public static implicit operator TileRetrieve(TileRetrieveProtoResponse dto)
        {
            // The initializer replaces the constructor's empty list, and each building proto is
            // cast to MapEntity in response order.
            return new TileRetrieve
            {
                Buildings = dto.Buildings?.Select(b => (MapEntity) b).ToList()
            };
        }
    }
}
