/*
 * Defines the protobuf-net reply to a parcel building update. It carries the status fields, the
 * building's new state, the player's updated resources, cards and transaction queue, new citizen
 * timing and alert icons.
 */
namespace Ixnovio.Communication.Protobuf
{
	using System.Collections.Generic;
	using System;
	using ProtoBuf;

    [ProtoContract()]
    public class ParcelBuildingUpdateProtoResponse : IProtoResponseBase, IResourceResponse, IAlertIconResponse
	{
		[ProtoMember(1)]
		public bool Success { get; set; }

		[ProtoMember(2)]
		public string ErrorDetails { get; set; }

		[ProtoMember(3)]
		public uint ErrorType { get; set; }

		[ProtoMember(50)]
		public double RequestUnitCharge { get; set; }

		[ProtoMember(51)]
		public string CorrelationId { get; set; }

		/// <summary>
		/// Tags 4 to 10 follow tags 50 and 51 in declaration order. Only the numbers set the wire
		/// layout, and they must match the peer's copy of this contract.
		/// </summary>
		[ProtoMember(4)]
		public ParcelBuildingProto UpdatedParcelBuilding { get; set; }

		[ProtoMember(5)]
		public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

		[ProtoMember(6)]
		public IEnumerable<CardProto> UpdatedCardInventory { get; set; }

		[ProtoMember(7)]
		public IEnumerable<TransactionProto> InventoryQueue { get; set; }

		/// <summary>
		/// Both citizen times are DateTime values in protobuf-net's own encoding. A DateTime that
		/// is never set still holds its default value.
		/// </summary>
		[ProtoMember(8)]
		public DateTime UpdatedNextCitizenStartAt { get; set; }

		[ProtoMember(9)]
		public DateTime UpdatedNextCitizenAvailableAt { get; set; }

        [ProtoMember(10)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
