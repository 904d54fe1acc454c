/*
 * Converts three rune-application response types to and from the protobuf wire format, using
 * protobuf-net's low-level ProtoReader and ProtoWriter inside the partial Serializer type model.
 * Each Read method pulls field headers until the reader returns zero, dispatches on the field
 * number, and creates its target object on the first field it sees. Each Write method emits, in
 * ascending field order, only scalars that differ from their default and only references that are
 * non-null. Nested messages and list items go to the Read and Write overloads for their own types,
 * and each is wrapped in StartSubItem and EndSubItem so its length prefix and reader bounds stay
 * consistent. Fields 1 to 3 and 50 to 52 carry the same property names in every type here; the
 * fields in between differ from one type to the next.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Merges the fields of the current message into obj and returns it. If obj is null, a new
        /// instance is built instead. A caller that passes an existing object gets it back with
        /// only the fields present in the stream overwritten or appended. The while loop stops when
        /// ReadFieldHeader returns zero, which marks the end of the stream or of the sub-item
        /// bounds set by an enclosing StartSubItem.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse Read(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse obj, global::ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
                switch (field)
                {
                    // Field numbers with no case are skipped using the wire type from their
                    // header, so the rest of the message still parses. The object is created here
                    // too, so the result is non-null even if only unknown fields arrive.
                    default:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        reader.SkipField();
                        break;
                    case 1:
                        // Every case repeats this lazy creation, so the instance exists and is
                        // registered with the reader through NoteObject before any field is stored
                        // on it.
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // The writers skip false, so Success only arrives here as true. When field
                        // 1 is absent, Success keeps whatever value obj already held.
                        obj.Success = reader.ReadBoolean();
                        break;
                    case 2:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var objValue = reader.ReadString();
                        // The null guard means only a string actually returned replaces
                        // ErrorDetails, and the previous value is kept otherwise.
                        if (objValue != null) obj.ErrorDetails = objValue;
                        break;
                    case 3:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Writers omit an ErrorType of 0. For example, a response with ErrorType 0
                        // carries no field 3, and a merge target keeps its current ErrorType
                        // rather than being reset to 0.
                        obj.ErrorType = reader.ReadUInt32();
                        break;
                    case 4:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Repeated field with two paths. If obj already has a list, new items are
                        // appended to it in place. Otherwise a fresh List collects the items and
                        // is assigned only after the loop.
                        var oldValue_v2 = obj.UpdatedPlayerInventory;
                        var newValue_v2 = oldValue_v2;
                        if (newValue_v2 == null)
                        {
                            newValue_v2 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                        }
                        // The field number is saved so the do/while can keep consuming consecutive
                        // entries with that same number in one pass. TryReadFieldHeader advances
                        // only when the next header matches. Tags 4, 4, 4, 5 therefore add three
                        // items here and leave field 5 for the outer switch.
                        var field_v2 = reader.FieldNumber;
                        do
                        {
                            // Each item is a length-delimited sub-message. StartSubItem limits the
                            // reader to that item's length, so the item's own Read loop ends at
                            // its boundary, and EndSubItem then restores the outer limit. Passing
                            // null makes the item Read build a new instance.
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.ResourceProto newItem = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)(newValue_v2)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v2));
                        // If the items went into the list obj already owned, both references are
                        // equal and the setter is skipped; only a newly created list is assigned.
                        // With split tags 4, 5, 4, the second visit finds the list set by the
                        // first visit and appends to it, so no items are lost.
                        newValue_v2 = (object.ReferenceEquals(oldValue_v2, newValue_v2) ? null : newValue_v2);
                        if (newValue_v2 != null) obj.UpdatedPlayerInventory = newValue_v2;
                        break;
                    case 5:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Same append-or-create pattern as field 4, here collecting card entries.
                        var oldValue_v3 = obj.UpdatedCardInventory;
                        var newValue_v3 = oldValue_v3;
                        if (newValue_v3 == null)
                        {
                            newValue_v3 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                        }
                        var field_v3 = reader.FieldNumber;
                        do
                        {
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.CardProto newItem = Read((global::Ixnovio.Communication.Protobuf.CardProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto>)(newValue_v3)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v3));
                        newValue_v3 = (object.ReferenceEquals(oldValue_v3, newValue_v3) ? null : newValue_v3);
                        if (newValue_v3 != null) obj.UpdatedCardInventory = newValue_v3;
                        break;
                    case 6:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Same append-or-create pattern, collecting transaction entries for the
                        // inventory queue.
                        var oldValue_v4 = obj.InventoryQueue;
                        var newValue_v4 = oldValue_v4;
                        if (newValue_v4 == null)
                        {
                            newValue_v4 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
                        }
                        var field_v4 = reader.FieldNumber;
                        do
                        {
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.TransactionProto newItem = Read((global::Ixnovio.Communication.Protobuf.TransactionProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto>)(newValue_v4)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v4));
                        newValue_v4 = (object.ReferenceEquals(oldValue_v4, newValue_v4) ? null : newValue_v4);
                        if (newValue_v4 != null) obj.InventoryQueue = newValue_v4;
                        break;
                    case 7:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // A singular nested message is merged into the existing UpdatedBuilding
                        // when there is one, so building fields absent from this occurrence keep
                        // their old values. A repeated field 7 merges again rather than replacing.
                        global::Ixnovio.Communication.Protobuf.BuildingProto oldValue_v5 = obj.UpdatedBuilding;
                        var subItem_v5 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        var tmp_v5 = Read(oldValue_v5, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItem_v5, reader);
                        var newValue_v5 = ((global::Ixnovio.Communication.Protobuf.BuildingProto)tmp_v5);
                        // Assigning the merged result back matters when oldValue was null, because
                        // the nested Read then returned a newly created building that obj does not
                        // yet reference.
                        if (newValue_v5 != null) obj.UpdatedBuilding = newValue_v5;
                        break;
                    case 8:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // In this response, field 8 holds the alert icon list. The parcel response
                        // keeps a timestamp at field 8 and its icons at field 9, so the field
                        // numbers of the two types cannot be swapped.
                        var oldValue_v6 = obj.AlertIcons;
                        var newValue_v6 = oldValue_v6;
                        if (newValue_v6 == null)
                        {
                            newValue_v6 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
                        }
                        var field_v6 = reader.FieldNumber;
                        do
                        {
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.AlertIconProto newItem = Read((global::Ixnovio.Communication.Protobuf.AlertIconProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto>)(newValue_v6)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v6));
                        newValue_v6 = (object.ReferenceEquals(oldValue_v6, newValue_v6) ? null : newValue_v6);
                        if (newValue_v6 != null) obj.AlertIcons = newValue_v6;
                        break;
                    case 50:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Field 50 is read as a fixed 64-bit double, matching the Fixed64 wire
                        // type the writers use for RequestUnitCharge.
                        obj.RequestUnitCharge = reader.ReadDouble();
                        break;
                    case 51:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var objValue_v6 = reader.ReadString();
                        // CorrelationId follows the same null-guarded assignment as ErrorDetails.
                        if (objValue_v6 != null) obj.CorrelationId = objValue_v6;
                        break;
                    case 52:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        obj.PendingPushNotifications = reader.ReadBoolean();
                        break;
                }
            // A message with no fields at all still yields a new, registered instance. When obj
            // was passed in as null, the result is therefore never null.
            if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
            return obj;
        }
        /// <summary>
        /// Serializes the parcel response field by field. An instance of a subclass is rejected
        /// through ThrowUnexpectedSubtype, because this routine writes only the declared fields and
        /// any subclass members would otherwise be dropped without notice.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse obj, global::ProtoBuf.ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse))) { TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse), obj.GetType()); }
            var writtenValue = obj.Success;
            // False is omitted. Read leaves Success untouched when field 1 is missing, so false
            // travels as absence.
            if (((global::System.Boolean)writtenValue))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(writtenValue, writer);
            }
            var writtenValue_v2 = obj.ErrorDetails;
            // Only null is skipped. An empty string is still written, as a field 2 entry of length
            // zero.
            if ((writtenValue_v2 != null))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(writtenValue_v2, writer);
            }
            var writtenValue_v3 = obj.ErrorType;
            // ErrorType is written only when nonzero. For example, ErrorType 3 produces the field
            // 3 header followed by the varint 3.
            if ((writtenValue_v3 != default(global::System.UInt32)))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(writtenValue_v3, writer);
            }
            var writtenValue_v4 = obj.UpdatedPlayerInventory;
            // A null list writes nothing, and so does an empty list. On read, both leave the
            // receiving list as the constructor made it.
            if ((writtenValue_v4 != null))
            {
                // Each element becomes its own length-delimited field 4 entry rather than one
                // packed block, which is the shape the Read do/while loop expects.
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto>)(writtenValue_v4))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
                    // The token from StartSubItem has to be handed to EndSubItem after the nested
                    // Write so that the item's length is recorded. The two calls must stay paired
                    // around each item.
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v5 = obj.UpdatedCardInventory;
            if ((writtenValue_v5 != null))
            {
                // Cards follow the same one-entry-per-element layout under field 5.
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto>)(writtenValue_v5))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v6 = obj.InventoryQueue;
            if ((writtenValue_v6 != null))
            {
                // Transactions follow the same layout under field 6.
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto>)(writtenValue_v6))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v7 = obj.UpdatedParcelBuilding;
            // UpdatedParcelBuilding is a single nested message at field 7, written only when
            // present. Read merges it into any building already on the target.
            if ((writtenValue_v7 != null))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(writtenValue_v7, writer);
                Write(writtenValue_v7, writer);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            var writtenValue_v8 = obj.UpdatedCitizenAvailableAt;
            // The timestamp is written on every call with no default check. BclHelpers encodes it
            // as a nested message, which is why the header uses the String (length-delimited) wire
            // type. The parcel Read decodes it at case 8 with BclHelpers.ReadDateTime.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(writtenValue_v8, writer);
            var writtenValue_v9 = obj.AlertIcons;
            if ((writtenValue_v9 != null))
            {
                // Alert icons sit at field 9 in this type, one length-delimited entry per icon.
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto>)(writtenValue_v9))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v10 = obj.RequestUnitCharge;
            // The comparison uses ==. Both 0.0 and -0.0 are skipped, while NaN compares unequal
            // and is written. A charge of 1.5 becomes the field 50 header followed by eight bytes.
            if ((writtenValue_v10 != default(global::System.Double)))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.Fixed64, writer);
                global::ProtoBuf.ProtoWriter.WriteDouble(writtenValue_v10, writer);
            }
            var writtenValue_v11 = obj.CorrelationId;
            // CorrelationId at field 51 is omitted only when null.
            if ((writtenValue_v11 != null))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(writtenValue_v11, writer);
            }
            var writtenValue_v12 = obj.PendingPushNotifications;
            // PendingPushNotifications at field 52 is emitted only when true, the same as Success.
            if (((global::System.Boolean)writtenValue_v12))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(writtenValue_v12, writer);
            }
        }
        /// <summary>
        /// Uses the same lazy-creation and merge scheme as the tile-building Read. Here field 7
        /// merges into a ParcelBuildingProto, field 8 is a timestamp, and the alert icons come from
        /// field 9.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse Read(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse obj, global::ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
                switch (field)
                {
                    // Unknown fields are skipped here as well. This includes any number outside 1
                    // to 9 and 50 to 52.
                    default:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        reader.SkipField();
                        break;
                    case 1:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        obj.Success = reader.ReadBoolean();
                        break;
                    case 2:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var objValue = reader.ReadString();
                        if (objValue != null) obj.ErrorDetails = objValue;
                        break;
                    case 3:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        obj.ErrorType = reader.ReadUInt32();
                        break;
                    case 4:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Same append-or-create list handling as in the tile Read. Items are
                        // appended to an existing list in place, and a new list is assigned only
                        // when obj had none.
                        var oldValue_v2 = obj.UpdatedPlayerInventory;
                        var newValue_v2 = oldValue_v2;
                        if (newValue_v2 == null)
                        {
                            newValue_v2 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                        }
                        var field_v2 = reader.FieldNumber;
                        do
                        {
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.ResourceProto newItem = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)(newValue_v2)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v2));
                        // An unchanged reference means the items were added to the list obj
                        // already holds, so the assignment is skipped.
                        newValue_v2 = (object.ReferenceEquals(oldValue_v2, newValue_v2) ? null : newValue_v2);
                        if (newValue_v2 != null) obj.UpdatedPlayerInventory = newValue_v2;
                        break;
                    case 5:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var oldValue_v3 = obj.UpdatedCardInventory;
                        var newValue_v3 = oldValue_v3;
                        if (newValue_v3 == null)
                        {
                            newValue_v3 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                        }
                        var field_v3 = reader.FieldNumber;
                        do
                        {
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.CardProto newItem = Read((global::Ixnovio.Communication.Protobuf.CardProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto>)(newValue_v3)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v3));
                        newValue_v3 = (object.ReferenceEquals(oldValue_v3, newValue_v3) ? null : newValue_v3);
                        if (newValue_v3 != null) obj.UpdatedCardInventory = newValue_v3;
                        break;
                    case 6:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var oldValue_v4 = obj.InventoryQueue;
                        var newValue_v4 = oldValue_v4;
                        if (newValue_v4 == null)
                        {
                            newValue_v4 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
                        }
                        var field_v4 = reader.FieldNumber;
                        do
                        {
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.TransactionProto newItem = Read((global::Ixnovio.Communication.Protobuf.TransactionProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto>)(newValue_v4)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v4));
                        newValue_v4 = (object.ReferenceEquals(oldValue_v4, newValue_v4) ? null : newValue_v4);
                        if (newValue_v4 != null) obj.InventoryQueue = newValue_v4;
                        break;
                    case 7:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // The existing parcel building is passed in so that the nested fields
                        // merge into it. A null oldValue makes the nested Read create a new one.
                        global::Ixnovio.Communication.Protobuf.ParcelBuildingProto oldValue_v5 = obj.UpdatedParcelBuilding;
                        var subItem_v5 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        var tmp_v5 = Read(oldValue_v5, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItem_v5, reader);
                        var newValue_v5 = ((global::Ixnovio.Communication.Protobuf.ParcelBuildingProto)tmp_v5);
                        // The result is stored back so that a newly created parcel building
                        // becomes reachable from obj.
                        if (newValue_v5 != null) obj.UpdatedParcelBuilding = newValue_v5;
                        break;
                    case 8:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // The timestamp replaces the property outright with no merge. ReadDateTime
                        // consumes the nested message that WriteDateTime produced, and each
                        // occurrence of field 8 overwrites the previous one.
                        var newValue_v6 = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        obj.UpdatedCitizenAvailableAt = newValue_v6;
                        break;
                    case 9:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // The alert icon list at field 9 uses the same append-or-create handling
                        // as the other repeated fields.
                        var oldValue_v7 = obj.AlertIcons;
                        var newValue_v7 = oldValue_v7;
                        if (newValue_v7 == null)
                        {
                            newValue_v7 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
                        }
                        var field_v7 = reader.FieldNumber;
                        do
                        {
                            var subItem = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            global::Ixnovio.Communication.Protobuf.AlertIconProto newItem = Read((global::Ixnovio.Communication.Protobuf.AlertIconProto)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(subItem, reader);
                            ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto>)(newValue_v7)).Add(newItem);
                        }
                        while (reader.TryReadFieldHeader(field_v7));
                        newValue_v7 = (object.ReferenceEquals(oldValue_v7, newValue_v7) ? null : newValue_v7);
                        if (newValue_v7 != null) obj.AlertIcons = newValue_v7;
                        break;
                    case 50:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // RequestUnitCharge is read as a fixed 64-bit double, matching the Fixed64
                        // wire type used by the writers.
                        obj.RequestUnitCharge = reader.ReadDouble();
                        break;
                    case 51:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var objValue_v7 = reader.ReadString();
                        if (objValue_v7 != null) obj.CorrelationId = objValue_v7;
                        break;
                    case 52:
                        if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        obj.PendingPushNotifications = reader.ReadBoolean();
                        break;
                }
            // A message with no fields still returns a new registered instance when obj was null.
            if (obj == null) { obj = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
            return obj;
        }
        /// <summary>
        /// Serializes the troop-unit response. It shares fields 1 to 6 and 50 to 52 with the other
        /// responses, and uses fields 7 and 8 for two lists of BarrackUnitProto. A subclass
        /// instance is rejected, as in the parcel Write.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj, global::ProtoBuf.ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse))) { TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse), obj.GetType()); }
            var writtenValue = obj.Success;
            // Success is written only when true.
            if (((global::System.Boolean)writtenValue))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(writtenValue, writer);
            }
            var writtenValue_v2 = obj.ErrorDetails;
            if ((writtenValue_v2 != null))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(writtenValue_v2, writer);
            }
            var writtenValue_v3 = obj.ErrorType;
            // ErrorType is written only when nonzero.
            if ((writtenValue_v3 != default(global::System.UInt32)))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(writtenValue_v3, writer);
            }
            var writtenValue_v4 = obj.UpdatedPlayerInventory;
            if ((writtenValue_v4 != null))
            {
                // Resources, cards and transactions keep fields 4, 5 and 6, with one
                // length-delimited entry per element. A null or empty list writes nothing.
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto>)(writtenValue_v4))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v5 = obj.UpdatedCardInventory;
            if ((writtenValue_v5 != null))
            {
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto>)(writtenValue_v5))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v6 = obj.InventoryQueue;
            if ((writtenValue_v6 != null))
            {
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto>)(writtenValue_v6))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v7 = obj.AvailableTroopUnits;
            if ((writtenValue_v7 != null))
            {
                // Available units go to field 7, and each unit is written as its own nested
                // message.
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.BarrackUnitProto>)(writtenValue_v7))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v8 = obj.TrainingTroopUnits;
            if ((writtenValue_v8 != null))
            {
                // Training units share the element type of the field 7 list. The field number 8 is
                // the only thing on the wire that tells a training unit from an available one.
                foreach (var valueItem in (System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.BarrackUnitProto>)(writtenValue_v8))
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
                    var token = global::ProtoBuf.ProtoWriter.StartSubItem(valueItem, writer);
                    Write(valueItem, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            var writtenValue_v9 = obj.RequestUnitCharge;
            // As in the parcel Write, 0.0 and -0.0 are omitted, while any other value, including
            // NaN, is written as eight bytes under field 50.
            if ((writtenValue_v9 != default(global::System.Double)))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.Fixed64, writer);
                global::ProtoBuf.ProtoWriter.WriteDouble(writtenValue_v9, writer);
            }
            var writtenValue_v10 = obj.CorrelationId;
            // CorrelationId is omitted only when null, so an empty string is still sent.
            if ((writtenValue_v10 != null))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(writtenValue_v10, writer);
            }
            var writtenValue_v11 = obj.PendingPushNotifications;
            // PendingPushNotifications is written only when true, and a missing field 52 leaves
            // the reader's value unchanged.
            if (((global::System.Boolean)writtenValue_v11))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(writtenValue_v11, writer);
            }
        }
    }
}
