/*
 * Payload of a notification: a numeric type, an identifier and the player, then fields about a
 * raid (raider name, time, outcome, resources taken, the updated inventory and transaction queue)
 * and outpost details. NotificationType and Outcome are raw uints rather than typed enums, so the
 * receiver maps the numbers itself.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.NotificationData
{
    [ProtoContract]
    public class NotificationDataProto
    {
        [ProtoMember(1)]
        public uint NotificationType { get; set; }
        [ProtoMember(2)]
        public string Identifier { get; set; }
        [ProtoMember(3)]
        public string PlayerId { get; set; }
        [ProtoMember(4)]
        public string RaiderUserName { get; set; }
        [ProtoMember(5)]
        public DateTime RaidedAt { get; set; }
        [ProtoMember(6)]
        public uint Outcome { get; set; }
        [ProtoMember(7)]
        public IEnumerable<ResourceProto> ResourcesRaided { get; set; }
        [ProtoMember(8)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        [ProtoMember(9)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        /// <summary>
        /// Maps each damaged building's string id to a uint, which protobuf-net writes as repeated
        /// key/value entries.
        /// </summary>
        [ProtoMember(10)]
        public IDictionary<string,uint> DamagedBuildingIds { get; set; }
        [ProtoMember(11)]
        public string OutpostCityName { get; set; }
        [ProtoMember(12)]
        public int ResourceReserve { get; set; }
        [ProtoMember(13)]
        public string OutpostId { get; set; }
    }
}
