/*
 * Serializes and deserializes two response messages in the protocol buffers wire format through
 * protobuf-net's ProtoWriter and ProtoReader: a tax-collection response and a dealer response.
 * Each Write emits the properties in ascending field-number order and leaves out most default
 * values. It wraps every nested message between StartSubItem and EndSubItem so the writer can
 * length-prefix it, and hands nested objects to the overloads for their own types. Each Read takes
 * field headers in whatever order they arrive, creates its target lazily on the first field,
 * merges into any instance it is handed, and skips unknown fields. Both types use the same numbers
 * (1 to 4, 51 and 52) for their shared properties.
 */
namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Emits only field headers and payloads for a CollectTaxProtoResponse, with no framing of
        /// its own; when the message is nested, the caller's StartSubItem and EndSubItem supply it.
        /// A null value fails at the GetType call before anything is written.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.CollectTaxProtoResponse value, global::ProtoBuf.ProtoWriter writer)
        {
            // Only the exact type is accepted; an instance of any derived class goes to
            // ThrowUnexpectedSubtype before a single byte is written.
            if ((object)value.GetType() != typeof(Ixnovio.Communication.Protobuf.CollectTaxProtoResponse)) ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.CollectTaxProtoResponse), value.GetType());
            bool success;
            success = value.Success;
            // False is never written, so a reader sees no field 1 and keeps whatever Success its
            // target already holds, which is false on a fresh instance.
            if (success)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
global::ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
            }
            string errorDetails;
            errorDetails = value.ErrorDetails;
            // Null is the only string left out. An empty string is still written as field 2 with
            // length zero, so null and empty come back differently after a round trip.
            if (errorDetails != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
global::ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
            }
            uint errorType;
            errorType = value.ErrorType;
            // A zero ErrorType is omitted; any other value is written as an unsigned varint, for
            // example 3 in one byte and 300 in two.
            if (errorType != default(uint))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
            }
            double requestUnitCharge;
            requestUnitCharge = value.RequestUnitCharge;
            // Fixed64 always takes eight bytes for the IEEE double. Because -0.0 equals 0.0 it is
            // also skipped, while NaN compares unequal to zero and is written.
            if (requestUnitCharge != default(double))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, writer);
