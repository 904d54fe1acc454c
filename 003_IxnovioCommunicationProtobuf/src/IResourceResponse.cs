/*
 * Declares three settable sequences a response can carry: updated resources, updated cards, and
 * TransactionProto entries named as an inventory queue.
 */
namespace Ixnovio.Communication.Protobuf
{
    #region

    using global::System.Collections.Generic;
    using global::ProtoBuf;

    #endregion

    [ProtoContract]
    public interface IResourceResponse
    {
        IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        IEnumerable<CardProto> UpdatedCardInventory { get; set; }

        IEnumerable<TransactionProto> InventoryQueue { get; set; }
    }
}
