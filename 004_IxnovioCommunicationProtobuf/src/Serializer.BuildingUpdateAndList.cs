/*
 * Converts four building message types to and from the protobuf wire format as part of the partial
 * Serializer type model. It pairs a static Write with a static Read for the update request and for
 * the update and list responses, and has a Write for the patch response. Each Write first checks
 * the exact runtime type, then emits every field that differs from its default as a field header
 * plus value, and hands nested messages to the Write overload for their type inside a
 * length-prefixed sub-item. Each Read loops over field headers until the reader reports none left,
 * creates and registers the target object lazily, fills properties by field number, skips unknown
 * numbers and never returns null. Nested reads and writes sit between StartSubItem and EndSubItem,
 * so those pairs must stay balanced; the three responses share numbers 1 to 3 for status and 50 to
 * 52 for trailing metadata.
 */
namespace Ixnovio.Communication.Protobuf {
  
  
  public sealed partial class Serializer : ProtoBuf.Meta.TypeModel {
    
    /// <summary>
    /// Encodes a building update request by writing only fields that carry a value: the two
    /// nullable numbers when they have one, the two strings when not null, and the two flags only
    /// when true. Fields go out in number order, 1 to 6. A null obj fails at the first GetType
    /// call, so callers must pass an instance.
    /// </summary>
    private static void Write(BuildingUpdateProtoRequest obj, ProtoBuf.ProtoWriter dest) {
        // Rejects any subclass, because this method writes only the fields declared on
        // BuildingUpdateProtoRequest and a derived type's extra data would otherwise be dropped
        // without notice; the library's ThrowUnexpectedSubtype raises the error.
        if ((object)obj.GetType() != (object)typeof(BuildingUpdateProtoRequest)) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(BuildingUpdateProtoRequest), obj.GetType());
        }
        global::System.Nullable<uint> var_BuildingType = obj.BuildingType;
        // A nullable is written whenever it has a value, zero included, so the reader can tell 0
        // from absent; e.g. BuildingType 300 goes out as header byte 0x08 (field 1, varint)
        // followed by 0xAC 0x02.
        if (var_BuildingType != null) {
            uint val = ((uint)var_BuildingType);
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteUInt32(val, dest);
        }
        global::System.Nullable<ushort> var_Rotation = obj.Rotation;
        if (var_Rotation != null) {
            ushort val0 = ((ushort)var_Rotation);
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteUInt16(val0, dest);
        }
        // Strings are written whenever they are not null; an empty string still produces a field-3
        // entry with length zero.
        string var_BuildingName = obj.BuildingName;
        if ((var_BuildingName != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_BuildingName, dest);
        }
        bool var_UpgradeLevel = obj.UpgradeLevel;
        // Flags are written only when true, so a false flag produces no bytes and the reader
        // leaves the property at whatever the new or passed-in object already holds.
        if (var_UpgradeLevel) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_UpgradeLevel, dest);
        }
        bool var_DowngradeLevel = obj.DowngradeLevel;
        if (var_DowngradeLevel) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_DowngradeLevel, dest);
        }
        string var_BuildingId = obj.BuildingId;
        if ((var_BuildingId != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_BuildingId, dest);
        }
    }
    /// <summary>
    /// Decodes a building update request, filling obj when one is passed and otherwise creating it
    /// at the first field header. Each known field number sets one property, and a field that
    /// appears twice overwrites the earlier value, so the last one wins. Unknown numbers are
    /// skipped, and an object is returned even if the stream held no fields.
    /// </summary>
    private static BuildingUpdateProtoRequest Read(BuildingUpdateProtoRequest obj, ProtoBuf.ProtoReader source) {
        BuildingUpdateProtoRequest result;
        int fieldNumber;
        // ReadFieldHeader yields 0 at the end of the current message or sub-item, which ends the
        // loop; any positive number is a field to handle.
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            global::System.Nullable<uint> var_BuildingType;
            if (fieldNumber == 1) {
                // Creating the object inside the branch and registering it with NoteObject makes
                // the instance known to the reader before any value is stored on it; the same
                // pattern repeats in every branch and after the loop.
                if ((obj == null)) {
                    BuildingUpdateProtoRequest tmp = new BuildingUpdateProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(tmp, source);
                    obj = tmp;
                }
                // The varint is read as a uint and wrapped in a nullable, so receiving field 1
                // always yields a value, even 0; only an absent field leaves BuildingType as it
                // was.
                var_BuildingType = ((global::System.Nullable<uint>)source.ReadUInt32());
                obj.BuildingType = var_BuildingType;
                continue;
            }
            if (fieldNumber == 2) {
                if ((obj == null)) {
                    BuildingUpdateProtoRequest tmp0 = new BuildingUpdateProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(tmp0, source);
                    obj = tmp0;
                }
                // Field 2 is read as a 16-bit value to match the ushort Rotation property.
                global::System.Nullable<ushort> var_Rotation = ((global::System.Nullable<ushort>)source.ReadUInt16());
                obj.Rotation = var_Rotation;
                continue;
            }
            if (fieldNumber == 3) {
                if ((obj == null)) {
                    BuildingUpdateProtoRequest tmp1 = new BuildingUpdateProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(tmp1, source);
                    obj = tmp1;
                }
                string var_BuildingName = source.ReadString();
                // Only a non-null result is assigned, so an existing BuildingName is never
                // replaced with null; an empty string read from the wire does replace it.
                if ((var_BuildingName != null)) {
                    obj.BuildingName = var_BuildingName;
                }
                continue;
            }
            if (fieldNumber == 4) {
                if ((obj == null)) {
                    BuildingUpdateProtoRequest tmp2 = new BuildingUpdateProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(tmp2, source);
                    obj = tmp2;
                }
                // The writer omits false, so its output only ever carries true here, but a false
                // value on the wire is still read and stored.
                bool var_UpgradeLevel = source.ReadBoolean();
                obj.UpgradeLevel = var_UpgradeLevel;
                continue;
            }
            if (fieldNumber == 5) {
                if ((obj == null)) {
                    BuildingUpdateProtoRequest tmp3 = new BuildingUpdateProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(tmp3, source);
                    obj = tmp3;
                }
                bool var_DowngradeLevel = source.ReadBoolean();
                obj.DowngradeLevel = var_DowngradeLevel;
                continue;
            }
            if (fieldNumber == 6) {
                if ((obj == null)) {
                    BuildingUpdateProtoRequest tmp4 = new BuildingUpdateProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(tmp4, source);
                    obj = tmp4;
                }
                string var_BuildingId = source.ReadString();
                if ((var_BuildingId != null)) {
                    obj.BuildingId = var_BuildingId;
                }
                continue;
            }
            // An unrecognised field number still forces the object into existence, so a message
            // made only of unknown fields decodes to an empty instance rather than null.
            if ((obj == null)) {
                BuildingUpdateProtoRequest tmp5 = new BuildingUpdateProtoRequest();
                ProtoBuf.ProtoReader.NoteObject(tmp5, source);
                obj = tmp5;
            }
            // SkipField consumes the unknown value according to its wire type, which lets this
            // reader accept messages that carry fields it does not know.
            source.SkipField();
        }
        // Covers input with no fields at all, e.g. a zero-length sub-item: the loop never runs and
        // a fresh default object is returned, so the result is never null.
        if ((obj == null)) {
            BuildingUpdateProtoRequest tmp6 = new BuildingUpdateProtoRequest();
            ProtoBuf.ProtoReader.NoteObject(tmp6, source);
            obj = tmp6;
        }
        result = obj;
        return result;
    }
    
    /// <summary>
    /// Encodes an update response: status fields 1 to 3, the repeated inventory, card, transaction
    /// and alert lists as fields 4, 6, 7 and 8, the single updated building as field 5, and
    /// metadata fields 50 to 52. Defaults are omitted: false flags, a zero ErrorType or
    /// RequestUnitCharge, null strings and null lists produce no bytes.
    /// </summary>
    private static void Write(BuildingUpdateProtoResponse obj, ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(BuildingUpdateProtoResponse)) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(BuildingUpdateProtoResponse), obj.GetType());
        }
        // Success is left out when false, matching the default-skipping used for every flag here.
        bool var_Success = obj.Success;
        if (var_Success) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_Success, dest);
        }
        string var_ErrorDetails = obj.ErrorDetails;
        if ((var_ErrorDetails != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_ErrorDetails, dest);
        }
        // ErrorType 0 is left out entirely; any other value is written as a varint under field 3.
        uint var_ErrorType = obj.ErrorType;
        if ((var_ErrorType != 0)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteUInt32(var_ErrorType, dest);
        }
        // Each list element gets its own field-4 header followed by a length-prefixed sub-message,
        // so three resources produce three separate field-4 entries; an empty list writes nothing,
        // the same as null.
        global::System.Collections.Generic.IEnumerable<ResourceProto> var_UpdatedPlayerInventory = obj.UpdatedPlayerInventory;
        global::System.Collections.Generic.IEnumerable<ResourceProto> seq;
        ProtoBuf.SubItemToken token_0;
        if ((var_UpdatedPlayerInventory != null)) {
            seq = var_UpdatedPlayerInventory;
            foreach (ResourceProto child in seq) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, dest);
                // StartSubItem reserves the length prefix and EndSubItem fills it in once the
                // element is written, so the two calls must stay paired around the nested Write.
                token_0 = ProtoBuf.ProtoWriter.StartSubItem(child, dest);
                Write(child, dest);
                ProtoBuf.ProtoWriter.EndSubItem(token_0, dest);
            }
        }
        // The single updated building is written once as field 5; token_0 can be reused because
        // every earlier sub-item has already been ended.
        BuildingProto var_UpdatedBuilding = obj.UpdatedBuilding;
        if ((var_UpdatedBuilding != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, dest);
            token_0 = ProtoBuf.ProtoWriter.StartSubItem(var_UpdatedBuilding, dest);
            Write(var_UpdatedBuilding, dest);
            ProtoBuf.ProtoWriter.EndSubItem(token_0, dest);
        }
        global::System.Collections.Generic.IEnumerable<CardProto> var_UpdatedCardInventory = obj.UpdatedCardInventory;
        if ((var_UpdatedCardInventory != null)) {
            global::System.Collections.Generic.IEnumerable<CardProto> seq0 = var_UpdatedCardInventory;
            foreach (CardProto child0 in seq0) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, dest);
                token_0 = ProtoBuf.ProtoWriter.StartSubItem(child0, dest);
                Write(child0, dest);
                ProtoBuf.ProtoWriter.EndSubItem(token_0, dest);
            }
        }
        global::System.Collections.Generic.IEnumerable<TransactionProto> var_InventoryQueue = obj.InventoryQueue;
        if ((var_InventoryQueue != null)) {
            global::System.Collections.Generic.IEnumerable<TransactionProto> seq1 = var_InventoryQueue;
            foreach (TransactionProto child1 in seq1) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, dest);
                token_0 = ProtoBuf.ProtoWriter.StartSubItem(child1, dest);
                Write(child1, dest);
                ProtoBuf.ProtoWriter.EndSubItem(token_0, dest);
            }
        }
        global::System.Collections.Generic.IEnumerable<AlertIconProto> var_AlertIcons = obj.AlertIcons;
        if ((var_AlertIcons != null)) {
            global::System.Collections.Generic.IEnumerable<AlertIconProto> seq2 = var_AlertIcons;
            foreach (AlertIconProto child2 in seq2) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, dest);
                token_0 = ProtoBuf.ProtoWriter.StartSubItem(child2, dest);
                Write(child2, dest);
                ProtoBuf.ProtoWriter.EndSubItem(token_0, dest);
            }
        }
        // RequestUnitCharge is skipped only when it equals 0; any other double, NaN included since
        // NaN is not equal to 0, is written as eight fixed bytes.
        double var_RequestUnitCharge = obj.RequestUnitCharge;
        if ((var_RequestUnitCharge != 0)) {
            // Field 50 with wire type Fixed64 gives a header of 50 * 8 + 1 = 401, encoded as the
            // two bytes 0x91 0x03, followed by the IEEE 754 bytes of the double.
            ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, dest);
            ProtoBuf.ProtoWriter.WriteDouble(var_RequestUnitCharge, dest);
        }
        // CorrelationId is written whenever it is not null, an empty string included.
        string var_CorrelationId = obj.CorrelationId;
        if ((var_CorrelationId != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_CorrelationId, dest);
        }
        // The push-notification flag follows the same rule as the other booleans: field 52 is
        // present only when true, and its header 52 * 8 = 416 takes two bytes, 0xA0 0x03.
        bool var_PendingPushNotifications = obj.PendingPushNotifications;
        if (var_PendingPushNotifications) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_PendingPushNotifications, dest);
        }
    }
    /// <summary>
    /// Decodes an update response into obj or a lazily created instance, assigning scalars directly
    /// and appending repeated message fields to collections. As in the request reader, unknown
    /// fields are skipped, later duplicates of scalar fields win, and the result is never null.
    /// </summary>
    private static BuildingUpdateProtoResponse Read(BuildingUpdateProtoResponse obj, ProtoBuf.ProtoReader source) {
        BuildingUpdateProtoResponse result;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            bool var_Success;
            if (fieldNumber == 1) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp, source);
                    obj = tmp;
                }
                var_Success = source.ReadBoolean();
                obj.Success = var_Success;
                continue;
            }
            if (fieldNumber == 2) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp0 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp0, source);
                    obj = tmp0;
                }
                string var_ErrorDetails = source.ReadString();
                if ((var_ErrorDetails != null)) {
                    obj.ErrorDetails = var_ErrorDetails;
                }
                continue;
            }
            if (fieldNumber == 3) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp1 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp1, source);
                    obj = tmp1;
                }
                uint var_ErrorType = source.ReadUInt32();
                obj.ErrorType = var_ErrorType;
                continue;
            }
            if (fieldNumber == 4) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp2 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp2, source);
                    obj = tmp2;
                }
                // Repeated field 4 appends to the collection already on obj if there is one, so
                // entries spread over several separate runs in the stream accumulate instead of
                // replacing each other.
                global::System.Collections.Generic.IEnumerable<ResourceProto> var_UpdatedPlayerInventory = obj.UpdatedPlayerInventory;
                global::System.Collections.Generic.IEnumerable<ResourceProto> var_UpdatedPlayerInventory_05_trgt = var_UpdatedPlayerInventory;
                // A new List is created only when the property is null; a non-null existing value
                // must implement ICollection<ResourceProto>, because elements are added through
                // that interface.
                if ((var_UpdatedPlayerInventory == null)) {
                    var_UpdatedPlayerInventory = new global::System.Collections.Generic.List<ResourceProto>();
                }
                // The current field number is kept so the do-while can read consecutive entries of
                // the same field in one pass; e.g. three adjacent field-4 entries are read in a
                // single branch visit, and any other number ends the inner loop and is left for
                // the outer ReadFieldHeader.
                int field = source.FieldNumber;
                do {
                    ProtoBuf.SubItemToken oldToken_06 = ProtoBuf.ProtoReader.StartSubItem(source);
                    // Passing null asks the ResourceProto reader for a fresh element each time,
                    // and the surrounding sub-item calls limit that read to the length prefix
                    // taken from the stream.
                    ResourceProto tmp3 = Read(((ResourceProto)null), source);
                    ProtoBuf.ProtoReader.EndSubItem(oldToken_06, source);
                    ((global::System.Collections.Generic.ICollection<ResourceProto>)(var_UpdatedPlayerInventory)).Add(tmp3);
                } while (source.TryReadFieldHeader(field));
                // If the list was already on obj, its elements were added in place and there is
                // nothing to assign, so the target becomes null; only a newly created list is
                // stored back on the property.
                var_UpdatedPlayerInventory_05_trgt = (((object)var_UpdatedPlayerInventory_05_trgt == (object)var_UpdatedPlayerInventory) ? null : var_UpdatedPlayerInventory);
                if ((var_UpdatedPlayerInventory_05_trgt != null)) {
                    obj.UpdatedPlayerInventory = var_UpdatedPlayerInventory_05_trgt;
                }
                continue;
            }
            if (fieldNumber == 5) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp4 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp4, source);
                    obj = tmp4;
                }
                // Unlike the lists, field 5 passes the current UpdatedBuilding into the
                // BuildingProto reader, so a second field-5 entry is read with that instance
                // supplied; the returned object replaces the property only when it is not null.
                BuildingProto var_UpdatedBuilding = obj.UpdatedBuilding;
                ProtoBuf.SubItemToken oldToken_07 = ProtoBuf.ProtoReader.StartSubItem(source);
                BuildingProto tmp5 = Read(var_UpdatedBuilding, source);
                ProtoBuf.ProtoReader.EndSubItem(oldToken_07, source);
                BuildingProto var_UpdatedBuilding_08_trgt = tmp5;
                if ((var_UpdatedBuilding_08_trgt != null)) {
                    obj.UpdatedBuilding = var_UpdatedBuilding_08_trgt;
                }
                continue;
            }
            if (fieldNumber == 6) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp6 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp6, source);
                    obj = tmp6;
                }
                // Cards in field 6 use the same append-or-create logic as the inventory in field
                // 4.
                global::System.Collections.Generic.IEnumerable<CardProto> var_UpdatedCardInventory = obj.UpdatedCardInventory;
                global::System.Collections.Generic.IEnumerable<CardProto> var_UpdatedCardInventory_09_trgt = var_UpdatedCardInventory;
                if ((var_UpdatedCardInventory == null)) {
                    var_UpdatedCardInventory = new global::System.Collections.Generic.List<CardProto>();
                }
                int field0 = source.FieldNumber;
                do {
                    ProtoBuf.SubItemToken oldToken_10 = ProtoBuf.ProtoReader.StartSubItem(source);
                    CardProto tmp7 = Read(((CardProto)null), source);
                    ProtoBuf.ProtoReader.EndSubItem(oldToken_10, source);
                    ((global::System.Collections.Generic.ICollection<CardProto>)(var_UpdatedCardInventory)).Add(tmp7);
                } while (source.TryReadFieldHeader(field0));
                var_UpdatedCardInventory_09_trgt = (((object)var_UpdatedCardInventory_09_trgt == (object)var_UpdatedCardInventory) ? null : var_UpdatedCardInventory);
                if ((var_UpdatedCardInventory_09_trgt != null)) {
                    obj.UpdatedCardInventory = var_UpdatedCardInventory_09_trgt;
                }
                continue;
            }
            if (fieldNumber == 7) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp8 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp8, source);
                    obj = tmp8;
                }
                // Transactions in field 7 follow the same append-or-create logic, including the
                // ICollection requirement on an existing value.
                global::System.Collections.Generic.IEnumerable<TransactionProto> var_InventoryQueue = obj.InventoryQueue;
                global::System.Collections.Generic.IEnumerable<TransactionProto> var_InventoryQueue_11_trgt = var_InventoryQueue;
                if ((var_InventoryQueue == null)) {
                    var_InventoryQueue = new global::System.Collections.Generic.List<TransactionProto>();
                }
                int field1 = source.FieldNumber;
                do {
                    ProtoBuf.SubItemToken oldToken_12 = ProtoBuf.ProtoReader.StartSubItem(source);
                    TransactionProto tmp9 = Read(((TransactionProto)null), source);
                    ProtoBuf.ProtoReader.EndSubItem(oldToken_12, source);
                    ((global::System.Collections.Generic.ICollection<TransactionProto>)(var_InventoryQueue)).Add(tmp9);
                } while (source.TryReadFieldHeader(field1));
                var_InventoryQueue_11_trgt = (((object)var_InventoryQueue_11_trgt == (object)var_InventoryQueue) ? null : var_InventoryQueue);
                if ((var_InventoryQueue_11_trgt != null)) {
                    obj.InventoryQueue = var_InventoryQueue_11_trgt;
                }
                continue;
            }
            if (fieldNumber == 8) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp10 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp10, source);
                    obj = tmp10;
                }
                // Alert icons in field 8 follow the same append-or-create logic.
                global::System.Collections.Generic.IEnumerable<AlertIconProto> var_AlertIcons = obj.AlertIcons;
                global::System.Collections.Generic.IEnumerable<AlertIconProto> var_AlertIcons_13_trgt = var_AlertIcons;
                if ((var_AlertIcons == null)) {
                    var_AlertIcons = new global::System.Collections.Generic.List<AlertIconProto>();
                }
                int field2 = source.FieldNumber;
                do {
                    ProtoBuf.SubItemToken oldToken_14 = ProtoBuf.ProtoReader.StartSubItem(source);
                    AlertIconProto tmp11 = Read(((AlertIconProto)null), source);
                    ProtoBuf.ProtoReader.EndSubItem(oldToken_14, source);
                    ((global::System.Collections.Generic.ICollection<AlertIconProto>)(var_AlertIcons)).Add(tmp11);
                } while (source.TryReadFieldHeader(field2));
                var_AlertIcons_13_trgt = (((object)var_AlertIcons_13_trgt == (object)var_AlertIcons) ? null : var_AlertIcons);
                if ((var_AlertIcons_13_trgt != null)) {
                    obj.AlertIcons = var_AlertIcons_13_trgt;
                }
                continue;
            }
            // Fields 50 to 52 carry the metadata shared by all three response types; a field that
            // appears more than once keeps the last value read.
            if (fieldNumber == 50) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp12 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp12, source);
                    obj = tmp12;
                }
                double var_RequestUnitCharge = source.ReadDouble();
                obj.RequestUnitCharge = var_RequestUnitCharge;
                continue;
            }
            if (fieldNumber == 51) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp13 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp13, source);
                    obj = tmp13;
                }
                string var_CorrelationId = source.ReadString();
                if ((var_CorrelationId != null)) {
                    obj.CorrelationId = var_CorrelationId;
                }
                continue;
            }
            if (fieldNumber == 52) {
                if ((obj == null)) {
                    BuildingUpdateProtoResponse tmp14 = new BuildingUpdateProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp14, source);
                    obj = tmp14;
                }
                bool var_PendingPushNotifications = source.ReadBoolean();
                obj.PendingPushNotifications = var_PendingPushNotifications;
                continue;
            }
            // Any other number, including those between 8 and 50, is skipped after the object has
            // been created.
            if ((obj == null)) {
                BuildingUpdateProtoResponse tmp15 = new BuildingUpdateProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(tmp15, source);
                obj = tmp15;
            }
            source.SkipField();
        }
        // A response with no fields still decodes to a default instance, so callers never receive
        // null.
        if ((obj == null)) {
            BuildingUpdateProtoResponse tmp16 = new BuildingUpdateProtoResponse();
            ProtoBuf.ProtoReader.NoteObject(tmp16, source);
            obj = tmp16;
        }
        result = obj;
        return result;
    }
    
    /// <summary>
    /// Encodes a building list response with the same status and metadata fields and
    /// default-skipping as the update response, plus one repeated field 4 holding the list items.
    /// </summary>
    private static void Write(BuildingListProtoResponse obj, ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(BuildingListProtoResponse)) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(BuildingListProtoResponse), obj.GetType());
        }
        bool var_Success = obj.Success;
        if (var_Success) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_Success, dest);
        }
        string var_ErrorDetails = obj.ErrorDetails;
        if ((var_ErrorDetails != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_ErrorDetails, dest);
        }
        uint var_ErrorType = obj.ErrorType;
        if ((var_ErrorType != 0)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteUInt32(var_ErrorType, dest);
        }
        global::System.Collections.Generic.List<BuildingListItemProto> var_BuildingsList = obj.BuildingsList;
        if ((var_BuildingsList != null)) {
            // BuildingsList is a concrete List, so its struct enumerator is used directly and
            // disposed in the finally block even when a nested Write throws.
            global::System.Collections.Generic.List<BuildingListItemProto>.Enumerator en = var_BuildingsList.GetEnumerator();
            try {
                while (en.MoveNext()) {
                    BuildingListItemProto child = en.Current;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, dest);
                    ProtoBuf.SubItemToken token_0 = ProtoBuf.ProtoWriter.StartSubItem(child, dest);
                    Write(child, dest);
                    ProtoBuf.ProtoWriter.EndSubItem(token_0, dest);
                }
            }
            finally {
                ((global::System.IDisposable)(en)).Dispose();
            }
        }
        double var_RequestUnitCharge = obj.RequestUnitCharge;
        if ((var_RequestUnitCharge != 0)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, dest);
            ProtoBuf.ProtoWriter.WriteDouble(var_RequestUnitCharge, dest);
        }
        string var_CorrelationId = obj.CorrelationId;
        if ((var_CorrelationId != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_CorrelationId, dest);
        }
        bool var_PendingPushNotifications = obj.PendingPushNotifications;
        if (var_PendingPushNotifications) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_PendingPushNotifications, dest);
        }
    }
    /// <summary>
    /// Decodes a building list response under the same rules as the other readers: lazy creation
    /// and registration, last value wins for scalars, unknown fields skipped, never null.
    /// </summary>
    private static BuildingListProtoResponse Read(BuildingListProtoResponse obj, ProtoBuf.ProtoReader source) {
        BuildingListProtoResponse result;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            bool var_Success;
            if (fieldNumber == 1) {
                if ((obj == null)) {
                    BuildingListProtoResponse tmp = new BuildingListProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp, source);
                    obj = tmp;
                }
                var_Success = source.ReadBoolean();
                obj.Success = var_Success;
                continue;
            }
            if (fieldNumber == 2) {
                if ((obj == null)) {
                    BuildingListProtoResponse tmp0 = new BuildingListProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp0, source);
                    obj = tmp0;
                }
                string var_ErrorDetails = source.ReadString();
                if ((var_ErrorDetails != null)) {
                    obj.ErrorDetails = var_ErrorDetails;
                }
                continue;
            }
            if (fieldNumber == 3) {
                if ((obj == null)) {
                    BuildingListProtoResponse tmp1 = new BuildingListProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp1, source);
                    obj = tmp1;
                }
                uint var_ErrorType = source.ReadUInt32();
                obj.ErrorType = var_ErrorType;
                continue;
            }
            if (fieldNumber == 4) {
                if ((obj == null)) {
                    BuildingListProtoResponse tmp2 = new BuildingListProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp2, source);
                    obj = tmp2;
                }
                // Items from every run of field-4 entries are appended to the existing
                // BuildingsList when there is one; otherwise a new list is built and assigned
                // after the run ends.
                global::System.Collections.Generic.List<BuildingListItemProto> var_BuildingsList = obj.BuildingsList;
                global::System.Collections.Generic.List<BuildingListItemProto> var_BuildingsList_15_trgt = var_BuildingsList;
                if ((var_BuildingsList == null)) {
                    var_BuildingsList = new global::System.Collections.Generic.List<BuildingListItemProto>();
                }
                int field = source.FieldNumber;
                do {
                    ProtoBuf.SubItemToken oldToken_16 = ProtoBuf.ProtoReader.StartSubItem(source);
                    BuildingListItemProto tmp3 = Read(((BuildingListItemProto)null), source);
                    ProtoBuf.ProtoReader.EndSubItem(oldToken_16, source);
                    // Add is called on the List directly, so unlike the update reader no interface
                    // cast is involved.
                    var_BuildingsList.Add(tmp3);
                } while (source.TryReadFieldHeader(field));
                // As in the update reader, a list that was already on obj has been filled in place
                // and is not reassigned.
                var_BuildingsList_15_trgt = (((object)var_BuildingsList_15_trgt == (object)var_BuildingsList) ? null : var_BuildingsList);
                if ((var_BuildingsList_15_trgt != null)) {
                    obj.BuildingsList = var_BuildingsList_15_trgt;
                }
                continue;
            }
            // The trailing metadata fields are handled exactly as in the update response reader.
            if (fieldNumber == 50) {
                if ((obj == null)) {
                    BuildingListProtoResponse tmp4 = new BuildingListProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp4, source);
                    obj = tmp4;
                }
                double var_RequestUnitCharge = source.ReadDouble();
                obj.RequestUnitCharge = var_RequestUnitCharge;
                continue;
            }
            if (fieldNumber == 51) {
                if ((obj == null)) {
                    BuildingListProtoResponse tmp5 = new BuildingListProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp5, source);
                    obj = tmp5;
                }
                string var_CorrelationId = source.ReadString();
                if ((var_CorrelationId != null)) {
                    obj.CorrelationId = var_CorrelationId;
                }
                continue;
            }
            if (fieldNumber == 52) {
                if ((obj == null)) {
                    BuildingListProtoResponse tmp6 = new BuildingListProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(tmp6, source);
                    obj = tmp6;
                }
                bool var_PendingPushNotifications = source.ReadBoolean();
                obj.PendingPushNotifications = var_PendingPushNotifications;
                continue;
            }
            if ((obj == null)) {
                BuildingListProtoResponse tmp7 = new BuildingListProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(tmp7, source);
                obj = tmp7;
            }
            source.SkipField();
        }
        if ((obj == null)) {
            BuildingListProtoResponse tmp8 = new BuildingListProtoResponse();
            ProtoBuf.ProtoReader.NoteObject(tmp8, source);
            obj = tmp8;
        }
        result = obj;
        return result;
    }
    
    /// <summary>
    /// Encodes a building patch response: status fields 1 to 3, updated inventory and collected
    /// resources as fields 4 and 5, the updated building as 6, cards, transactions, achievements
    /// and alert icons as 7 to 10, and metadata 50 to 52. Several property names match the update
    /// response but under different numbers, so a patch response must be decoded with this
    /// numbering and not the update response's layout.
    /// </summary>
    private static void Write(BuildingPatchProtoResponse obj, ProtoBuf.ProtoWriter dest) {
        if ((object)obj.GetType() != (object)typeof(BuildingPatchProtoResponse)) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(BuildingPatchProtoResponse), obj.GetType());
        }
        bool var_Success = obj.Success;
        if (var_Success) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_Success, dest);
        }
        string var_ErrorDetails = obj.ErrorDetails;
        if ((var_ErrorDetails != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_ErrorDetails, dest);
        }
        uint var_ErrorType = obj.ErrorType;
        if ((var_ErrorType != 0)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteUInt32(var_ErrorType, dest);
        }
        // Each list is walked with an explicit enumerator that is disposed in finally, so an
        // exception from a nested Write still releases it; a null or empty list writes nothing.
        global::System.Collections.Generic.IEnumerable<ResourceProto> var_UpdatedPlayerInventory = obj.UpdatedPlayerInventory;
        if ((var_UpdatedPlayerInventory != null)) {
            global::System.Collections.Generic.IEnumerable<ResourceProto> en = var_UpdatedPlayerInventory;
            global::System.Collections.Generic.IEnumerator<ResourceProto> enumerator = en.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    ResourceProto child = enumerator.Current;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, dest);
                    ProtoBuf.SubItemToken token_0 = ProtoBuf.ProtoWriter.StartSubItem(child, dest);
                    Write(child, dest);
                    ProtoBuf.ProtoWriter.EndSubItem(token_0, dest);
                }
            }
            finally {
                if ((enumerator != null)) {
                    enumerator.Dispose();
                }
            }
        }
        // Collected resources use the ResourceProto writer too, but under field 5, which keeps
        // them apart from the inventory entries of field 4 on the wire.
        global::System.Collections.Generic.IEnumerable<ResourceProto> var_CollectedResources = obj.CollectedResources;
        if ((var_CollectedResources != null)) {
            global::System.Collections.Generic.IEnumerable<ResourceProto> en0 = var_CollectedResources;
            global::System.Collections.Generic.IEnumerator<ResourceProto> enumerator0 = en0.GetEnumerator();
            try {
                while (enumerator0.MoveNext()) {
                    ResourceProto child0 = enumerator0.Current;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, dest);
                    ProtoBuf.SubItemToken token_1 = ProtoBuf.ProtoWriter.StartSubItem(child0, dest);
                    Write(child0, dest);
                    ProtoBuf.ProtoWriter.EndSubItem(token_1, dest);
                }
            }
            finally {
                if ((enumerator0 != null)) {
                    enumerator0.Dispose();
                }
            }
        }
        // The building is written once as field 6 when present, in its own length-prefixed
        // sub-item.
        BuildingProto var_UpdatedBuilding = obj.UpdatedBuilding;
        if ((var_UpdatedBuilding != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, dest);
            ProtoBuf.SubItemToken token_2 = ProtoBuf.ProtoWriter.StartSubItem(var_UpdatedBuilding, dest);
            Write(var_UpdatedBuilding, dest);
            ProtoBuf.ProtoWriter.EndSubItem(token_2, dest);
        }
        global::System.Collections.Generic.IEnumerable<CardProto> var_UpdatedCardInventory = obj.UpdatedCardInventory;
        if ((var_UpdatedCardInventory != null)) {
            global::System.Collections.Generic.IEnumerable<CardProto> en1 = var_UpdatedCardInventory;
            global::System.Collections.Generic.IEnumerator<CardProto> enumerator1 = en1.GetEnumerator();
            try {
                while (enumerator1.MoveNext()) {
                    CardProto child1 = enumerator1.Current;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, dest);
                    ProtoBuf.SubItemToken token_3 = ProtoBuf.ProtoWriter.StartSubItem(child1, dest);
                    Write(child1, dest);
                    ProtoBuf.ProtoWriter.EndSubItem(token_3, dest);
                }
            }
            finally {
                if ((enumerator1 != null)) {
                    enumerator1.Dispose();
                }
            }
        }
        global::System.Collections.Generic.IEnumerable<TransactionProto> var_InventoryQueue = obj.InventoryQueue;
        if ((var_InventoryQueue != null)) {
            global::System.Collections.Generic.IEnumerable<TransactionProto> en2 = var_InventoryQueue;
            global::System.Collections.Generic.IEnumerator<TransactionProto> enumerator2 = en2.GetEnumerator();
            try {
                while (enumerator2.MoveNext()) {
                    TransactionProto child2 = enumerator2.Current;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, dest);
                    ProtoBuf.SubItemToken token_4 = ProtoBuf.ProtoWriter.StartSubItem(child2, dest);
                    Write(child2, dest);
                    ProtoBuf.ProtoWriter.EndSubItem(token_4, dest);
                }
            }
            finally {
                if ((enumerator2 != null)) {
                    enumerator2.Dispose();
                }
            }
        }
        // UpdatedAchievements is a concrete List, so its struct enumerator is used and disposed
        // through IDisposable, as in the list response writer.
        global::System.Collections.Generic.List<UpdatedAchievementProto> var_UpdatedAchievements = obj.UpdatedAchievements;
        if ((var_UpdatedAchievements != null)) {
            global::System.Collections.Generic.List<UpdatedAchievementProto>.Enumerator en3 = var_UpdatedAchievements.GetEnumerator();
            try {
                while (en3.MoveNext()) {
                    UpdatedAchievementProto child3 = en3.Current;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.String, dest);
                    ProtoBuf.SubItemToken token_5 = ProtoBuf.ProtoWriter.StartSubItem(child3, dest);
                    Write(child3, dest);
                    ProtoBuf.ProtoWriter.EndSubItem(token_5, dest);
                }
            }
            finally {
                ((global::System.IDisposable)(en3)).Dispose();
            }
        }
        // Alert icons come last among the message fields, as field 10, each as its own
        // length-prefixed entry.
        global::System.Collections.Generic.IEnumerable<AlertIconProto> var_AlertIcons = obj.AlertIcons;
        if ((var_AlertIcons != null)) {
            global::System.Collections.Generic.IEnumerable<AlertIconProto> en4 = var_AlertIcons;
            global::System.Collections.Generic.IEnumerator<AlertIconProto> enumerator3 = en4.GetEnumerator();
            try {
                while (enumerator3.MoveNext()) {
                    AlertIconProto child4 = enumerator3.Current;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.String, dest);
                    ProtoBuf.SubItemToken token_6 = ProtoBuf.ProtoWriter.StartSubItem(child4, dest);
                    Write(child4, dest);
                    ProtoBuf.ProtoWriter.EndSubItem(token_6, dest);
                }
            }
            finally {
                if ((enumerator3 != null)) {
                    enumerator3.Dispose();
                }
            }
        }
        // Metadata is written last with the same numbers 50 to 52 and the same default-skipping as
        // in the other two responses.
        double var_RequestUnitCharge = obj.RequestUnitCharge;
        if ((var_RequestUnitCharge != 0)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, dest);
            ProtoBuf.ProtoWriter.WriteDouble(var_RequestUnitCharge, dest);
        }
        string var_CorrelationId = obj.CorrelationId;
        if ((var_CorrelationId != null)) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, dest);
            ProtoBuf.ProtoWriter.WriteString(var_CorrelationId, dest);
        }
        bool var_PendingPushNotifications = obj.PendingPushNotifications;
        if (var_PendingPushNotifications) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, dest);
            ProtoBuf.ProtoWriter.WriteBoolean(var_PendingPushNotifications, dest);
        }
    }
  }
}
