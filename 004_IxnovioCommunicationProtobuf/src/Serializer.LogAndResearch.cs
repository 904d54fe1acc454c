/*
 * Converts four message types to and from the protobuf wire format with protobuf-net's ProtoReader
 * and ProtoWriter: log requests and responses, barrack units, research items and research bonuses.
 * Each Read overload loops over field headers and dispatches on the field number. It creates the
 * target object lazily and skips unknown fields. Each Write overload rejects subclasses, then
 * emits fields in ascending number order and usually leaves out default values. The research item
 * nests a sub-message and delegates to the overload that matches that property's type. Repeated
 * unsigned fields are written unpacked but read in either packed or unpacked form.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace Ixnovio.Communication.Protobuf
{

    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Fills a LogProtoRequest from the reader and returns it. When obj is passed in, values
        /// from the stream overwrite its properties, so a caller can merge into an existing
        /// instance. When obj is null, a new instance is created as soon as any field arrives, or
        /// at the end if none do, so the result is never null.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.LogProtoRequest Read(global::Ixnovio.Communication.Protobuf.LogProtoRequest obj, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            // ReadFieldHeader returns zero at the end of the current message or sub-item, which
            // ends the loop. Each case must consume its field's whole payload before the next
            // header is read.
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        // The object is created only when the first field arrives. NoteObject
                        // registers it with the reader straight away, before any property is set,
                        // so the reader knows which object it is building. The same guard is
                        // repeated in every case because fields can arrive in any order.
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x1 = reader.ReadString();
                        // A null string from the reader leaves the property as it was. A present
                        // but empty string still overwrites it with the empty value.
                        if (x1 != null) obj.SessionId = x1;
                        break;
                    case 2:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Type and DeviceType are read as plain Int32 varints. Any integer meaning
                        // they carry is not checked here.
                        int x2 = reader.ReadInt32();
                        obj.Type = x2;
                        break;
                    case 3:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x3 = reader.ReadString();
                        if (x3 != null) obj.Message = x3;
                        break;
                    case 4:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x4 = reader.ReadString();
                        if (x4 != null) obj.AppVersion = x4;
                        break;
                    case 5:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x5 = reader.ReadString();
                        if (x5 != null) obj.DeviceModel = x5;
                        break;
                    case 6:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        int x6 = reader.ReadInt32();
                        obj.DeviceType = x6;
                        break;
                    case 7:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x7 = reader.ReadString();
                        if (x7 != null) obj.DeviceUniqueIdentifier = x7;
                        break;
                    case 8:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x8 = reader.ReadString();
                        if (x8 != null) obj.OperatingSystem = x8;
                        break;
                    case 9:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // ActionExecuteTime is stored as protobuf-net's BCL TimeSpan encoding
                        // rather than a scalar, so BclHelpers reads the nested value.
                        var x9 = global::ProtoBuf.BclHelpers.ReadTimeSpan(reader);
                        obj.ActionExecuteTime = x9;
                        break;
                    case 10:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x10 = reader.ReadString();
                        if (x10 != null) obj.Name = x10;
                        break;
                    default:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // Unknown field numbers are skipped by wire type, so a message from a
                        // sender with extra fields still deserializes. The object is created first
                        // so that a message made only of unknown fields still yields an instance.
                        reader.SkipField();
                        break;
                }
            // An empty message, with no field headers at all, reaches this point with obj still
            // null. The default instance created here means an empty payload gives a blank request
            // rather than null.
            if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoRequest(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
            return obj;
        }

        /// <summary>
        /// Writes a LogProtoResponse field by field, and drops any value equal to its type default.
        /// A response with Success false, null strings and zero numbers therefore produces no bytes
        /// at all.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.LogProtoResponse obj, global::ProtoBuf.ProtoWriter writer)
        {
            // Only the exact type is accepted. A derived instance would lose its extra data under
            // this fixed field layout, so ThrowUnexpectedSubtype raises an exception instead.
            if (obj.GetType() != typeof(global::Ixnovio.Communication.Protobuf.LogProtoResponse)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.LogProtoResponse), obj.GetType());
            var x1 = obj.Success;
            // False is never written, and a reader will see the missing field as false anyway. For
            // true, the header for field 1 with Variant wire type is the single byte 8 (1 shifted
            // left by 3, OR 0), followed by the byte 1.
            if(x1) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteBoolean(x1, writer); }
            var x2 = obj.ErrorDetails;
            // Null strings are left out entirely. An empty string is still written, as a header
            // plus a zero length.
            if (x2 != null) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.ProtoWriter.WriteString(x2, writer); }
            var x3 = obj.ErrorType;
            // ErrorType is an unsigned varint, so 0 is left out, and values up to 127 take one
            // byte after the header.
            if(x3 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x3, writer); }
            var x50 = obj.RequestUnitCharge;
            // Doubles use Fixed64, which is always eight bytes. Field 50 with wire type 1 gives a
            // header of 50*8+1 = 401, which takes two varint bytes. A zero charge is left out.
            // Because -0.0 compares equal to 0D, it is left out as well.
            if(x50 != 0D) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.Fixed64, writer); global::ProtoBuf.ProtoWriter.WriteDouble(x50, writer); }
            var x51 = obj.CorrelationId;
            if (x51 != null) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.ProtoWriter.WriteString(x51, writer); }
            var x52 = obj.PendingPushNotifications;
            // Like Success, PendingPushNotifications is written only when true.
            if(x52) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteBoolean(x52, writer); }
        }
        /// <summary>
        /// Reads a LogProtoResponse using the same field numbers that Write emits: 1 to 3, then 50
        /// to 52. The lazy creation, null-string and unknown-field rules are the same as for the
        /// request reader.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.LogProtoResponse Read(global::Ixnovio.Communication.Protobuf.LogProtoResponse obj, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // A false that is present in the stream is assigned explicitly. This
                        // matters when merging into an existing object whose Success was true.
                        bool x1 = reader.ReadBoolean();
                        obj.Success = x1;
                        break;
                    case 2:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x2 = reader.ReadString();
                        if (x2 != null) obj.ErrorDetails = x2;
                        break;
                    case 3:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x3 = reader.ReadUInt32();
                        obj.ErrorType = x3;
                        break;
                    // The jump from 3 to 50 needs no special handling, because the switch matches
                    // numbers directly. Any number in between falls to the default branch and is
                    // skipped.
                    case 50:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // ReadDouble expects the Fixed64 encoding that Write uses for field 50.
                        double x50 = reader.ReadDouble();
                        obj.RequestUnitCharge = x50;
                        break;
                    case 51:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x51 = reader.ReadString();
                        if (x51 != null) obj.CorrelationId = x51;
                        break;
                    case 52:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        bool x52 = reader.ReadBoolean();
                        obj.PendingPushNotifications = x52;
                        break;
                    default:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        reader.SkipField();
                        break;
                }
            // With no fields present, the caller still receives a fresh response whose properties
            // hold their defaults.
            if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.LogProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
            return obj;
        }

        /// <summary>
        /// Writes a BarrackUnitProto. UnitType and Id are left out when they hold defaults, but
        /// both timestamps are always written.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.BarrackUnitProto obj, global::ProtoBuf.ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Ixnovio.Communication.Protobuf.BarrackUnitProto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.BarrackUnitProto), obj.GetType());
            var x1 = obj.UnitType;
            if(x1 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x1, writer); }
            var x2 = obj.AvailableAfter;
            // The DateTime fields have no default check, so even DateTime.MinValue or a default
            // DateTime produces a header and a value. BclHelpers writes the date as a nested
            // value, which is why the wire type is String (length-delimited).
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(x2, writer);
            var x3 = obj.CreatedAt;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(x3, writer);
            var x4 = obj.Id;
            // Id is written last, after the timestamps, so fields leave in ascending number order.
            if (x4 != null) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.ProtoWriter.WriteString(x4, writer); }
        }
        /// <summary>
        /// Reads a BarrackUnitProto. Both DateTime fields decode through BclHelpers to mirror the
        /// writer, and anything unknown is skipped.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.BarrackUnitProto Read(global::Ixnovio.Communication.Protobuf.BarrackUnitProto obj, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.BarrackUnitProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x1 = reader.ReadUInt32();
                        obj.UnitType = x1;
                        break;
                    case 2:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.BarrackUnitProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // ReadDateTime consumes the whole nested date value written by
                        // WriteDateTime, including its length-delimited wrapper.
                        System.DateTime x2 = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        obj.AvailableAfter = x2;
                        break;
                    case 3:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.BarrackUnitProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        System.DateTime x3 = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        obj.CreatedAt = x3;
                        break;
                    case 4:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.BarrackUnitProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        var x4 = reader.ReadString();
                        if (x4 != null) obj.Id = x4;
                        break;
                    default:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.BarrackUnitProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        reader.SkipField();
                        break;
                }
            if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.BarrackUnitProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
            return obj;
        }

        /// <summary>
        /// Writes a ResearchItemProto with fields 1 to 14 in order. Scalars equal to zero, false,
        /// TimeSpan.Zero or null are left out. The two DateTime fields are always written, and
        /// ResearchCost becomes a length-delimited sub-message.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.ResearchItemProto obj, global::ProtoBuf.ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Ixnovio.Communication.Protobuf.ResearchItemProto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.ResearchItemProto), obj.GetType());
            var x1 = obj.WaitTime;
            // WaitTime equal to TimeSpan.Zero is left out, unlike the DateTime fields, which are
            // always written.
            if(x1 != System.TimeSpan.Zero) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer); global::ProtoBuf.BclHelpers.WriteTimeSpan(x1, writer); }
            var x2 = obj.ParentIds;
            if (x2 != null)
            {
                // Repeated values are written unpacked: each element gets its own header and
                // varint. For a ParentIds list of [3, 7], that is header 16, 3, header 16, 7. A
                // null list writes nothing, and so does an empty one.
                foreach (var x in x2)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
                    global::ProtoBuf.ProtoWriter.WriteUInt32(x, writer);
                }
            }
            var x3 = obj.AvailableAt;
            // AvailableAt and StartedAt are always written, even when they hold a default
            // DateTime.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(x3, writer);
            var x4 = obj.StartedAt;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(x4, writer);
            var x5 = obj.ItemType;
            if(x5 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x5, writer); }
            var x6 = obj.ResearchAvailable;
            if(x6) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteBoolean(x6, writer); }
            var x7 = obj.ResearchCost;
            if (x7 != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
                // StartSubItem opens a length-prefixed block and returns a token. The nested Write
                // must run between it and the matching EndSubItem, which closes that block so the
                // reader knows where the sub-message ends.
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(x7, writer);
                // Overload resolution picks the Write for ResearchCost's static type. If that type
                // is one of those shown here, it gets the same exact-type check and default
                // skipping.
                Write(x7, writer);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            var x8 = obj.UniversityLevelRequired;
            if(x8 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x8, writer); }
            var x9 = obj.Category;
            if(x9 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x9, writer); }
            var x10 = obj.ResearchBonus;
            // ResearchBonus is a Fixed64 double and is left out only when it compares equal to
            // zero.
            if(x10 != 0D) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Fixed64, writer); global::ProtoBuf.ProtoWriter.WriteDouble(x10, writer); }
            var x11 = obj.BonusOperator;
            if(x11 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x11, writer); }
            var x12 = obj.StatApplied;
            if(x12 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x12, writer); }
            var x13 = obj.EnumType;
            if(x13 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x13, writer); }
            // EnumValues (field 14) follows the same unpacked repeated layout as ParentIds.
            var x14 = obj.EnumValues;
            if (x14 != null)
            {
                foreach (var x in x14)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.Variant, writer);
                    global::ProtoBuf.ProtoWriter.WriteUInt32(x, writer);
                }
            }
        }
        /// <summary>
        /// Reads a ResearchItemProto. Scalars overwrite existing values. The repeated lists append
        /// to any existing list, and the nested ResearchCost is merged into its current value
        /// rather than replaced.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.ResearchItemProto Read(global::Ixnovio.Communication.Protobuf.ResearchItemProto obj, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        System.TimeSpan x1 = global::ProtoBuf.BclHelpers.ReadTimeSpan(reader);
                        obj.WaitTime = x1;
                        break;
                    case 2:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // The existing list is kept in x2_ro so that the code can tell later
                        // whether a new list had to be allocated.
                        var x2 = obj.ParentIds;
                        var x2_ro = x2;
                        if (x2 == null) x2 = new System.Collections.Generic.List<uint>();
                        // Packed encoding arrives as one length-delimited block of varints. The
                        // writer here does not produce it, but the reader accepts it so that other
                        // encoders can interoperate.
                        if (reader.WireType == global::ProtoBuf.WireType.String)
                        {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            // HasSubValue stays true while unread bytes remain inside the packed
                            // block. Every varint is appended until the block's length is used up.
                            while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, reader))
                            {
                                x2.Add(reader.ReadUInt32());
                            }
                            global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                        }
                        else
                        {
                            // For the unpacked form, the first value follows the header that was
                            // just read. TryReadFieldHeader then consumes the next header only if
                            // it has the same field number, so a run such as 16,3,16,7 fills the
                            // list as [3, 7] without another pass through the switch.
                            var field = reader.FieldNumber;
                            do
                            {
                                x2.Add(reader.ReadUInt32());
                            } while (reader.TryReadFieldHeader(field));
                        }
                        // If the list already existed, it was filled in place, so there is nothing
                        // to assign. Only a newly created list is stored back on obj. A null
                        // ParentIds followed by values 3 and 7 therefore becomes a new [3, 7]
                        // list.
                        x2 = x2_ro == x2 ? null : x2;
                        if (x2 != null) obj.ParentIds = x2;
                        break;
                    case 3:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        System.DateTime x3 = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        obj.AvailableAt = x3;
                        break;
                    case 4:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        System.DateTime x4 = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        obj.StartedAt = x4;
                        break;
                    case 5:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x5 = reader.ReadUInt32();
                        obj.ItemType = x5;
                        break;
                    case 6:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        bool x6 = reader.ReadBoolean();
                        obj.ResearchAvailable = x6;
                        break;
                    case 7:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // The current ResearchCost is passed into Read, so when it is non-null a
                        // second field 7 merges into it instead of replacing it.
                        var x7 = obj.ResearchCost;
                        {
                            // The nested Read stops at the end of the sub-item because
                            // ReadFieldHeader returns zero there. EndSubItem then puts the outer
                            // message's position back in place.
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            x7 = Read(x7, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                        }
                        // Assigning after the read covers the case where ResearchCost was null and
                        // the nested Read created the instance.
                        if (x7 != null) obj.ResearchCost = x7;
                        break;
                    case 8:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x8 = reader.ReadUInt32();
                        obj.UniversityLevelRequired = x8;
                        break;
                    case 9:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x9 = reader.ReadUInt32();
                        obj.Category = x9;
                        break;
                    case 10:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        double x10 = reader.ReadDouble();
                        obj.ResearchBonus = x10;
                        break;
                    case 11:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x11 = reader.ReadUInt32();
                        obj.BonusOperator = x11;
                        break;
                    case 12:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x12 = reader.ReadUInt32();
                        obj.StatApplied = x12;
                        break;
                    case 13:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x13 = reader.ReadUInt32();
                        obj.EnumType = x13;
                        break;
                    case 14:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // EnumValues uses the same append-or-allocate logic as ParentIds, so both
                        // packed and unpacked runs are accepted.
                        var x14 = obj.EnumValues;
                        var x14_ro = x14;
                        if (x14 == null) x14 = new System.Collections.Generic.List<uint>();
                        if (reader.WireType == global::ProtoBuf.WireType.String)
                        {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, reader))
                            {
                                x14.Add(reader.ReadUInt32());
                            }
                            global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                        }
                        else
                        {
                            var field = reader.FieldNumber;
                            do
                            {
                                x14.Add(reader.ReadUInt32());
                            } while (reader.TryReadFieldHeader(field));
                        }
                        // As with ParentIds, only a list allocated here is assigned, because an
                        // existing list was already filled in place.
                        x14 = x14_ro == x14 ? null : x14;
                        if (x14 != null) obj.EnumValues = x14;
                        break;
                    default:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        reader.SkipField();
                        break;
                }
            if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchItemProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
            return obj;
        }

        /// <summary>
        /// Writes a ResearchBonusProto, leaving out zero scalars. The repeated EnumValues is
        /// written unpacked, one header per element, in the same layout used for the research item
        /// lists.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.ResearchBonusProto obj, global::ProtoBuf.ProtoWriter writer)
        {
            if (obj.GetType() != typeof(global::Ixnovio.Communication.Protobuf.ResearchBonusProto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.ResearchBonusProto), obj.GetType());
            var x1 = obj.EnumType;
            if(x1 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x1, writer); }
            // A null EnumValues list writes nothing, and so does an empty list. The reader cannot
            // tell these two apart.
            var x2 = obj.EnumValues;
            if (x2 != null)
            {
                foreach (var x in x2)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
                    global::ProtoBuf.ProtoWriter.WriteUInt32(x, writer);
                }
            }
            // CummulativeResearchBonus is a Fixed64 double, left out when it equals zero.
            var x3 = obj.CummulativeResearchBonus;
            if(x3 != 0D) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed64, writer); global::ProtoBuf.ProtoWriter.WriteDouble(x3, writer); }
            var x4 = obj.BonusOperator;
            if(x4 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x4, writer); }
            var x5 = obj.StatApplied;
            if(x5 != 0u) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer); global::ProtoBuf.ProtoWriter.WriteUInt32(x5, writer); }
        }
        /// <summary>
        /// Reads a ResearchBonusProto. Scalars overwrite existing values, and field 2 appends to
        /// the existing EnumValues list or allocates a new one.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.ResearchBonusProto Read(global::Ixnovio.Communication.Protobuf.ResearchBonusProto obj, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchBonusProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x1 = reader.ReadUInt32();
                        obj.EnumType = x1;
                        break;
                    case 2:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchBonusProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        // The existing list is captured so that the identity check below can
                        // decide whether assignment is needed.
                        var x2 = obj.EnumValues;
                        var x2_ro = x2;
                        if (x2 == null) x2 = new System.Collections.Generic.List<uint>();
                        if (reader.WireType == global::ProtoBuf.WireType.String)
                        {
                            var token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, reader))
                            {
                                x2.Add(reader.ReadUInt32());
                            }
                            global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                        }
                        else
                        {
                            var field = reader.FieldNumber;
                            do
                            {
                                x2.Add(reader.ReadUInt32());
                            } while (reader.TryReadFieldHeader(field));
                        }
                        // Reassignment happens only when a new list was created, which keeps the
                        // caller's list instance if it already existed.
                        x2 = x2_ro == x2 ? null : x2;
                        if (x2 != null) obj.EnumValues = x2;
                        break;
                    case 3:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchBonusProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        double x3 = reader.ReadDouble();
                        obj.CummulativeResearchBonus = x3;
                        break;
                    case 4:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchBonusProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x4 = reader.ReadUInt32();
                        obj.BonusOperator = x4;
                        break;
                    case 5:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchBonusProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        uint x5 = reader.ReadUInt32();
                        obj.StatApplied = x5;
                        break;
                    default:
                        if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchBonusProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
                        reader.SkipField();
                        break;
                }
            // An empty payload still produces an instance, as in every other Read overload here.
            if (obj is null) { obj = new global::Ixnovio.Communication.Protobuf.ResearchBonusProto(); global::ProtoBuf.ProtoReader.NoteObject(obj, reader); }
            return obj;
        }
    }
}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
