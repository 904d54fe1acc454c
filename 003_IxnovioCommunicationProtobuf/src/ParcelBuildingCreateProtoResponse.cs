/*
 * Defines the protobuf-net reply to creating a parcel building. It carries the status fields, the
 * new building's state, the player's updated resources, cards and transaction queue, alert icons
 * and updated citizen timing.
 */
namespace Ixnovio.Communication.Protobuf
{
	using System.Collections.Generic;
    using System;
    using ProtoBuf;
    
    [ProtoContract()]
    public class ParcelBuildingCreateProtoResponse : IProtoResponseBase, IResourceResponse, IAlertIconResponse
	{
        /// <summary>
        /// Starts UpdatedPlayerInventory as an empty list, so code that fills a reply can read it
        /// without a null check. The other collections start null.
        /// </summary>
        public ParcelBuildingCreateProtoResponse()
        {
            UpdatedPlayerInventory = new List<ResourceProto>();
        }

        [ProtoMember(1)]
        public bool Success { get; set; }
        /// <summary>
        /// ErrorType is tag 2 and ErrorDetails is tag 3 here, the reverse of the other responses,
        /// so peers must decode this class by its own numbers.
        /// </summary>
        [ProtoMember(2)]
        public uint ErrorType { get; set; }
        [ProtoMember(3)]
        public string ErrorDetails { get; set; }

        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        [ProtoMember(5)]
        public ParcelBuildingProto UpdatedParcelBuildingProto { get; set; }
        [ProtoMember(6)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        [ProtoMember(7)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        [ProtoMember(8)]
        public DateTime UpdatedNextCitizenStartAt { get; set; }
        [ProtoMember(9)]
        public DateTime UpdatedNextCitizenAvailableAt { get; set; }
        [ProtoMember(10)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
