/*
 * Reply to a matchmaking opponent request. Beyond the status header and inventory updates, it
 * returns the opponent's location string, parcel id, base name and base id in body tags 5 to 11.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class MatchmakingOpponentResponse  : IProtoResponseBase, IResourceResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }

        /// <summary>
        /// Declared before CorrelationId but written under tag 52. Wire order follows tag numbers,
        /// not the order of declarations.
        /// </summary>
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(5)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        [ProtoMember(6)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }

        [ProtoMember(7)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }

        [ProtoMember(8)]
        public string Location { get; set; }

        /// <summary>
        /// The parcel id is a uint, while ParcelListProtoResponse lists parcels as int.
        /// </summary>
        [ProtoMember(9)]
        public uint ParcelID { get; set; }

        [ProtoMember(10)]
        public string BaseName { get; set; }

        [ProtoMember(11)]
        public string BaseId { get; set; }
    }
}
