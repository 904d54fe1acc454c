    /*
     * Converts protobuf-net messages to and from the protobuf wire format through ProtoWriter and
     * ProtoReader: each Write emits one tagged field per property that differs from its default,
     * and each Read loops over incoming field headers and fills the matching property. Repeated
     * properties go out as one tagged, length-delimited sub-message per element, handled by the
     * element types' own Write and Read overloads. A Read creates its target lazily and registers
     * it with the reader through NoteObject, so a null input still yields an instance. Field
     * numbers are the contract with the other side: both response types use 50, 51 and 52 for the
     * same three trailing properties.
     */
    using ProtoBuf;
    using ProtoBuf.Meta;
    using System;
    using System.Collections.Generic;
    
    namespace Ixnovio.Communication.Protobuf
    {
        public sealed partial class Serializer : TypeModel
        {
            #pragma warning disable 0075, 0162
    		/// <summary>
    		/// Writes each set property of a CollectResourceProtoResponse in ascending field order.
    		/// Defaults (false, 0, null) are left off the wire, so a reader cannot tell them apart
    		/// from fields that were never set.
    		/// </summary>
    		private static void Write(CollectResourceProtoResponse obj, ProtoWriter writer)
            {
                // Only the exact type is accepted: an instance of a derived class throws instead
                // of being written with only its base fields. GetType is called on obj, so obj
                // must not be null.
                if(((object)obj).GetType() != typeof(CollectResourceProtoResponse))
                    TypeModel.ThrowUnexpectedSubtype(typeof(CollectResourceProtoResponse), ((object)obj).GetType());
                bool val = obj.Success;
                // A false Success is omitted; true is written as the varint 1 under tag 1.
                if(val) // Success
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(val, writer);
                }
                string val2 = obj.ErrorDetails;
                // Only null is skipped. An empty string is still written as tag 2 with length 0,
                // so null and empty stay distinct on the wire.
                if(val2 != null) // ErrorDetails
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(val2, writer);
                }
                uint val3 = obj.ErrorType;
                // An ErrorType of 0 is omitted, so on reading it comes back as whatever value the
                // new or merged object already holds.
                if(val3 != default(uint)) // ErrorType
                {
                    ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                    ProtoWriter.WriteUInt32(val3, writer);
                }
                IEnumerable<ResourceProto> val4 = obj.ResourcesFound;
                // The repeated field is not packed: each element gets its own tag-4 header
                // followed by a length-delimited sub-message. Two resources produce two tag-4
                // entries; a null or empty sequence writes nothing.
                if(val4 != null) // ResourcesFound
                {
                    foreach (ResourceProto item in val4)
                    {
                        ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                        // The token from StartSubItem must reach EndSubItem after the nested
                        // Write, because EndSubItem closes the length prefix around the nested
                        // bytes; otherwise the writer stays inside the sub-message.
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                IEnumerable<ResourceProto> val5 = obj.UpdatedPlayerInventory;
                if(val5 != null) // UpdatedPlayerInventory
                {
                    foreach (ResourceProto item in val5)
                    {
                        ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                IEnumerable<CardProto> val6 = obj.UpdatedCardInventory;
                // CardProto elements go under tag 6, one header per card, in enumeration order.
                if(val6 != null) // UpdatedCardInventory
                {
                    foreach (CardProto item in val6)
                    {
                        ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                List<CardProto> val7 = obj.CardsFound;
                // CardsFound is typed as a List rather than an IEnumerable but is written the same
                // way: one tag-7 entry per card, in list order.
                if(val7 != null) // CardsFound
                {
                    foreach (CardProto item in val7)
                    {
                        ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                IEnumerable<TransactionProto> val8 = obj.InventoryQueue;
                // The reader appends elements in wire order, so writing in enumeration order lets
                // the order of the queue round-trip.
                if(val8 != null) // InventoryQueue
                {
                    foreach (TransactionProto item in val8)
                    {
                        ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                List<UpdatedAchievementProto> val9 = obj.UpdatedAchievements;
                // Each UpdatedAchievementProto becomes its own tag-9 sub-message.
                if(val9 != null) // UpdatedAchievements
                {
                    foreach (UpdatedAchievementProto item in val9)
                    {
                        ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                IEnumerable<AlertIconProto> val10 = obj.AlertIcons;
                // Each AlertIconProto becomes its own tag-10 sub-message.
                if(val10 != null) // AlertIcons
                {
                    foreach (AlertIconProto item in val10)
                    {
                        ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                bool val11 = obj.NewTroopCard;
                // As with Success, only true is written for tag 11.
                if(val11) // NewTroopCard
                {
                    ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(val11, writer);
                }
                double val12 = obj.RequestUnitCharge;
                // Fixed64 carries the double as 8 raw bytes. Both 0.0 and -0.0 compare equal to
                // the default and are omitted, while NaN compares unequal and is written.
                if(val12 != default(double)) // RequestUnitCharge
                {
                    // Field numbers jump from 11 to 50. Tags 50, 51 and 52 carry the same three
                    // properties in GenerateJwtFromFbProtoResponse, so a change here needs a
                    // matching change on the receiving side.
                    ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
                    ProtoWriter.WriteDouble(val12, writer);
                }
                string val13 = obj.CorrelationId;
                // A null CorrelationId is left out, so the reader leaves its own value untouched.
                if(val13 != null) // CorrelationId
                {
                    ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
                    ProtoWriter.WriteString(val13, writer);
                }
                bool val14 = obj.PendingPushNotifications;
                // The push flag is written only when true, under tag 52.
                if(val14) // PendingPushNotifications
                {
                    ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(val14, writer);
                }
            }
            /// <summary>
            /// Reads fields until ReadFieldHeader returns 0 at the end of the message or
            /// sub-message. obj may be null or an existing instance to merge into: scalar fields
            /// are overwritten, repeated fields are appended to, and fields missing from the input
            /// keep their current values.
            /// </summary>
            private static CollectResourceProtoResponse Read(CollectResourceProtoResponse obj, ProtoReader reader)
            { int fieldNumber;
                // Fields may arrive in any order and more than once. For a scalar the last
                // occurrence wins: tag 1 true followed by tag 1 false leaves Success false.
                while ((fieldNumber = reader.ReadFieldHeader()) > 0) switch (fieldNumber)
                {
                    case 1:
                        // The instance is created at the first field seen and passed to NoteObject
                        // before its fields are filled, so the reader tracks it as the object for
                        // this message.
                        if(((object)obj) == null) // Success
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        bool val = reader.ReadBoolean();
                        obj.Success = val;
                    continue;
                    case 2:
                        if(((object)obj) == null) // ErrorDetails
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        string val2 = reader.ReadString();
                        // The check only stops a null result from overwriting the existing
                        // ErrorDetails.
                        if(val2 != null)
                            obj.ErrorDetails = val2;
                    continue;
                    case 3:
                        if(((object)obj) == null) // ErrorType
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // The varint is read as unsigned, matching the WriteUInt32 used for tag 3.
                        uint val3 = reader.ReadUInt32();
                        obj.ErrorType = val3;
                    continue;
                    case 4:
                        if(((object)obj) == null) // ResourcesFound
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // newVal4 keeps the original reference so the code can tell afterwards
                        // whether a new list was made. If ResourcesFound was null, a new List is
                        // filled and assigned. If a collection was already there, items are added
                        // to it in place and the setter is not called.
                        IEnumerable<ResourceProto> oldVal4 = obj.ResourcesFound, newVal4 = oldVal4;
                        if(oldVal4 == null)
                            oldVal4 = new List<ResourceProto>();
                        // The field number is captured so the loop below takes only consecutive
                        // entries that carry this same tag.
                        int num4 = reader.FieldNumber;
                        do {
                            // The existing value must be castable to ICollection<ResourceProto>
                            // and must accept Add; otherwise the cast or the Add throws.
                            ICollection<ResourceProto> tmp4 = (ICollection<ResourceProto>)oldVal4;
                            SubItemToken tk4 = ProtoReader.StartSubItem(reader);
                            // Passing null makes the nested Read create a new ResourceProto for
                            // every element instead of reusing one.
                            ResourceProto tmp4Item = Read((ResourceProto)null, reader);
                            ProtoReader.EndSubItem(tk4, reader);
                            tmp4.Add(tmp4Item);
                        } while (reader.TryReadFieldHeader(num4));
                        // Trace with tags 4, 4, 1, 4 and a null property: the first group builds a
                        // two-item list, which differs from the null newVal4, so it is assigned.
                        // Tag 1 is then read. The last tag 4 re-enters this case, finds that list,
                        // appends a third item, and skips the setter because the old and new
                        // references match.
                        newVal4 = (object)newVal4 == (object)oldVal4 ? null : oldVal4;
                        if(newVal4 != null)
                            obj.ResourcesFound = newVal4;
                    continue;
                    case 5:
                        if(((object)obj) == null) // UpdatedPlayerInventory
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // Follows the same merge rules as tag 4, but fills UpdatedPlayerInventory,
                        // so resources under tag 5 never mix with ResourcesFound.
                        IEnumerable<ResourceProto> oldVal5 = obj.UpdatedPlayerInventory, newVal5 = oldVal5;
                        if(oldVal5 == null)
                            oldVal5 = new List<ResourceProto>();
                        int num5 = reader.FieldNumber;
                        do {
                            ICollection<ResourceProto> tmp5 = (ICollection<ResourceProto>)oldVal5;
                            SubItemToken tk5 = ProtoReader.StartSubItem(reader);
                            ResourceProto tmp5Item = Read((ResourceProto)null, reader);
                            ProtoReader.EndSubItem(tk5, reader);
                            tmp5.Add(tmp5Item);
                        } while (reader.TryReadFieldHeader(num5));
                        newVal5 = (object)newVal5 == (object)oldVal5 ? null : oldVal5;
                        if(newVal5 != null)
                            obj.UpdatedPlayerInventory = newVal5;
                    continue;
                    case 6:
                        if(((object)obj) == null) // UpdatedCardInventory
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // The merge rules match tag 4, with CardProto elements read by their own
                        // Read overload.
                        IEnumerable<CardProto> oldVal6 = obj.UpdatedCardInventory, newVal6 = oldVal6;
                        if(oldVal6 == null)
                            oldVal6 = new List<CardProto>();
                        int num6 = reader.FieldNumber;
                        do {
                            ICollection<CardProto> tmp6 = (ICollection<CardProto>)oldVal6;
                            SubItemToken tk6 = ProtoReader.StartSubItem(reader);
                            CardProto tmp6Item = Read((CardProto)null, reader);
                            ProtoReader.EndSubItem(tk6, reader);
                            tmp6.Add(tmp6Item);
                        } while (reader.TryReadFieldHeader(num6));
                        newVal6 = (object)newVal6 == (object)oldVal6 ? null : oldVal6;
                        if(newVal6 != null)
                            obj.UpdatedCardInventory = newVal6;
                    continue;
                    case 7:
                        if(((object)obj) == null) // CardsFound
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // CardsFound is typed as List, so an existing list is appended to directly
                        // and a new one is assigned only when the property was null.
                        List<CardProto> oldVal7 = obj.CardsFound, newVal7 = oldVal7;
                        if(oldVal7 == null)
                            oldVal7 = new List<CardProto>();
                        int num7 = reader.FieldNumber;
                        do {
                            ICollection<CardProto> tmp7 = (ICollection<CardProto>)oldVal7;
                            SubItemToken tk7 = ProtoReader.StartSubItem(reader);
                            CardProto tmp7Item = Read((CardProto)null, reader);
                            ProtoReader.EndSubItem(tk7, reader);
                            tmp7.Add(tmp7Item);
                        } while (reader.TryReadFieldHeader(num7));
                        newVal7 = (object)newVal7 == (object)oldVal7 ? null : oldVal7;
                        if(newVal7 != null)
                            obj.CardsFound = newVal7;
                    continue;
                    case 8:
                        if(((object)obj) == null) // InventoryQueue
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // Transactions are appended in wire order, which keeps the queue in the
                        // order the writer produced.
                        IEnumerable<TransactionProto> oldVal8 = obj.InventoryQueue, newVal8 = oldVal8;
                        if(oldVal8 == null)
                            oldVal8 = new List<TransactionProto>();
                        int num8 = reader.FieldNumber;
                        do {
                            ICollection<TransactionProto> tmp8 = (ICollection<TransactionProto>)oldVal8;
                            SubItemToken tk8 = ProtoReader.StartSubItem(reader);
                            TransactionProto tmp8Item = Read((TransactionProto)null, reader);
                            ProtoReader.EndSubItem(tk8, reader);
                            tmp8.Add(tmp8Item);
                        } while (reader.TryReadFieldHeader(num8));
                        newVal8 = (object)newVal8 == (object)oldVal8 ? null : oldVal8;
                        if(newVal8 != null)
                            obj.InventoryQueue = newVal8;
                    continue;
                    case 9:
                        if(((object)obj) == null) // UpdatedAchievements
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // An UpdatedAchievements list that is already set is extended in place,
                        // not replaced.
                        List<UpdatedAchievementProto> oldVal9 = obj.UpdatedAchievements, newVal9 = oldVal9;
                        if(oldVal9 == null)
                            oldVal9 = new List<UpdatedAchievementProto>();
                        int num9 = reader.FieldNumber;
                        do {
                            ICollection<UpdatedAchievementProto> tmp9 = (ICollection<UpdatedAchievementProto>)oldVal9;
                            SubItemToken tk9 = ProtoReader.StartSubItem(reader);
                            UpdatedAchievementProto tmp9Item = Read((UpdatedAchievementProto)null, reader);
                            ProtoReader.EndSubItem(tk9, reader);
                            tmp9.Add(tmp9Item);
                        } while (reader.TryReadFieldHeader(num9));
                        newVal9 = (object)newVal9 == (object)oldVal9 ? null : oldVal9;
                        if(newVal9 != null)
                            obj.UpdatedAchievements = newVal9;
                    continue;
                    case 10:
                        if(((object)obj) == null) // AlertIcons
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // Alert icons follow the same append-or-assign rule as the other repeated
                        // fields.
                        IEnumerable<AlertIconProto> oldVal10 = obj.AlertIcons, newVal10 = oldVal10;
                        if(oldVal10 == null)
                            oldVal10 = new List<AlertIconProto>();
                        int num10 = reader.FieldNumber;
                        do {
                            ICollection<AlertIconProto> tmp10 = (ICollection<AlertIconProto>)oldVal10;
                            SubItemToken tk10 = ProtoReader.StartSubItem(reader);
                            AlertIconProto tmp10Item = Read((AlertIconProto)null, reader);
                            ProtoReader.EndSubItem(tk10, reader);
                            tmp10.Add(tmp10Item);
                        } while (reader.TryReadFieldHeader(num10));
                        newVal10 = (object)newVal10 == (object)oldVal10 ? null : oldVal10;
                        if(newVal10 != null)
                            obj.AlertIcons = newVal10;
                    continue;
                    case 11:
                        if(((object)obj) == null) // NewTroopCard
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // Any nonzero varint reads as true.
                        bool val11 = reader.ReadBoolean();
                        obj.NewTroopCard = val11;
                    continue;
                    case 50:
                        if(((object)obj) == null) // RequestUnitCharge
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // ReadDouble expects the 8-byte Fixed64 form that Write uses for tag 50.
                        double val12 = reader.ReadDouble();
                        obj.RequestUnitCharge = val12;
                    continue;
                    case 51:
                        if(((object)obj) == null) // CorrelationId
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // CorrelationId is replaced only when a non-null string was read.
                        string val13 = reader.ReadString();
                        if(val13 != null)
                            obj.CorrelationId = val13;
                    continue;
                    case 52:
                        if(((object)obj) == null) // PendingPushNotifications
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        bool val14 = reader.ReadBoolean();
                        obj.PendingPushNotifications = val14;
                    continue;
                    // Unknown field numbers are skipped, so input carrying fields this code does
                    // not handle still parses. The skipped data is not kept, so writing the object
                    // again drops it.
                    default:
                        if(((object)obj) == null) { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        reader.SkipField();
                    continue;
                }
                // An empty message never enters the loop, so the object is created here; this
                // method therefore never returns null.
                if(((object)obj) == null) { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                return obj;
            }
            /// <summary>
            /// Writes the single FbToken property as tag 1 when it is not null. An object with a
            /// null FbToken produces an empty message.
            /// </summary>
            private static void Write(GenerateJwtFromFbProtoRequest obj, ProtoWriter writer)
            {
                // The exact-type check works the same way as in the other writers: a subclass
                // instance throws.
                if(((object)obj).GetType() != typeof(GenerateJwtFromFbProtoRequest))
                    TypeModel.ThrowUnexpectedSubtype(typeof(GenerateJwtFromFbProtoRequest), ((object)obj).GetType());
                string val = obj.FbToken;
                if(val != null) // FbToken
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    ProtoWriter.WriteString(val, writer);
                }
            }
            /// <summary>
            /// Reads tag 1 into FbToken and skips every other tag. An existing obj keeps its
            /// FbToken when tag 1 is absent.
            /// </summary>
            private static GenerateJwtFromFbProtoRequest Read(GenerateJwtFromFbProtoRequest obj, ProtoReader reader)
            { int fieldNumber;
                while ((fieldNumber = reader.ReadFieldHeader()) > 0) switch (fieldNumber)
                {
                    case 1:
                        if(((object)obj) == null) // FbToken
                            { GenerateJwtFromFbProtoRequest __newdef_a = new GenerateJwtFromFbProtoRequest(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        string val = reader.ReadString();
                        // A null string from the reader does not clear an FbToken that is already
                        // set.
                        if(val != null)
                            obj.FbToken = val;
                    continue;
                    default:
                        if(((object)obj) == null) { GenerateJwtFromFbProtoRequest __newdef_a = new GenerateJwtFromFbProtoRequest(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        reader.SkipField();
                    continue;
                }
                // For an empty message this returns a new instance whose FbToken is whatever the
                // constructor leaves.
                if(((object)obj) == null) { GenerateJwtFromFbProtoRequest __newdef_a = new GenerateJwtFromFbProtoRequest(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                return obj;
            }
            /// <summary>
            /// Follows the same layout as the collect response: tags 1 to 4 carry status, token and
            /// error fields, then 50 to 52 carry the shared trailing fields. Each is left out at
            /// its default.
            /// </summary>
            private static void Write(GenerateJwtFromFbProtoResponse obj, ProtoWriter writer)
            {
                if(((object)obj).GetType() != typeof(GenerateJwtFromFbProtoResponse))
                    TypeModel.ThrowUnexpectedSubtype(typeof(GenerateJwtFromFbProtoResponse), ((object)obj).GetType());
                bool val = obj.Success;
                // A failed response (Success false) writes no tag 1 at all.
                if(val) // Success
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(val, writer);
                }
                string val2 = obj.Jwt;
                // A null Jwt is omitted, so a failed response with no error fields set serializes
                // to nothing.
                if(val2 != null) // Jwt
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(val2, writer);
                }
                string val3 = obj.ErrorDetails;
                if(val3 != null) // ErrorDetails
                {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                    ProtoWriter.WriteString(val3, writer);
                }
                uint val4 = obj.ErrorType;
                // ErrorType 0 is indistinguishable on the wire from an ErrorType that was never
                // set.
                if(val4 != default(uint)) // ErrorType
                {
                    ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                    ProtoWriter.WriteUInt32(val4, writer);
                }
                double val5 = obj.RequestUnitCharge;
                // The zero check follows the collect writer: 0.0 and -0.0 are skipped and NaN is
                // written as 8 bytes.
                if(val5 != default(double)) // RequestUnitCharge
                {
                    ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
                    ProtoWriter.WriteDouble(val5, writer);
                }
                string val6 = obj.CorrelationId;
                if(val6 != null) // CorrelationId
                {
                    ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
                    ProtoWriter.WriteString(val6, writer);
                }
                bool val7 = obj.PendingPushNotifications;
                if(val7) // PendingPushNotifications
                {
                    ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(val7, writer);
                }
            }
            /// <summary>
            /// Mirrors the writer above field by field. A response with Success false and every
            /// other field at its default arrives as an empty message, so the result is a new
            /// instance holding constructor defaults.
            /// </summary>
            private static GenerateJwtFromFbProtoResponse Read(GenerateJwtFromFbProtoResponse obj, ProtoReader reader)
            { int fieldNumber;
                // Repeated scalar tags follow last-wins; for example, two tag-2 entries leave the
                // second string in Jwt.
                while ((fieldNumber = reader.ReadFieldHeader()) > 0) switch (fieldNumber)
                {
                    case 1:
                        if(((object)obj) == null) // Success
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        bool val = reader.ReadBoolean();
                        obj.Success = val;
                    continue;
                    case 2:
                        if(((object)obj) == null) // Jwt
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        string val2 = reader.ReadString();
                        // The Jwt is assigned only when a string was read, so merging into an
                        // existing object keeps its old token if the read yields null.
                        if(val2 != null)
                            obj.Jwt = val2;
                    continue;
                    case 3:
                        if(((object)obj) == null) // ErrorDetails
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        string val3 = reader.ReadString();
                        if(val3 != null)
                            obj.ErrorDetails = val3;
                    continue;
                    case 4:
                        if(((object)obj) == null) // ErrorType
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        uint val4 = reader.ReadUInt32();
                        // Read as unsigned, matching WriteUInt32 for tag 4.
                        obj.ErrorType = val4;
                    continue;
                    case 50:
                        if(((object)obj) == null) // RequestUnitCharge
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // Tag 50 must arrive as Fixed64, as the writer produces it.
                        double val5 = reader.ReadDouble();
                        obj.RequestUnitCharge = val5;
                    continue;
                    case 51:
                        if(((object)obj) == null) // CorrelationId
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        string val6 = reader.ReadString();
                        if(val6 != null)
                            obj.CorrelationId = val6;
                    continue;
                    case 52:
                        if(((object)obj) == null) // PendingPushNotifications
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        bool val7 = reader.ReadBoolean();
                        obj.PendingPushNotifications = val7;
                    continue;
                    default:
                        if(((object)obj) == null) { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                        // Unknown tags are skipped and lost, as in the collect response reader.
                        reader.SkipField();
                    continue;
                }
                // The object is created even when the loop never runs, so callers receive an
                // instance rather than null.
                if(((object)obj) == null) { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, reader); obj = __newdef_a; }
                return obj;
            }
            /// <summary>
            /// Writes a LogProtoRequest's ten properties under tags 1 to 10. Strings are skipped
            /// when null, the two ints when 0, and the duration when zero.
            /// </summary>
            private static void Write(LogProtoRequest obj, ProtoWriter writer)
            {
                // The same exact-type rule applies here: a subclass of LogProtoRequest throws.
                if(((object)obj).GetType() != typeof(LogProtoRequest))
                    TypeModel.ThrowUnexpectedSubtype(typeof(LogProtoRequest), ((object)obj).GetType());
                string val = obj.SessionId;
                if(val != null) // SessionId
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    ProtoWriter.WriteString(val, writer);
                }
                int val2 = obj.Type;
                // Type is signed, so a negative value is still written, and as an Int32 varint it
                // takes ten bytes on the wire.
                if(val2 != default(int)) // Type
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                    ProtoWriter.WriteInt32(val2, writer);
                }
                string val3 = obj.Message;
                if(val3 != null) // Message
                {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                    ProtoWriter.WriteString(val3, writer);
                }
                string val4 = obj.AppVersion;
                if(val4 != null) // AppVersion
                {
                    ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                    ProtoWriter.WriteString(val4, writer);
                }
                string val5 = obj.DeviceModel;
                if(val5 != null) // DeviceModel
                {
                    ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                    ProtoWriter.WriteString(val5, writer);
                }
                int val6 = obj.DeviceType;
                // DeviceType follows the same rule as Type: 0 is omitted and a negative value
                // becomes a ten-byte varint.
                if(val6 != default(int)) // DeviceType
                {
                    ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
                    ProtoWriter.WriteInt32(val6, writer);
                }
                string val7 = obj.DeviceUniqueIdentifier;
                if(val7 != null) // DeviceUniqueIdentifier
                {
                    ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                    ProtoWriter.WriteString(val7, writer);
                }
                string val8 = obj.OperatingSystem;
                if(val8 != null) // OperatingSystem
                {
                    ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                    ProtoWriter.WriteString(val8, writer);
                }
                TimeSpan val9 = obj.ActionExecuteTime;
                // TimeSpan.Zero counts as unset. The duration is not a plain scalar:
                // BclHelpers.WriteTimeSpan encodes it as a nested value, which is why the header
                // uses the length-delimited WireType.String.
                if(val9 != TimeSpan.Zero) // ActionExecuteTime
                {
                    ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                    BclHelpers.WriteTimeSpan(val9, writer);
                }
                string val10 = obj.Name;
                // Name is the last field; a null Name leaves tag 10 off the message.
                if(val10 != null) // Name
                {
                    ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                    ProtoWriter.WriteString(val10, writer);
                }
            }
          	#pragma warning restore 0075, 0162
        }
    }
