/*
 * Describes a base on the map by tile coordinates, parcel and name, and builds one from a
 * matchmaking opponent, in which case IsPlayers is false.
 */
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Api.Poco
{
    public class BaseInfo
    {
        public string BaseID { get; set; }
        public uint TileX { get; set; }
        public uint TileY { get; set; }
        public uint ParcelID { get; set; }
        public string BaseName { get; set; }
        public bool IsPlayers { get; set; }

        /// <summary>
        /// The int overload casts straight to uint, so callers must pass non-negative values; a
        /// negative int would wrap to a large unsigned number.
        /// </summary>
        public BaseInfo(int tileX, int tileY, int parcelId, bool isPlayers, string baseName, string baseId)
        {
            TileX = (uint)tileX;
            TileY = (uint)tileY;
            ParcelID = (uint)parcelId;
            IsPlayers = isPlayers;
            BaseName = baseName;
            BaseID = baseId;
        }

        public BaseInfo(uint tileX, uint tileY, uint parcelId, bool isPlayers, string baseName, string baseId)
        {
            TileX = tileX;
            TileY = tileY;
            ParcelID = parcelId;
            IsPlayers = isPlayers;
            BaseName = baseName;
            BaseID = baseId;
        }
        
        public static implicit operator BaseInfo(MatchmakingOpponentResponse dto) {
            // LocationToVector2 turns the proto location into a vector whose x and y are cast to
            // uint tile coordinates; the parcel id comes from the proto field, not from that
            // vector.
            var tileAndParcel = dto.Location.LocationToVector2();
            return new BaseInfo((uint)tileAndParcel.x, (uint)tileAndParcel.y, dto.ParcelID, false, dto.BaseName, dto.BaseId);
        }        
    }
}