global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory;
            updatedPlayerInventory = value.UpdatedPlayerInventory;
            // A null collection writes nothing, and so does an empty one. The reader cannot tell
            // the two apart and leaves the property as it found it.
            if (updatedPlayerInventory != null)
            {
                global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.ResourceProto> playerInventoryEnumerator = updatedPlayerInventory.GetEnumerator();
                try
                {
                    while (playerInventoryEnumerator.MoveNext())
                    {
                        Ixnovio.Communication.Protobuf.ResourceProto resource;
                        global::ProtoBuf.SubItemToken token;
                        resource = playerInventoryEnumerator.Current;
                        // Repeated messages are not packed: each element gets its own field 5
                        // header with the length-delimited wire type, followed by its bytes framed
                        // between StartSubItem and EndSubItem, which provides the length prefix.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(resource, writer);
                        // Resolves to the ResourceProto overload of Write, which emits the
                        // element's own fields inside the frame opened above.
                        Write(resource, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    // Disposing in finally releases the enumerator even when a nested Write throws
                    // partway through the sequence.
                    playerInventoryEnumerator.Dispose();
                }
            }
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory;
            updatedCardInventory = value.UpdatedCardInventory;
            // Cards, like resources, go out in enumeration order. A null list writes nothing, and
            // no element count is stored anywhere, only the repeated headers.
            if (updatedCardInventory != null)
            {
                global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.CardProto> cardInventoryEnumerator = updatedCardInventory.GetEnumerator();
                try
                {
                    while (cardInventoryEnumerator.MoveNext())
                    {
                        Ixnovio.Communication.Protobuf.CardProto card;
                        global::ProtoBuf.SubItemToken token;
                        card = cardInventoryEnumerator.Current;
                        // Each card is its own field 6 entry, framed the same way as the resources
                        // above.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(card, writer);
                        Write(card, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    cardInventoryEnumerator.Dispose();
                }
            }
            Ixnovio.Communication.Protobuf.ResourceProto collectedTax;
            collectedTax = value.CollectedTax;
            // CollectedTax is a single nested message: written once under field 7 when present,
            // and left out entirely when null.
            if (collectedTax != null)
            {
                global::ProtoBuf.SubItemToken token;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
                token = global::ProtoBuf.ProtoWriter.StartSubItem(collectedTax, writer);
                Write(collectedTax, writer);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            System.DateTime taxBoostStartAt;
            taxBoostStartAt = value.TaxBoostStartAt;
            // Unlike the other scalar fields, DateTime values have no default check and are always
            // written, even default(DateTime). BclHelpers encodes each one as a length-delimited
            // nested message, hence WireType.String.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(taxBoostStartAt, writer);
            System.DateTime taxBoostEndAt;
            taxBoostEndAt = value.TaxBoostEndAt;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(taxBoostEndAt, writer);
            System.TimeSpan taxBoostDuration;
            taxBoostDuration = value.TaxBoostDuration;
            // TimeSpan.Zero is the one duration skipped; any nonzero span, negative ones included,
            // is written through BclHelpers.
            if (taxBoostDuration != System.TimeSpan.Zero)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, writer);
global::ProtoBuf.BclHelpers.WriteTimeSpan(taxBoostDuration, writer);
            }
            System.DateTime taxLastCollectedAt;
            taxLastCollectedAt = value.TaxLastCollectedAt;
            // Field 11 follows the same always-written DateTime rule as fields 8 and 9.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(taxLastCollectedAt, writer);
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue;
            inventoryQueue = value.InventoryQueue;
            // The queue is enumerated exactly once here, so a lazily evaluated sequence runs a
            // single time; the reader restores the order by appending elements as their headers
            // arrive.
            if (inventoryQueue != null)
            {
                global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueueEnumerator = inventoryQueue.GetEnumerator();
                try
                {
                    while (inventoryQueueEnumerator.MoveNext())
                    {
                        Ixnovio.Communication.Protobuf.TransactionProto transaction;
                        global::ProtoBuf.SubItemToken token;
                        transaction = inventoryQueueEnumerator.Current;
                        // Each queued transaction becomes its own field 12 entry with a
                        // length-delimited sub-item frame.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(transaction, writer);
                        Write(transaction, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    inventoryQueueEnumerator.Dispose();
                }
            }
            int taxReserve;
            taxReserve = value.TaxReserve;
            // TaxReserve is written as a plain varint, not zigzag, when nonzero; in protobuf a
            // negative int32 encoded this way takes ten bytes.
            if (taxReserve != default(int))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.Variant, writer);
global::ProtoBuf.ProtoWriter.WriteInt32(taxReserve, writer);
            }
            global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements;
            updatedAchievements = value.UpdatedAchievements;
            if (updatedAchievements != null)
            {
                // UpdatedAchievements is declared as List<T>, so its struct Enumerator is used
                // directly instead of the IEnumerator<T> interface; the bytes on the wire are the
                // same as for the other repeated fields.
                global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto>.Enumerator achievementEnumerator = updatedAchievements.GetEnumerator();
                try
                {
                    while (achievementEnumerator.MoveNext())
                    {
                        Ixnovio.Communication.Protobuf.UpdatedAchievementProto achievement;
                        global::ProtoBuf.SubItemToken token;
                        achievement = achievementEnumerator.Current;
                        // Each achievement gets its own field 14 header with the length-delimited
                        // wire type.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(achievement, writer);
                        Write(achievement, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    achievementEnumerator.Dispose();
                }
            }
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons;
            alertIcons = value.AlertIcons;
            if (alertIcons != null)
            {
                global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.AlertIconProto> alertIconEnumerator = alertIcons.GetEnumerator();
                try
                {
                    while (alertIconEnumerator.MoveNext())
                    {
                        Ixnovio.Communication.Protobuf.AlertIconProto alertIcon;
                        global::ProtoBuf.SubItemToken token;
                        alertIcon = alertIconEnumerator.Current;
                        // Field 15 is the last number whose tag still fits in a single byte; the
                        // fields after it need two.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(alertIcon, writer);
                        Write(alertIcon, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    alertIconEnumerator.Dispose();
                }
            }
            string correlationId;
            correlationId = value.CorrelationId;
            if (correlationId != null)
            {
                // CorrelationId is written as field 51 with a two-byte header, and only when
                // non-null, like ErrorDetails.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer);
global::ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
            }
            bool pendingPushNotifications;
            pendingPushNotifications = value.PendingPushNotifications;
            // Only true is written for field 52, matching the rule used for Success.
            if (pendingPushNotifications)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer);
global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }
        /// <summary>
        /// Merges wire fields into value, which may be null or an existing instance. The loop ends
        /// when ReadFieldHeader returns zero or less, at the end of the input or of the enclosing
        /// sub-item. Each known field is handled in its case, and continue jumps straight to the
        /// next header, bypassing the skip code after the switch.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.CollectTaxProtoResponse Read(Ixnovio.Communication.Protobuf.CollectTaxProtoResponse value, global::ProtoBuf.ProtoReader reader)
        {
            // Fields may arrive in any order, and one can appear more than once: scalars keep the
            // last value seen and repeated fields accumulate.
            int fieldNumber; while ((fieldNumber = reader.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
            {
                bool success;
                // The instance is created on the first field and registered with NoteObject so the
                // reader knows the object under construction. Every case repeats this guard
                // because any field may come first.
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // A false on the wire still overwrites the property; Write never emits false, so
                // this only arises for input from another producer.
                success = reader.ReadBoolean();
                value.Success = success;
            }
            continue;
                    case 2:
            {
                string errorDetails;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                errorDetails = reader.ReadString();
                // A null string from the reader leaves the existing ErrorDetails untouched instead
                // of clearing it.
                if (errorDetails != null)
                {
                    value.ErrorDetails = errorDetails;
                }
            }
            continue;
                    case 3:
            {
                uint errorType;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // Read back as unsigned, so a value above int.MaxValue such as 3000000000 survives
                // unchanged.
                errorType = reader.ReadUInt32();
                value.ErrorType = errorType;
            }
            continue;
                    case 4:
            {
                double requestUnitCharge;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // Reads the eight fixed bytes that field 4 was written with under
                // WireType.Fixed64.
                requestUnitCharge = reader.ReadDouble();
                value.RequestUnitCharge = requestUnitCharge;
            }
            continue;
                    case 5:
            {
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.ResourceProto> playerInventory;
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.ResourceProto> originalPlayerInventory;
                int repeatedField;
                Ixnovio.Communication.Protobuf.ResourceProto resource;
                global::ProtoBuf.SubItemToken token;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // An existing collection is reused so new entries are appended to it;
                // originalPlayerInventory keeps the starting reference to decide afterwards
                // whether the property must be set.
                playerInventory = value.UpdatedPlayerInventory;
                originalPlayerInventory = playerInventory;
                // A new List is created only when the property is null, and that list is what gets
                // assigned after the loop.
                if (playerInventory == null) {playerInventory = new System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto>();}
                // Remembers field 5 so the do-while below keeps consuming consecutive field 5
                // headers in one pass.
                repeatedField = reader.FieldNumber;
                do
                {
                    // The property is typed IEnumerable<T>, so an existing collection must also
                    // implement ICollection<T> for this cast and the Add to succeed.
                    global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.ResourceProto> collection = (System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.ResourceProto>)playerInventory;
                    // Each element is read inside its own sub-item window, starting from null so
                    // that it becomes a fresh instance rather than merging into an earlier
                    // element; EndSubItem closes the window so reading resumes after it.
                    token = global::ProtoBuf.ProtoReader.StartSubItem(reader); resource = Read((Ixnovio.Communication.Protobuf.ResourceProto)null, reader); global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    collection.Add(resource);
                } while (reader.TryReadFieldHeader(repeatedField));
                // Only a newly created list is written back. Example: fields 5, 5, 7, 5 on a fresh
                // instance read two resources into a new list that is assigned here. Field 7 is
                // handled next. The later field 5 finds that list already on the property and
                // appends the third resource with no second assignment.
                originalPlayerInventory = ((object)originalPlayerInventory == (object)playerInventory ? null : playerInventory);
                if (originalPlayerInventory != null) {value.UpdatedPlayerInventory = originalPlayerInventory;}
            }
            continue;
                    case 6:
            {
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.CardProto> cardInventory;
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.CardProto> originalCardInventory;
                int repeatedField;
                Ixnovio.Communication.Protobuf.CardProto card;
                global::ProtoBuf.SubItemToken token;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                cardInventory = value.UpdatedCardInventory;
                originalCardInventory = cardInventory;
                // Cards follow the same reuse-or-create pattern under field 6, and a null property
                // gets a new List<CardProto>.
                if (cardInventory == null) {cardInventory = new System.Collections.Generic.List<Ixnovio.Communication.Protobuf.CardProto>();}
                repeatedField = reader.FieldNumber;
                do
                {
                    global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.CardProto> collection = (System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.CardProto>)cardInventory;
                    token = global::ProtoBuf.ProtoReader.StartSubItem(reader); card = Read((Ixnovio.Communication.Protobuf.CardProto)null, reader); global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    collection.Add(card);
                } while (reader.TryReadFieldHeader(repeatedField));
                originalCardInventory = ((object)originalCardInventory == (object)cardInventory ? null : cardInventory);
                if (originalCardInventory != null) {value.UpdatedCardInventory = originalCardInventory;}
            }
            continue;
                    case 7:
            {
                Ixnovio.Communication.Protobuf.ResourceProto collectedTax;
                Ixnovio.Communication.Protobuf.ResourceProto readTax;
                global::ProtoBuf.SubItemToken token;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                collectedTax = value.CollectedTax;
                // The current CollectedTax, possibly null, is handed to the ResourceProto overload
                // of Read, so a repeated field 7 is read against the object already there instead
                // of a new one.
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader); readTax = Read(collectedTax, reader); global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                collectedTax = readTax;
                // The property is set only when the nested read returned an object.
                if (collectedTax != null) {value.CollectedTax = collectedTax;}
            }
            continue;
                    case 8:
            {
                System.DateTime taxBoostStartAt;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // BclHelpers reads the nested DateTime message written by WriteDateTime; each
                // occurrence of field 8 replaces the previous value.
                taxBoostStartAt = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                value.TaxBoostStartAt = taxBoostStartAt;
            }
            continue;
                    case 9:
            {
                System.DateTime taxBoostEndAt;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                taxBoostEndAt = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                value.TaxBoostEndAt = taxBoostEndAt;
            }
            continue;
                    case 10:
            {
                System.TimeSpan taxBoostDuration;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // When field 10 is absent, TaxBoostDuration keeps its current value, TimeSpan.Zero
                // on a fresh instance, which is exactly the value Write leaves out.
                taxBoostDuration = global::ProtoBuf.BclHelpers.ReadTimeSpan(reader);
                value.TaxBoostDuration = taxBoostDuration;
            }
            continue;
                    case 11:
            {
                System.DateTime taxLastCollectedAt;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                taxLastCollectedAt = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                value.TaxLastCollectedAt = taxLastCollectedAt;
            }
            continue;
                    case 12:
            {
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue;
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.TransactionProto> originalInventoryQueue;
                int repeatedField;
                Ixnovio.Communication.Protobuf.TransactionProto transaction;
                global::ProtoBuf.SubItemToken token;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // InventoryQueue uses the same append-or-create logic as field 5, keeping
                // transactions in wire order.
                inventoryQueue = value.InventoryQueue;
                originalInventoryQueue = inventoryQueue;
                if (inventoryQueue == null) {inventoryQueue = new System.Collections.Generic.List<Ixnovio.Communication.Protobuf.TransactionProto>();}
                repeatedField = reader.FieldNumber;
                do
                {
                    global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.TransactionProto> collection = (System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.TransactionProto>)inventoryQueue;
                    token = global::ProtoBuf.ProtoReader.StartSubItem(reader); transaction = Read((Ixnovio.Communication.Protobuf.TransactionProto)null, reader); global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    collection.Add(transaction);
                } while (reader.TryReadFieldHeader(repeatedField));
                originalInventoryQueue = ((object)originalInventoryQueue == (object)inventoryQueue ? null : inventoryQueue);
                if (originalInventoryQueue != null) {value.InventoryQueue = originalInventoryQueue;}
            }
            continue;
                    case 13:
            {
                int taxReserve;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // Reads the varint as a signed int, which restores negative reserves written by
                // WriteInt32.
                taxReserve = reader.ReadInt32();
                value.TaxReserve = taxReserve;
            }
            continue;
                    case 14:
            {
                global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> achievements;
                global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> originalAchievements;
                int repeatedField;
                Ixnovio.Communication.Protobuf.UpdatedAchievementProto achievement;
                global::ProtoBuf.SubItemToken token;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                achievements = value.UpdatedAchievements;
                originalAchievements = achievements;
                // UpdatedAchievements is typed List<T>, so no cast is needed and the list is added
                // to directly.
                if (achievements == null) {achievements = new System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();}
                repeatedField = reader.FieldNumber;
                do
                {
                    global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> collection = achievements;
                    token = global::ProtoBuf.ProtoReader.StartSubItem(reader); achievement = Read((Ixnovio.Communication.Protobuf.UpdatedAchievementProto)null, reader); global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    collection.Add(achievement);
                } while (reader.TryReadFieldHeader(repeatedField));
                originalAchievements = ((object)originalAchievements == (object)achievements ? null : achievements);
                // Only a newly created list is written back; an achievements list already on the
                // target keeps its identity and simply grows.
                if (originalAchievements != null) {value.UpdatedAchievements = originalAchievements;}
            }
            continue;
                    case 15:
            {
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons;
                global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.AlertIconProto> originalAlertIcons;
                int repeatedField;
                Ixnovio.Communication.Protobuf.AlertIconProto alertIcon;
                global::ProtoBuf.SubItemToken token;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                alertIcons = value.AlertIcons;
                originalAlertIcons = alertIcons;
                // Alert icons reuse an existing collection or start a new List<AlertIconProto>,
                // exactly as the other repeated fields do.
                if (alertIcons == null) {alertIcons = new System.Collections.Generic.List<Ixnovio.Communication.Protobuf.AlertIconProto>();}
                repeatedField = reader.FieldNumber;
                do
                {
                    global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.AlertIconProto> collection = (System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.AlertIconProto>)alertIcons;
                    token = global::ProtoBuf.ProtoReader.StartSubItem(reader); alertIcon = Read((Ixnovio.Communication.Protobuf.AlertIconProto)null, reader); global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    collection.Add(alertIcon);
                } while (reader.TryReadFieldHeader(repeatedField));
                originalAlertIcons = ((object)originalAlertIcons == (object)alertIcons ? null : alertIcons);
                if (originalAlertIcons != null) {value.AlertIcons = originalAlertIcons;}
            }
            continue;
                    case 51:
            {
                string correlationId;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // A null from the reader keeps the current CorrelationId rather than clearing it.
                correlationId = reader.ReadString();
                if (correlationId != null)
                {
                    value.CorrelationId = correlationId;
                }
            }
            continue;
                    case 52:
            {
                bool pendingPushNotifications;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // The last field 52 seen decides PendingPushNotifications; an absent field leaves
                // it unchanged.
                pendingPushNotifications = reader.ReadBoolean();
                value.PendingPushNotifications = pendingPushNotifications;
            }
            continue;
                }
                // For an unknown field an instance is still created, so a message holding only
                // unrecognized fields yields an object. SkipField then discards the payload
                // according to its wire type, keeping the loop aligned on the next header.
                if ((object)value == null) {Ixnovio.Communication.Protobuf.CollectTaxProtoResponse created = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                reader.SkipField();
            }
            Ixnovio.Communication.Protobuf.CollectTaxProtoResponse result;
            // Empty input never yields null: with no fields at all, a new default instance is
            // created and registered here; otherwise the instance built or merged above is
            // returned.
            if ((object)value == null) {result = new Ixnovio.Communication.Protobuf.CollectTaxProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(result, reader);} else {result = value;}
            return result;
        }
        /// <summary>
        /// Writes a GetDealerProtoResponse with the same common fields as the tax response, 1 to 4,
        /// 51 and 52, plus NextReset as field 5 and the Cost list as field 6, in ascending field
        /// order. As above, a derived type is rejected before any output.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.GetDealerProtoResponse value, global::ProtoBuf.ProtoWriter writer)
        {
            if ((object)value.GetType() != typeof(Ixnovio.Communication.Protobuf.GetDealerProtoResponse)) ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.GetDealerProtoResponse), value.GetType());
            bool success;
            success = value.Success;
            if (success)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
global::ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
            }
            string errorDetails;
            errorDetails = value.ErrorDetails;
            if (errorDetails != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
global::ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
            }
            uint errorType;
            errorType = value.ErrorType;
            if (errorType != default(uint))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
            }
            double requestUnitCharge;
            requestUnitCharge = value.RequestUnitCharge;
            if (requestUnitCharge != default(double))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, writer);
global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            System.DateTime nextReset;
            nextReset = value.NextReset;
            // NextReset is written even when it holds default(DateTime), because no default check
            // precedes it.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(nextReset, writer);
            global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> cost;
            cost = value.Cost;
            if (cost != null)
            {
                // Each cost resource is its own field 6 sub-message, and a null or empty Cost
                // writes nothing.
                global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto>.Enumerator costEnumerator = cost.GetEnumerator();
                try
                {
                    while (costEnumerator.MoveNext())
                    {
                        Ixnovio.Communication.Protobuf.ResourceProto resource;
                        global::ProtoBuf.SubItemToken token;
                        resource = costEnumerator.Current;
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(resource, writer);
                        Write(resource, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    costEnumerator.Dispose();
                }
            }
            string correlationId;
            correlationId = value.CorrelationId;
            if (correlationId != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer);
global::ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
            }
            bool pendingPushNotifications;
            pendingPushNotifications = value.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer);
global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }
        /// <summary>
        /// Mirrors the tax-response reader for a smaller field set: lazy creation with NoteObject,
        /// last-wins scalars, appended lists, and SkipField for anything else, including fields 7
        /// to 15 if they reach this reader.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.GetDealerProtoResponse Read(Ixnovio.Communication.Protobuf.GetDealerProtoResponse value, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber; while ((fieldNumber = reader.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
            {
                bool success;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                success = reader.ReadBoolean();
                value.Success = success;
            }
            continue;
                    case 2:
            {
                string errorDetails;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                errorDetails = reader.ReadString();
                if (errorDetails != null)
                {
                    value.ErrorDetails = errorDetails;
                }
            }
            continue;
                    case 3:
            {
                uint errorType;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                errorType = reader.ReadUInt32();
                // Same unsigned read as in the tax response; zero here means the field was absent
                // or explicitly zero.
                value.ErrorType = errorType;
            }
            continue;
                    case 4:
            {
                double requestUnitCharge;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                requestUnitCharge = reader.ReadDouble();
                value.RequestUnitCharge = requestUnitCharge;
            }
            continue;
                    case 5:
            {
                System.DateTime nextReset;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                // Here field 5 is a BCL DateTime, while in the tax response the same number
                // carries a resource list; the two field tables are independent.
                nextReset = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                value.NextReset = nextReset;
            }
            continue;
                    case 6:
            {
                global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> cost;
                global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> originalCost;
                int repeatedField;
                Ixnovio.Communication.Protobuf.ResourceProto resource;
                global::ProtoBuf.SubItemToken token;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                cost = value.Cost;
                originalCost = cost;
                // A null Cost gets a new List that is assigned after the loop, while an existing
                // list is appended to without reassignment.
                if (cost == null) {cost = new System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto>();}
                repeatedField = reader.FieldNumber;
                do
                {
                    global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> collection = cost;
                    token = global::ProtoBuf.ProtoReader.StartSubItem(reader); resource = Read((Ixnovio.Communication.Protobuf.ResourceProto)null, reader); global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    collection.Add(resource);
                } while (reader.TryReadFieldHeader(repeatedField));
                // Comparing references shows whether the list was created above; only then is it
                // assigned to Cost.
                originalCost = ((object)originalCost == (object)cost ? null : cost);
                if (originalCost != null) {value.Cost = originalCost;}
            }
            continue;
                    case 51:
            {
                string correlationId;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                correlationId = reader.ReadString();
                if (correlationId != null)
                {
                    value.CorrelationId = correlationId;
                }
            }
            continue;
                    case 52:
            {
                bool pendingPushNotifications;
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                pendingPushNotifications = reader.ReadBoolean();
                value.PendingPushNotifications = pendingPushNotifications;
            }
            continue;
                }
                // An unknown field still forces an instance to exist before SkipField advances
                // past it.
                if ((object)value == null) {Ixnovio.Communication.Protobuf.GetDealerProtoResponse created = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(created, reader); value = created;}
                reader.SkipField();
            }
            Ixnovio.Communication.Protobuf.GetDealerProtoResponse result;
            // As with the tax response, a message with no fields produces a new default instance
            // instead of null.
            if ((object)value == null) {result = new Ixnovio.Communication.Protobuf.GetDealerProtoResponse(); global::ProtoBuf.ProtoReader.NoteObject(result, reader);} else {result = value;}
            return result;
        }
    }
}
