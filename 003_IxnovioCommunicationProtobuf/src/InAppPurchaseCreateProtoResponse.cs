/*
 * Defines the protobuf-net reply to creating an in-app purchase: the status fields plus the
 * player's updated resources, cards and transaction queue.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System.Collections.Generic;
    using ProtoBuf;

	
    [ProtoContract()]
	public class InAppPurchaseCreateProtoResponse : IProtoResponseBase, IResourceResponse
{
    [ProtoMember(1)]
  public bool Success { get; set; }
    [ProtoMember(2)]
  public string ErrorDetails { get; set; }
    [ProtoMember(3)]
  public uint ErrorType { get; set; }
    /// <summary>
    /// RequestUnitCharge, CorrelationId and PendingPushNotifications use tags 4 to 6 here rather
    /// than 50 to 52, so this class's own numbering governs decoding.
    /// </summary>
    [ProtoMember(4)]
  public double RequestUnitCharge { get; set; }
    [ProtoMember(5)]
  public string CorrelationId { get; set; }
    [ProtoMember(6)]
  public bool PendingPushNotifications { get; set; }
    [ProtoMember(7)]
  public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
    [ProtoMember(8)]
  public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
    [ProtoMember(9)]
  public IEnumerable<TransactionProto> InventoryQueue { get; set; }
}
}
