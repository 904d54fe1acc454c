    using ProtoBuf;
    using ProtoBuf.Meta;
    using System;
    using System.Collections.Generic;
    
    namespace Ixnovio.Communication.Protobuf
    {
        public sealed partial class Serializer : TypeModel
        {
            #pragma warning disable 0075, 0162
    		private static void Write(CollectResourceProtoResponse a, ProtoWriter b)
            {
                // Only the exact type may be written here. A subclass instance would silently lose
                // its extra members, so it is rejected instead of truncated.
                if(((object)a).GetType() != typeof(CollectResourceProtoResponse))
                    TypeModel.ThrowUnexpectedSubtype(typeof(CollectResourceProtoResponse), ((object)a).GetType());
                bool val = a.Success;
                // Default values are skipped so the message stays minimal. A false Success is
                // absent on the wire and reads back as the property's default, which only matches
                // false if the type's initializer leaves it false.
                if(val) // Success
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
                    ProtoWriter.WriteBoolean(val, b);
                }
                string val2 = a.ErrorDetails;
                if(val2 != null) // ErrorDetails
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, b);
                    ProtoWriter.WriteString(val2, b);
                }
                uint val3 = a.ErrorType;
                if(val3 != default(uint)) // ErrorType
                {
                    ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
                    ProtoWriter.WriteUInt32(val3, b);
                }
                IEnumerable<ResourceProto> val4 = a.ResourcesFound;
                if(val4 != null) // ResourcesFound
                {
                    // Null elements inside the sequence are not filtered here. Each item gets its
                    // own length-prefixed sub-message under the same field number, one header per
                    // element rather than a packed block.
                    foreach (ResourceProto item in val4)
                    {
                        ProtoWriter.WriteFieldHeader(4, WireType.String, b);
                        SubItemToken token = ProtoWriter.StartSubItem(item, b);
                        Write(item, b);
                        ProtoWriter.EndSubItem(token, b);
                    }
                }
                IEnumerable<ResourceProto> val5 = a.UpdatedPlayerInventory;
                if(val5 != null) // UpdatedPlayerInventory
                {
                    foreach (ResourceProto item in val5)
                    {
                        ProtoWriter.WriteFieldHeader(5, WireType.String, b);
                        SubItemToken token = ProtoWriter.StartSubItem(item, b);
                        Write(item, b);
                        ProtoWriter.EndSubItem(token, b);
                    }
                }
                IEnumerable<CardProto> val6 = a.UpdatedCardInventory;
                if(val6 != null) // UpdatedCardInventory
                {
                    foreach (CardProto item in val6)
                    {
                        ProtoWriter.WriteFieldHeader(6, WireType.String, b);
                        SubItemToken token = ProtoWriter.StartSubItem(item, b);
                        Write(item, b);
                        ProtoWriter.EndSubItem(token, b);
                    }
                }
                List<CardProto> val7 = a.CardsFound;
                // CardsFound is typed as List rather than IEnumerable, but it is encoded exactly
                // like the other repeated message fields.
                if(val7 != null) // CardsFound
                {
                    foreach (CardProto item in val7)
                    {
                        ProtoWriter.WriteFieldHeader(7, WireType.String, b);
                        SubItemToken token = ProtoWriter.StartSubItem(item, b);
                        Write(item, b);
                        ProtoWriter.EndSubItem(token, b);
                    }
                }
                IEnumerable<TransactionProto> val8 = a.InventoryQueue;
                if(val8 != null) // InventoryQueue
                {
                    foreach (TransactionProto item in val8)
                    {
                        ProtoWriter.WriteFieldHeader(8, WireType.String, b);
                        SubItemToken token = ProtoWriter.StartSubItem(item, b);
                        Write(item, b);
                        ProtoWriter.EndSubItem(token, b);
                    }
                }
                List<UpdatedAchievementProto> val9 = a.UpdatedAchievements;
                if(val9 != null) // UpdatedAchievements
                {
                    foreach (UpdatedAchievementProto item in val9)
                    {
                        ProtoWriter.WriteFieldHeader(9, WireType.String, b);
                        SubItemToken token = ProtoWriter.StartSubItem(item, b);
                        Write(item, b);
                        ProtoWriter.EndSubItem(token, b);
                    }
                }
                IEnumerable<AlertIconProto> val10 = a.AlertIcons;
                if(val10 != null) // AlertIcons
                {
                    foreach (AlertIconProto item in val10)
                    {
                        ProtoWriter.WriteFieldHeader(10, WireType.String, b);
                        SubItemToken token = ProtoWriter.StartSubItem(item, b);
                        Write(item, b);
                        ProtoWriter.EndSubItem(token, b);
                    }
                }
                bool val11 = a.NewTroopCard;
                if(val11) // NewTroopCard
                {
                    ProtoWriter.WriteFieldHeader(11, WireType.Variant, b);
                    ProtoWriter.WriteBoolean(val11, b);
                }
                double val12 = a.RequestUnitCharge;
                // Exact comparison with 0.0 means a negative zero is also skipped. Any other
                // value, including NaN, is written as 8 fixed bytes.
                if(val12 != default(double)) // RequestUnitCharge
                {
                    // Fields 50 to 52 are shared by the response messages for request charge,
                    // correlation and push state. They must keep these numbers and wire types
                    // across all responses that carry them.
                    ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, b);
                    ProtoWriter.WriteDouble(val12, b);
                }
                string val13 = a.CorrelationId;
                if(val13 != null) // CorrelationId
                {
                    ProtoWriter.WriteFieldHeader(51, WireType.String, b);
                    ProtoWriter.WriteString(val13, b);
                }
                bool val14 = a.PendingPushNotifications;
                if(val14) // PendingPushNotifications
                {
                    ProtoWriter.WriteFieldHeader(52, WireType.Variant, b);
                    ProtoWriter.WriteBoolean(val14, b);
                }
            }
            private static CollectResourceProtoResponse Read(CollectResourceProtoResponse a, ProtoReader b)
            { int fieldNumber;
                // The loop ends when ReadFieldHeader returns zero at the end of the current
                // message or sub-item. Fields may arrive in any order and are handled one at a
                // time.
                while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber)
                {
                    case 1:
                        // Every branch creates the instance lazily, so a null input still yields
                        // an object even when only one field is present. NoteObject registers it
                        // with the reader before any nested item is read.
                        if(((object)a) == null) // Success
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        bool val = b.ReadBoolean();
                        a.Success = val;
                    continue;
                    case 2:
                        if(((object)a) == null) // ErrorDetails
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        string val2 = b.ReadString();
                        // Null strings never overwrite an existing value, so a default set by the
                        // constructor survives when the field is absent or null.
                        if(val2 != null)
                            a.ErrorDetails = val2;
                    continue;
                    case 3:
                        if(((object)a) == null) // ErrorType
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        uint val3 = b.ReadUInt32();
                        a.ErrorType = val3;
                    continue;
                    case 4:
                        if(((object)a) == null) // ResourcesFound
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        // Repeated fields merge rather than replace. Reading into an object whose
                        // list already has 2 items, and finding 3 on the wire, leaves 5 items.
                        IEnumerable<ResourceProto> oldVal4 = a.ResourcesFound, newVal4 = oldVal4;
                        if(oldVal4 == null)
                            oldVal4 = new List<ResourceProto>();
                        int num4 = b.FieldNumber;
                        do {
                            // The cast to ICollection assumes that any non-null collection already
                            // on the object supports Add. A read-only or array-backed sequence
                            // held in this property would fail here at runtime.
                            ICollection<ResourceProto> tmp4 = (ICollection<ResourceProto>)oldVal4;
                            SubItemToken tk4 = ProtoReader.StartSubItem(b);
                            // Each element is read into a fresh object from a null seed, so no
                            // element instance is reused between entries.
                            ResourceProto tmp4Item = Read((ResourceProto)null, b);
                            ProtoReader.EndSubItem(tk4, b);
                            tmp4.Add(tmp4Item);
                        } while (b.TryReadFieldHeader(num4));
                        // Reference equality tells whether the loop had to create a new list. If
                        // the property already held a collection, items were appended to it in
                        // place and the property is not reassigned. A fresh list is assigned only
                        // when the property started out null.
                        newVal4 = (object)newVal4 == (object)oldVal4 ? null : oldVal4;
                        if(newVal4 != null)
                            a.ResourcesFound = newVal4;
                    continue;
                    case 5:
                        if(((object)a) == null) // UpdatedPlayerInventory
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        IEnumerable<ResourceProto> oldVal5 = a.UpdatedPlayerInventory, newVal5 = oldVal5;
                        if(oldVal5 == null)
                            oldVal5 = new List<ResourceProto>();
                        int num5 = b.FieldNumber;
                        do {
                            ICollection<ResourceProto> tmp5 = (ICollection<ResourceProto>)oldVal5;
                            SubItemToken tk5 = ProtoReader.StartSubItem(b);
                            ResourceProto tmp5Item = Read((ResourceProto)null, b);
                            ProtoReader.EndSubItem(tk5, b);
                            tmp5.Add(tmp5Item);
                        } while (b.TryReadFieldHeader(num5));
                        newVal5 = (object)newVal5 == (object)oldVal5 ? null : oldVal5;
                        if(newVal5 != null)
                            a.UpdatedPlayerInventory = newVal5;
                    continue;
                    case 6:
                        if(((object)a) == null) // UpdatedCardInventory
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        IEnumerable<CardProto> oldVal6 = a.UpdatedCardInventory, newVal6 = oldVal6;
                        if(oldVal6 == null)
                            oldVal6 = new List<CardProto>();
                        int num6 = b.FieldNumber;
                        do {
                            ICollection<CardProto> tmp6 = (ICollection<CardProto>)oldVal6;
                            SubItemToken tk6 = ProtoReader.StartSubItem(b);
                            CardProto tmp6Item = Read((CardProto)null, b);
                            ProtoReader.EndSubItem(tk6, b);
                            tmp6.Add(tmp6Item);
                        } while (b.TryReadFieldHeader(num6));
                        newVal6 = (object)newVal6 == (object)oldVal6 ? null : oldVal6;
                        if(newVal6 != null)
                            a.UpdatedCardInventory = newVal6;
                    continue;
                    case 7:
                        if(((object)a) == null) // CardsFound
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        List<CardProto> oldVal7 = a.CardsFound, newVal7 = oldVal7;
                        if(oldVal7 == null)
                            oldVal7 = new List<CardProto>();
                        int num7 = b.FieldNumber;
                        do {
                            ICollection<CardProto> tmp7 = (ICollection<CardProto>)oldVal7;
                            SubItemToken tk7 = ProtoReader.StartSubItem(b);
                            CardProto tmp7Item = Read((CardProto)null, b);
                            ProtoReader.EndSubItem(tk7, b);
                            tmp7.Add(tmp7Item);
                        } while (b.TryReadFieldHeader(num7));
                        newVal7 = (object)newVal7 == (object)oldVal7 ? null : oldVal7;
                        if(newVal7 != null)
                            a.CardsFound = newVal7;
                    continue;
                    case 8:
                        if(((object)a) == null) // InventoryQueue
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        IEnumerable<TransactionProto> oldVal8 = a.InventoryQueue, newVal8 = oldVal8;
                        if(oldVal8 == null)
                            oldVal8 = new List<TransactionProto>();
                        int num8 = b.FieldNumber;
                        do {
                            ICollection<TransactionProto> tmp8 = (ICollection<TransactionProto>)oldVal8;
                            SubItemToken tk8 = ProtoReader.StartSubItem(b);
                            TransactionProto tmp8Item = Read((TransactionProto)null, b);
                            ProtoReader.EndSubItem(tk8, b);
                            tmp8.Add(tmp8Item);
                        } while (b.TryReadFieldHeader(num8));
                        newVal8 = (object)newVal8 == (object)oldVal8 ? null : oldVal8;
                        if(newVal8 != null)
                            a.InventoryQueue = newVal8;
                    continue;
                    case 9:
                        if(((object)a) == null) // UpdatedAchievements
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        List<UpdatedAchievementProto> oldVal9 = a.UpdatedAchievements, newVal9 = oldVal9;
                        if(oldVal9 == null)
                            oldVal9 = new List<UpdatedAchievementProto>();
                        int num9 = b.FieldNumber;
                        do {
                            ICollection<UpdatedAchievementProto> tmp9 = (ICollection<UpdatedAchievementProto>)oldVal9;
                            SubItemToken tk9 = ProtoReader.StartSubItem(b);
                            UpdatedAchievementProto tmp9Item = Read((UpdatedAchievementProto)null, b);
                            ProtoReader.EndSubItem(tk9, b);
                            tmp9.Add(tmp9Item);
                        } while (b.TryReadFieldHeader(num9));
                        newVal9 = (object)newVal9 == (object)oldVal9 ? null : oldVal9;
                        if(newVal9 != null)
                            a.UpdatedAchievements = newVal9;
                    continue;
                    case 10:
                        if(((object)a) == null) // AlertIcons
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        IEnumerable<AlertIconProto> oldVal10 = a.AlertIcons, newVal10 = oldVal10;
                        if(oldVal10 == null)
                            oldVal10 = new List<AlertIconProto>();
                        int num10 = b.FieldNumber;
                        do {
                            ICollection<AlertIconProto> tmp10 = (ICollection<AlertIconProto>)oldVal10;
                            SubItemToken tk10 = ProtoReader.StartSubItem(b);
                            AlertIconProto tmp10Item = Read((AlertIconProto)null, b);
                            ProtoReader.EndSubItem(tk10, b);
                            tmp10.Add(tmp10Item);
                        } while (b.TryReadFieldHeader(num10));
                        newVal10 = (object)newVal10 == (object)oldVal10 ? null : oldVal10;
                        if(newVal10 != null)
                            a.AlertIcons = newVal10;
                    continue;
                    case 11:
                        if(((object)a) == null) // NewTroopCard
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        bool val11 = b.ReadBoolean();
                        a.NewTroopCard = val11;
                    continue;
                    case 50:
                        if(((object)a) == null) // RequestUnitCharge
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        double val12 = b.ReadDouble();
                        a.RequestUnitCharge = val12;
                    continue;
                    case 51:
                        if(((object)a) == null) // CorrelationId
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        string val13 = b.ReadString();
                        if(val13 != null)
                            a.CorrelationId = val13;
                    continue;
                    case 52:
                        if(((object)a) == null) // PendingPushNotifications
                            { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        bool val14 = b.ReadBoolean();
                        a.PendingPushNotifications = val14;
                    continue;
                    // Unknown field numbers are skipped rather than rejected. This lets older
                    // clients read replies that carry fields added later.
                    default:
                        if(((object)a) == null) { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        b.SkipField();
                    continue;
                }
                // An empty payload with no fields still produces a default-constructed instance
                // rather than null.
                if(((object)a) == null) { CollectResourceProtoResponse __newdef_a = new CollectResourceProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                return a;
            }
            private static void Write(GenerateJwtFromFbProtoRequest a, ProtoWriter b)
            {
                // The exact-type check mirrors the other writers. The request carries only the
                // token, and it is omitted entirely when null.
                if(((object)a).GetType() != typeof(GenerateJwtFromFbProtoRequest))
                    TypeModel.ThrowUnexpectedSubtype(typeof(GenerateJwtFromFbProtoRequest), ((object)a).GetType());
                string val = a.FbToken;
                if(val != null) // FbToken
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, b);
                    ProtoWriter.WriteString(val, b);
                }
            }
            private static GenerateJwtFromFbProtoRequest Read(GenerateJwtFromFbProtoRequest a, ProtoReader b)
            { int fieldNumber;
                // Unknown fields are skipped, so a request with extra fields is still accepted and
                // only the token is taken.
                while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber)
                {
                    case 1:
                        if(((object)a) == null) // FbToken
                            { GenerateJwtFromFbProtoRequest __newdef_a = new GenerateJwtFromFbProtoRequest(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        string val = b.ReadString();
                        if(val != null)
                            a.FbToken = val;
                    continue;
                    default:
                        if(((object)a) == null) { GenerateJwtFromFbProtoRequest __newdef_a = new GenerateJwtFromFbProtoRequest(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        b.SkipField();
                    continue;
                }
                if(((object)a) == null) { GenerateJwtFromFbProtoRequest __newdef_a = new GenerateJwtFromFbProtoRequest(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                return a;
            }
            private static void Write(GenerateJwtFromFbProtoResponse a, ProtoWriter b)
            {
                if(((object)a).GetType() != typeof(GenerateJwtFromFbProtoResponse))
                    TypeModel.ThrowUnexpectedSubtype(typeof(GenerateJwtFromFbProtoResponse), ((object)a).GetType());
                bool val = a.Success;
                // Success, Jwt, ErrorDetails and ErrorType use fields 1 to 4 here, which differs
                // from the collect reply where ErrorType is field 3. The field numbers are per
                // message and must not be aligned across them.
                if(val) // Success
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
                    ProtoWriter.WriteBoolean(val, b);
                }
                string val2 = a.Jwt;
                if(val2 != null) // Jwt
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, b);
                    ProtoWriter.WriteString(val2, b);
                }
                string val3 = a.ErrorDetails;
                if(val3 != null) // ErrorDetails
                {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, b);
                    ProtoWriter.WriteString(val3, b);
                }
                uint val4 = a.ErrorType;
                if(val4 != default(uint)) // ErrorType
                {
                    ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
                    ProtoWriter.WriteUInt32(val4, b);
                }
                double val5 = a.RequestUnitCharge;
                if(val5 != default(double)) // RequestUnitCharge
                {
                    ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, b);
                    ProtoWriter.WriteDouble(val5, b);
                }
                string val6 = a.CorrelationId;
                if(val6 != null) // CorrelationId
                {
                    ProtoWriter.WriteFieldHeader(51, WireType.String, b);
                    ProtoWriter.WriteString(val6, b);
                }
                bool val7 = a.PendingPushNotifications;
                if(val7) // PendingPushNotifications
                {
                    ProtoWriter.WriteFieldHeader(52, WireType.Variant, b);
                    ProtoWriter.WriteBoolean(val7, b);
                }
            }
            private static GenerateJwtFromFbProtoResponse Read(GenerateJwtFromFbProtoResponse a, ProtoReader b)
            { int fieldNumber;
                while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber)
                {
                    case 1:
                        if(((object)a) == null) // Success
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        bool val = b.ReadBoolean();
                        a.Success = val;
                    continue;
                    case 2:
                        if(((object)a) == null) // Jwt
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        string val2 = b.ReadString();
                        if(val2 != null)
                            a.Jwt = val2;
                    continue;
                    case 3:
                        if(((object)a) == null) // ErrorDetails
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        string val3 = b.ReadString();
                        if(val3 != null)
                            a.ErrorDetails = val3;
                    continue;
                    case 4:
                        if(((object)a) == null) // ErrorType
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        uint val4 = b.ReadUInt32();
                        a.ErrorType = val4;
                    continue;
                    case 50:
                        if(((object)a) == null) // RequestUnitCharge
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        double val5 = b.ReadDouble();
                        a.RequestUnitCharge = val5;
                    continue;
                    case 51:
                        if(((object)a) == null) // CorrelationId
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        string val6 = b.ReadString();
                        if(val6 != null)
                            a.CorrelationId = val6;
                    continue;
                    case 52:
                        if(((object)a) == null) // PendingPushNotifications
                            { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        bool val7 = b.ReadBoolean();
                        a.PendingPushNotifications = val7;
                    continue;
                    default:
                        if(((object)a) == null) { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                        b.SkipField();
                    continue;
                }
                if(((object)a) == null) { GenerateJwtFromFbProtoResponse __newdef_a = new GenerateJwtFromFbProtoResponse(); ProtoReader.NoteObject(__newdef_a, b); a = __newdef_a; }
                return a;
            }
            private static void Write(LogProtoRequest a, ProtoWriter b)
            {
                if(((object)a).GetType() != typeof(LogProtoRequest))
                    TypeModel.ThrowUnexpectedSubtype(typeof(LogProtoRequest), ((object)a).GetType());
                string val = a.SessionId;
                if(val != null) // SessionId
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, b);
                    ProtoWriter.WriteString(val, b);
                }
                int val2 = a.Type;
                // Zero is not sent for Type or DeviceType, so zero must remain the meaning of
                // "unset" for both. A negative int32 is encoded as a 10-byte varint.
                if(val2 != default(int)) // Type
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
                    ProtoWriter.WriteInt32(val2, b);
                }
                string val3 = a.Message;
                if(val3 != null) // Message
                {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, b);
                    ProtoWriter.WriteString(val3, b);
                }
                string val4 = a.AppVersion;
                if(val4 != null) // AppVersion
                {
                    ProtoWriter.WriteFieldHeader(4, WireType.String, b);
                    ProtoWriter.WriteString(val4, b);
                }
                string val5 = a.DeviceModel;
                if(val5 != null) // DeviceModel
                {
                    ProtoWriter.WriteFieldHeader(5, WireType.String, b);
                    ProtoWriter.WriteString(val5, b);
                }
                int val6 = a.DeviceType;
                if(val6 != default(int)) // DeviceType
                {
                    ProtoWriter.WriteFieldHeader(6, WireType.Variant, b);
                    ProtoWriter.WriteInt32(val6, b);
                }
                string val7 = a.DeviceUniqueIdentifier;
                if(val7 != null) // DeviceUniqueIdentifier
                {
                    ProtoWriter.WriteFieldHeader(7, WireType.String, b);
                    ProtoWriter.WriteString(val7, b);
                }
                string val8 = a.OperatingSystem;
                if(val8 != null) // OperatingSystem
                {
                    ProtoWriter.WriteFieldHeader(8, WireType.String, b);
                    ProtoWriter.WriteString(val8, b);
                }
                TimeSpan val9 = a.ActionExecuteTime;
                // A zero duration is omitted, so a log with zero execute time reads back as
                // TimeSpan.Zero only if that is the property default.
                if(val9 != TimeSpan.Zero) // ActionExecuteTime
                {
                    // The TimeSpan is written as a length-delimited sub-message by BclHelpers,
                    // which is why the header uses WireType.String rather than a scalar type.
                    ProtoWriter.WriteFieldHeader(9, WireType.String, b);
                    BclHelpers.WriteTimeSpan(val9, b);
                }
                string val10 = a.Name;
                if(val10 != null) // Name
                {
                    ProtoWriter.WriteFieldHeader(10, WireType.String, b);
                    ProtoWriter.WriteString(val10, b);
                }
            }
          	#pragma warning restore 0075, 0162
        }
    }
