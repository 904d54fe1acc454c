#pragma warning disable 1591, 0612, 3021
using global::System;
using System.Collections.Generic;
using pb = global::ProtoBuf;
using pbc = global::ProtoBuf.Meta;
using t = Ixnovio.Communication.Protobuf;
namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Decodes a BuildingPatchProtoResponse from the reader's current message. A non-null
        /// __type receives the incoming fields: scalars overwrite and repeated fields append. A
        /// null __type is replaced by a new object when the first field header arrives. The known
        /// field numbers are 1 to 10 and 50 to 52, and they apply to this type only, so they must
        /// match whatever writes this message.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse Read(global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse __type, global::ProtoBuf.ProtoReader reader)
        {
            int num;
            // ReadFieldHeader returns 0 once the current message or sub-item has no more fields,
            // which ends the loop. Any positive value is a field number that still has its payload
            // waiting to be read.
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                // Every known case ends with continue and goes straight to the next header. Only
                // field numbers not listed here fall out of the switch to the create-and-skip step
                // below it.
                switch (num)
                {
                    case 1:
                        {
                            // The object is created only when a field is actually seen. The new
                            // instance goes to ProtoReader.NoteObject before any value is stored
                            // on it. Every case repeats this step, so whichever field comes first
                            // creates the object.
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group, reader);
                                __type = group;
                            }
                            // Field 1 is read as a varint. If it occurs more than once, the last
                            // value read wins, because each occurrence overwrites Success.
                            bool flag2 = reader.ReadBoolean();
                            __type.Success = flag2;
                            continue;
                        }
                    case 2:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group2 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group2, reader);
                                __type = group2;
                            }
                            string text = reader.ReadString();
                            // A null result leaves ErrorDetails as it was. An empty string is
                            // stored as empty and does not count as absent.
                            bool flag3 = text != null;
                            if (flag3)
                            {
                                __type.ErrorDetails = text;
                            }
                            continue;
                        }
                    case 3:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group3 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group3, reader);
                                __type = group3;
                            }
                            // Field 3 is an unsigned varint. As with Success, a repeated
                            // occurrence overwrites the earlier value instead of adding to it.
                            uint num2 = reader.ReadUInt32();
                            __type.ErrorType = num2;
                            continue;
                        }
                    case 4:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group4 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group4, reader);
                                __type = group4;
                            }
                            // Repeated field 4 reuses the current property value when there is
                            // one. Elements already on a merged object, or from an earlier run of
                            // field 4 in the same message, are kept, and new elements are appended
                            // after them.
                            System.Collections.Generic.IEnumerable<t::ResourceProto> updatedPlayerInventory = __type.UpdatedPlayerInventory;
                            System.Collections.Generic.IEnumerable<t::ResourceProto> enumerable = updatedPlayerInventory;
                            bool flag4 = enumerable == null;
                            bool flag5 = flag4;
                            if (flag5)
                            {
                                // When there is no existing collection, elements go into a fresh
                                // List, which is assigned to the property only after the loop.
                                enumerable = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }
                            // Keeps this field's number so the do-while can go on consuming
                            // elements while the next header has the same number.
                            // TryReadFieldHeader leaves a header with a different number for the
                            // outer loop to read.
                            int fieldNumber = reader.FieldNumber;
                            do
                            {
                                // The property is typed as IEnumerable, so adding needs this cast.
                                // An existing value that does not implement
                                // ICollection<ResourceProto> throws InvalidCastException here. A
                                // value that implements it read-only, such as an array, throws
                                // when Add is called.
                                ICollection<t::ResourceProto> collection = (ICollection<t::ResourceProto>)enumerable;
                                // Each element is a length-delimited sub-message. StartSubItem
                                // limits the nested Read to that length, and EndSubItem closes the
                                // limit so reading carries on in this message.
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                // Passing null makes the ResourceProto Read build a new object for
                                // every entry instead of merging all entries into one.
                                t::ResourceProto value = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::ResourceProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                collection.Add(value);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber));
                            // Uses a reference check to decide whether the property needs
                            // assigning. Example: the property is null and the stream has three
                            // consecutive field-4 entries, so a new List gets 3 items, differs
                            // from null and is assigned. If field 4 turns up again later, that
                            // same List is found, gains the extra item in place, compares equal,
                            // becomes null here, and no assignment happens.
                            updatedPlayerInventory = ((object)updatedPlayerInventory == (object)enumerable) ? null : enumerable;
                            bool flag6 = updatedPlayerInventory != null;
                            if (flag6)
                            {
                                __type.UpdatedPlayerInventory = updatedPlayerInventory;
                            }
                            continue;
                        }
                    case 5:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group5 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group5, reader);
                                __type = group5;
                            }
                            // Field 5 is CollectedResources on this type and uses the same
                            // append-or-new-list steps as field 4. BuildingDeleteProtoResponse
                            // uses 5 for cards, so field numbers cannot be copied from one of
                            // these readers to another.
                            System.Collections.Generic.IEnumerable<t::ResourceProto> collectedResources = __type.CollectedResources;
                            System.Collections.Generic.IEnumerable<t::ResourceProto> enumerable2 = collectedResources;
                            bool flag7 = enumerable2 == null;
                            bool flag8 = flag7;
                            if (flag8)
                            {
                                enumerable2 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }
                            int fieldNumber2 = reader.FieldNumber;
                            do
                            {
                                ICollection<t::ResourceProto> collection2 = (ICollection<t::ResourceProto>)enumerable2;
                                global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::ResourceProto value2 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::ResourceProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token2, reader);
                                collection2.Add(value2);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber2));
                            collectedResources = ((object)collectedResources == (object)enumerable2) ? null : enumerable2;
                            bool flag9 = collectedResources != null;
                            if (flag9)
                            {
                                __type.CollectedResources = collectedResources;
                            }
                            continue;
                        }
                    case 6:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group6 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group6, reader);
                                __type = group6;
                            }
                            // Field 6 is a single nested message. The current UpdatedBuilding,
                            // possibly null, is passed to the BuildingProto Read as its starting
                            // object. The repeated fields, by contrast, always pass null.
                            t::BuildingProto updatedBuilding = __type.UpdatedBuilding;
                            global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            t::BuildingProto buildingProto = global::Ixnovio.Communication.Protobuf.Serializer.Read(updatedBuilding, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(token3, reader);
                            t::BuildingProto value3 = buildingProto;
                            // The property is assigned only when that Read gives back an object. A
                            // null result leaves the current UpdatedBuilding untouched.
                            bool flag10 = value3 != null;
                            if (flag10)
                            {
                                __type.UpdatedBuilding = value3;
                            }
                            continue;
                        }
                    case 7:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group7 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group7, reader);
                                __type = group7;
                            }
                            // Field 7 collects CardProto elements into UpdatedCardInventory. It
                            // uses the same reuse-or-new-list and consecutive-run handling as
                            // field 4, including the requirement that any existing value accept
                            // ICollection Add.
                            System.Collections.Generic.IEnumerable<t::CardProto> updatedCardInventory = __type.UpdatedCardInventory;
                            System.Collections.Generic.IEnumerable<t::CardProto> enumerable3 = updatedCardInventory;
                            bool flag11 = enumerable3 == null;
                            bool flag12 = flag11;
                            if (flag12)
                            {
                                enumerable3 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                            }
                            int fieldNumber3 = reader.FieldNumber;
                            do
                            {
                                ICollection<t::CardProto> collection3 = (ICollection<t::CardProto>)enumerable3;
                                global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::CardProto value4 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::CardProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token4, reader);
                                collection3.Add(value4);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber3));
                            updatedCardInventory = ((object)updatedCardInventory == (object)enumerable3) ? null : enumerable3;
                            bool flag13 = updatedCardInventory != null;
                            if (flag13)
                            {
                                __type.UpdatedCardInventory = updatedCardInventory;
                            }
                            continue;
                        }
                    case 8:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group8 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group8, reader);
                                __type = group8;
                            }
                            // Field 8 collects TransactionProto entries into InventoryQueue with
                            // the same pattern. Elements are added in the order they appear in the
                            // stream.
                            System.Collections.Generic.IEnumerable<t::TransactionProto> inventoryQueue = __type.InventoryQueue;
                            System.Collections.Generic.IEnumerable<t::TransactionProto> enumerable4 = inventoryQueue;
                            bool flag14 = enumerable4 == null;
                            bool flag15 = flag14;
                            if (flag15)
                            {
                                enumerable4 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
                            }
                            int fieldNumber4 = reader.FieldNumber;
                            do
                            {
                                ICollection<t::TransactionProto> collection4 = (ICollection<t::TransactionProto>)enumerable4;
                                global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::TransactionProto value5 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::TransactionProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token5, reader);
                                collection4.Add(value5);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber4));
                            inventoryQueue = ((object)inventoryQueue == (object)enumerable4) ? null : enumerable4;
                            bool flag16 = inventoryQueue != null;
                            if (flag16)
                            {
                                __type.InventoryQueue = inventoryQueue;
                            }
                            continue;
                        }
                    case 9:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group9 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group9, reader);
                                __type = group9;
                            }
                            // UpdatedAchievements is declared as a List, so elements are added
                            // directly with no cast. The reference check afterwards still skips
                            // reassigning a list that was already on the object.
                            System.Collections.Generic.List<t::UpdatedAchievementProto> updatedAchievements = __type.UpdatedAchievements;
                            System.Collections.Generic.List<t::UpdatedAchievementProto> list = updatedAchievements;
                            bool flag17 = list == null;
                            bool flag18 = flag17;
                            if (flag18)
                            {
                                list = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();
                            }
                            int fieldNumber5 = reader.FieldNumber;
                            do
                            {
                                System.Collections.Generic.List<t::UpdatedAchievementProto> collection5 = list;
                                global::ProtoBuf.SubItemToken token6 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::UpdatedAchievementProto value6 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::UpdatedAchievementProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token6, reader);
                                collection5.Add(value6);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber5));
                            updatedAchievements = ((object)updatedAchievements == (object)list) ? null : list;
                            bool flag19 = updatedAchievements != null;
                            if (flag19)
                            {
                                __type.UpdatedAchievements = updatedAchievements;
                            }
                            continue;
                        }
                    case 10:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group10 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group10, reader);
                                __type = group10;
                            }
                            // Field 10 collects AlertIconProto elements into AlertIcons, the last
                            // repeated field on this type, with the same reuse, append and
                            // conditional-assign steps.
                            System.Collections.Generic.IEnumerable<t::AlertIconProto> alertIcons = __type.AlertIcons;
                            System.Collections.Generic.IEnumerable<t::AlertIconProto> enumerable5 = alertIcons;
                            bool flag20 = enumerable5 == null;
                            bool flag21 = flag20;
                            if (flag21)
                            {
                                enumerable5 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
                            }
                            int fieldNumber6 = reader.FieldNumber;
                            do
                            {
                                ICollection<t::AlertIconProto> collection6 = (ICollection<t::AlertIconProto>)enumerable5;
                                global::ProtoBuf.SubItemToken token7 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::AlertIconProto value7 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::AlertIconProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token7, reader);
                                collection6.Add(value7);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber6));
                            alertIcons = ((object)alertIcons == (object)enumerable5) ? null : enumerable5;
                            bool flag22 = alertIcons != null;
                            if (flag22)
                            {
                                __type.AlertIcons = alertIcons;
                            }
                            continue;
                        }
                    case 50:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group11 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group11, reader);
                                __type = group11;
                            }
                            // Field 50 is a double stored as eight bytes on the wire. A repeated
                            // occurrence overwrites the earlier value.
                            double num3 = reader.ReadDouble();
                            __type.RequestUnitCharge = num3;
                            continue;
                        }
                    case 51:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group12 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group12, reader);
                                __type = group12;
                            }
                            // Field 51 follows the same rule as ErrorDetails: a null read keeps
                            // the old CorrelationId, and an empty string is stored.
                            string text2 = reader.ReadString();
                            bool flag23 = text2 != null;
                            if (flag23)
                            {
                                __type.CorrelationId = text2;
                            }
                            continue;
                        }
                    case 52:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group13 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group13, reader);
                                __type = group13;
                            }
                            // Field 52 is a varint boolean. If it is absent,
                            // PendingPushNotifications keeps whatever value the object already
                            // had.
                            bool flag24 = reader.ReadBoolean();
                            __type.PendingPushNotifications = flag24;
                            continue;
                        }
                }
                // Reached only for field numbers not listed above. The object is still created, so
                // a message holding nothing but unknown fields decodes to an instance and not to
                // null.
                bool flag25 = __type == null;
                if (flag25)
                {
                    global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group14 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                    global::ProtoBuf.ProtoReader.NoteObject(group14, reader);
                    __type = group14;
                }
                // SkipField consumes the unknown field's payload according to its wire type, which
                // keeps the reader lined up on the next header. The value itself is discarded.
                reader.SkipField();
            }
            // When the message is empty the loop never runs, and this step still produces a new
            // instance. A caller who passed null therefore always gets an object back.
            bool flag26 = __type == null;
            if (flag26)
            {
                global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse group15 = new global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse();
                global::ProtoBuf.ProtoReader.NoteObject(group15, reader);
                __type = group15;
            }
            return __type;
        }
        /// <summary>
        /// Encodes a BuildingDeleteProtoResponse. Fields go out in order 1 to 7, then 50 to 52,
        /// matching the Delete Read below. Default values are left out, so the reader sees them as
        /// absent and leaves those properties at their initial values.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse obj, global::ProtoBuf.ProtoWriter writer)
        {
            // Only the exact type is accepted; a derived instance goes to ThrowUnexpectedSubtype.
            // obj must not be null, because GetType is called on it before anything is written.
            bool flag = ((object)obj).GetType() != typeof(global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse);
            if (flag)
            {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse), ((object)obj).GetType());
            }
            // False is skipped, since a reader starting from a fresh object already has that
            // value; only true is written as a varint.
            bool success = obj.Success;
            if (success)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
            }
            // A null ErrorDetails writes no field. An empty string is still written, as a
            // zero-length field 2.
            string errorDetails = obj.ErrorDetails;
            bool flag2 = errorDetails != null;
            if (flag2)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
            }
            // Zero is skipped, so an ErrorType of 0 and a missing field decode the same way.
            uint errorType = obj.ErrorType;
            bool flag3 = errorType != 0u;
            if (flag3)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
            }
            // Each element gets its own field-4 header and length-prefixed body, not packed
            // together. The Delete Read's TryReadFieldHeader run expects exactly this layout. An
            // empty collection writes nothing, the same as null.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
            bool flag4 = updatedPlayerInventory != null;
            if (flag4)
            {
                foreach (global::Ixnovio.Communication.Protobuf.ResourceProto current in updatedPlayerInventory)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
                    // StartSubItem opens a length-prefixed block for the element. EndSubItem
                    // closes it once the element's own Write has emitted its fields.
                    global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(current, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            // Field 5 carries the CardProto entries of UpdatedCardInventory, each framed the same
            // way as the resources above.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = obj.UpdatedCardInventory;
            bool flag5 = updatedCardInventory != null;
            if (flag5)
            {
                foreach (global::Ixnovio.Communication.Protobuf.CardProto current2 in updatedCardInventory)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(current2, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current2, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token2, writer);
                }
            }
            // Field 6 carries the TransactionProto entries of InventoryQueue, in the order the
            // collection enumerates them.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = obj.InventoryQueue;
            bool flag6 = inventoryQueue != null;
            if (flag6)
            {
                foreach (global::Ixnovio.Communication.Protobuf.TransactionProto current3 in inventoryQueue)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoWriter.StartSubItem(current3, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current3, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token3, writer);
                }
            }
            // Field 7 takes UpdatedVacantCost, a List of ResourceProto. The same element type
            // therefore appears under two field numbers, 4 and 7, and the reader tells them apart
            // only by number.
            List<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedVacantCost = obj.UpdatedVacantCost;
            bool flag7 = updatedVacantCost != null;
            if (flag7)
            {
                foreach (global::Ixnovio.Communication.Protobuf.ResourceProto current4 in updatedVacantCost)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoWriter.StartSubItem(current4, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current4, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token4, writer);
                }
            }
            // Checks against 0.0. Zero, including negative zero, compares equal and is skipped,
            // while NaN compares unequal and is written.
            double requestUnitCharge = obj.RequestUnitCharge;
            bool flag8 = requestUnitCharge != 0.0;
            if (flag8)
            {
                // The Fixed64 wire type writes the double as eight bytes, which is what ReadDouble
                // expects on field 50 in the reader.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.Fixed64, writer);
                global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            // A null CorrelationId is left out. Any other string, an empty one included, is
            // written as field 51.
            string correlationId = obj.CorrelationId;
            bool flag9 = correlationId != null;
            if (flag9)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
            }
            // Field 52 is written only when it is true, as with Success.
            bool pendingPushNotifications = obj.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }
        /// <summary>
        /// Decodes a BuildingDeleteProtoResponse using the same lazy-create, append and skip rules
        /// as the Patch reader above. Field numbers 1 to 7 and 50 to 52 line up with the Delete
        /// Write, so a round trip restores each field that the Write emitted.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse Read(global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse __type, global::ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                // Each known number ends in continue; any other number drops to the
                // create-and-skip step after the switch.
                switch (num)
                {
                    case 1:
                        {
                            // As in the Patch reader, the first field seen creates the object and
                            // passes it to NoteObject before storing a value.
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group, reader);
                                __type = group;
                            }
                            bool flag2 = reader.ReadBoolean();
                            __type.Success = flag2;
                            continue;
                        }
                    case 2:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group2 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group2, reader);
                                __type = group2;
                            }
                            // A null result keeps the existing ErrorDetails, and an empty string
                            // is stored.
                            string text = reader.ReadString();
                            bool flag3 = text != null;
                            if (flag3)
                            {
                                __type.ErrorDetails = text;
                            }
                            continue;
                        }
                    case 3:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group3 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group3, reader);
                                __type = group3;
                            }
                            uint num2 = reader.ReadUInt32();
                            __type.ErrorType = num2;
                            continue;
                        }
                    case 4:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group4 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group4, reader);
                                __type = group4;
                            }
                            // Field 4 appends to an existing UpdatedPlayerInventory, or to a new
                            // List when there is none. Any existing value must support ICollection
                            // Add, or the cast or the Add throws.
                            System.Collections.Generic.IEnumerable<t::ResourceProto> updatedPlayerInventory = __type.UpdatedPlayerInventory;
                            System.Collections.Generic.IEnumerable<t::ResourceProto> enumerable = updatedPlayerInventory;
                            bool flag4 = enumerable == null;
                            bool flag5 = flag4;
                            if (flag5)
                            {
                                enumerable = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }
                            // Consecutive field-4 entries are read in one run. A later field 4
                            // that is not adjacent re-enters this case and appends to the same
                            // collection, which by then is set on the object.
                            int fieldNumber = reader.FieldNumber;
                            do
                            {
                                ICollection<t::ResourceProto> collection = (ICollection<t::ResourceProto>)enumerable;
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::ResourceProto value = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::ResourceProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                collection.Add(value);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber));
                            updatedPlayerInventory = ((object)updatedPlayerInventory == (object)enumerable) ? null : enumerable;
                            bool flag6 = updatedPlayerInventory != null;
                            if (flag6)
                            {
                                __type.UpdatedPlayerInventory = updatedPlayerInventory;
                            }
                            continue;
                        }
                    case 5:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group5 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group5, reader);
                                __type = group5;
                            }
                            // Field 5 here is UpdatedCardInventory, not CollectedResources as on
                            // the Patch type.
                            System.Collections.Generic.IEnumerable<t::CardProto> updatedCardInventory = __type.UpdatedCardInventory;
                            System.Collections.Generic.IEnumerable<t::CardProto> enumerable2 = updatedCardInventory;
                            bool flag7 = enumerable2 == null;
                            bool flag8 = flag7;
                            if (flag8)
                            {
                                enumerable2 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                            }
                            int fieldNumber2 = reader.FieldNumber;
                            do
                            {
                                ICollection<t::CardProto> collection2 = (ICollection<t::CardProto>)enumerable2;
                                global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::CardProto value2 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::CardProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token2, reader);
                                collection2.Add(value2);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber2));
                            updatedCardInventory = ((object)updatedCardInventory == (object)enumerable2) ? null : enumerable2;
                            bool flag9 = updatedCardInventory != null;
                            if (flag9)
                            {
                                __type.UpdatedCardInventory = updatedCardInventory;
                            }
                            continue;
                        }
                    case 6:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group6 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group6, reader);
                                __type = group6;
                            }
                            // Field 6 fills InventoryQueue with a new TransactionProto per entry,
                            // each read from null.
                            System.Collections.Generic.IEnumerable<t::TransactionProto> inventoryQueue = __type.InventoryQueue;
                            System.Collections.Generic.IEnumerable<t::TransactionProto> enumerable3 = inventoryQueue;
                            bool flag10 = enumerable3 == null;
                            bool flag11 = flag10;
                            if (flag11)
                            {
                                enumerable3 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
                            }
                            int fieldNumber3 = reader.FieldNumber;
                            do
                            {
                                ICollection<t::TransactionProto> collection3 = (ICollection<t::TransactionProto>)enumerable3;
                                global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::TransactionProto value3 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::TransactionProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token3, reader);
                                collection3.Add(value3);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber3));
                            inventoryQueue = ((object)inventoryQueue == (object)enumerable3) ? null : enumerable3;
                            bool flag12 = inventoryQueue != null;
                            if (flag12)
                            {
                                __type.InventoryQueue = inventoryQueue;
                            }
                            continue;
                        }
                    case 7:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group7 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group7, reader);
                                __type = group7;
                            }
                            // UpdatedVacantCost is a List property, so Add is called without a
                            // cast.
                            List<t::ResourceProto> updatedVacantCost = __type.UpdatedVacantCost;
                            List<t::ResourceProto> list = updatedVacantCost;
                            bool flag13 = list == null;
                            bool flag14 = flag13;
                            if (flag14)
                            {
                                list = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }
                            int fieldNumber4 = reader.FieldNumber;
                            do
                            {
                                List<t::ResourceProto> collection4 = list;
                                global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                t::ResourceProto value4 = global::Ixnovio.Communication.Protobuf.Serializer.Read((t::ResourceProto)null, reader);
                                global::ProtoBuf.ProtoReader.EndSubItem(token4, reader);
                                collection4.Add(value4);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber4));
                            // Only a list created during this call is assigned. An existing list
                            // has already been filled in place.
                            updatedVacantCost = ((object)updatedVacantCost == (object)list) ? null : list;
                            bool flag15 = updatedVacantCost != null;
                            if (flag15)
                            {
                                __type.UpdatedVacantCost = updatedVacantCost;
                            }
                            continue;
                        }
                    case 50:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group8 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group8, reader);
                                __type = group8;
                            }
                            // Field 50 is the eight-byte double that the Delete Write emits only
                            // when it is non-zero.
                            double num3 = reader.ReadDouble();
                            __type.RequestUnitCharge = num3;
                            continue;
                        }
                    case 51:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group9 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group9, reader);
                                __type = group9;
                            }
                            // Field 51 keeps the old CorrelationId on a null read.
                            string text2 = reader.ReadString();
                            bool flag16 = text2 != null;
                            if (flag16)
                            {
                                __type.CorrelationId = text2;
                            }
                            continue;
                        }
                    case 52:
                        {
                            if (__type == null)
                            {
                                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group10 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(group10, reader);
                                __type = group10;
                            }
                            // Field 52 overwrites PendingPushNotifications each time it appears.
                            bool flag17 = reader.ReadBoolean();
                            __type.PendingPushNotifications = flag17;
                            continue;
                        }
                }
                // Unknown field numbers still force the object to be created before their payload
                // is skipped.
                bool flag18 = __type == null;
                if (flag18)
                {
                    global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group11 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                    global::ProtoBuf.ProtoReader.NoteObject(group11, reader);
                    __type = group11;
                }
                reader.SkipField();
            }
            // An empty input yields a new instance, so this method never returns null.
            bool flag19 = __type == null;
            if (flag19)
            {
                global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse group12 = new global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse();
                global::ProtoBuf.ProtoReader.NoteObject(group12, reader);
                __type = group12;
            }
            return __type;
        }
        /// <summary>
        /// Encodes a TileBuildingProtoRequest, whose only field is BuildingId as field 1. A null
        /// BuildingId produces an empty message.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest obj, global::ProtoBuf.ProtoWriter writer)
        {
            // Applies the same exact-type rule as the other writers: a subtype goes to
            // ThrowUnexpectedSubtype.
            bool flag = ((object)obj).GetType() != typeof(global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest);
            if (flag)
            {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest), ((object)obj).GetType());
            }
            string buildingId = obj.BuildingId;
            bool flag2 = buildingId != null;
            if (flag2)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(buildingId, writer);
            }
        }
        /// <summary>
        /// Decodes a TileBuildingProtoRequest. Field 1 sets BuildingId and every other number is
        /// skipped. The object is created at the first header, or at the end if no header arrived.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest Read(global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest __type, global::ProtoBuf.ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                // With only one known field, an if/else stands in for the switch. Both branches
                // follow the same lazy-create rule.
                if (num == 1)
                {
                    if (__type == null)
                    {
                        global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest group = new global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest();
                        global::ProtoBuf.ProtoReader.NoteObject(group, reader);
                        __type = group;
                    }
                    // A repeated field 1 overwrites BuildingId, and a null read keeps the previous
                    // value.
                    string text = reader.ReadString();
                    bool flag2 = text != null;
                    if (flag2)
                    {
                        __type.BuildingId = text;
                    }
                }
                else
                {
                    // Unknown fields still create the object and are then skipped, so the next
                    // header is read from the right position.
                    bool flag3 = __type == null;
                    if (flag3)
                    {
                        global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest group2 = new global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest();
                        global::ProtoBuf.ProtoReader.NoteObject(group2, reader);
                        __type = group2;
                    }
                    reader.SkipField();
                }
            }
            // An empty message returns a new request with BuildingId at its initial value.
            bool flag4 = __type == null;
            if (flag4)
            {
                global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest group3 = new global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest();
                global::ProtoBuf.ProtoReader.NoteObject(group3, reader);
                __type = group3;
            }
            return __type;
        }
        /// <summary>
        /// Encodes a CollectFromAllOutpostsProtoResponse in field order 1 to 13. Unlike the Patch
        /// and Delete messages, RequestUnitCharge, CorrelationId and PendingPushNotifications take
        /// numbers 4, 5 and 6 here, and the collections follow from 7. Any reader of this type must
        /// use this numbering.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse obj, global::ProtoBuf.ProtoWriter writer)
        {
            bool flag = ((object)obj).GetType() != typeof(global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse);
            if (flag)
            {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse), ((object)obj).GetType());
            }
            // Success is written only when true; false is left to the reader's default.
            bool success = obj.Success;
            if (success)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
            }
            string errorDetails = obj.ErrorDetails;
            bool flag2 = errorDetails != null;
            if (flag2)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
            }
            uint errorType = obj.ErrorType;
            bool flag3 = errorType != 0u;
            if (flag3)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
            }
            // Field 4 is the double on this type and is written with the Fixed64 wire type. On the
            // Patch and Delete responses, field 4 is a repeated ResourceProto instead.
            double requestUnitCharge = obj.RequestUnitCharge;
            bool flag4 = requestUnitCharge != 0.0;
            if (flag4)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, writer);
                global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            // Field 5 is CorrelationId; only null is skipped.
            string correlationId = obj.CorrelationId;
            bool flag5 = correlationId != null;
            if (flag5)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
            }
            // Field 6 is written only when PendingPushNotifications is true.
            bool pendingPushNotifications = obj.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
            // Each ResourceProto in UpdatedPlayerInventory is written as its own field-7
            // sub-message, with a length prefix.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
            bool flag6 = updatedPlayerInventory != null;
            if (flag6)
            {
                foreach (global::Ixnovio.Communication.Protobuf.ResourceProto current in updatedPlayerInventory)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(current, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = obj.UpdatedCardInventory;
            bool flag7 = updatedCardInventory != null;
            if (flag7)
            {
                foreach (global::Ixnovio.Communication.Protobuf.CardProto current2 in updatedCardInventory)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(current2, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current2, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token2, writer);
                }
            }
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = obj.InventoryQueue;
            bool flag8 = inventoryQueue != null;
            if (flag8)
            {
                foreach (global::Ixnovio.Communication.Protobuf.TransactionProto current3 in inventoryQueue)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoWriter.StartSubItem(current3, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current3, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token3, writer);
                }
            }
            // Field 10 holds the UpdatedAchievements List, using the same per-element header and
            // sub-item framing.
            List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements = obj.UpdatedAchievements;
            bool flag9 = updatedAchievements != null;
            if (flag9)
            {
                foreach (global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto current4 in updatedAchievements)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoWriter.StartSubItem(current4, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current4, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token4, writer);
                }
            }
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons = obj.AlertIcons;
            bool flag10 = alertIcons != null;
            if (flag10)
            {
                foreach (global::Ixnovio.Communication.Protobuf.AlertIconProto current5 in alertIcons)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoWriter.StartSubItem(current5, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current5, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token5, writer);
                }
            }
            // Field 12 writes each BuildingProto in UpdatedOutposts through the BuildingProto
            // Write overload, one framed sub-message per building.
            List<global::Ixnovio.Communication.Protobuf.BuildingProto> updatedOutposts = obj.UpdatedOutposts;
            bool flag11 = updatedOutposts != null;
            if (flag11)
            {
                foreach (global::Ixnovio.Communication.Protobuf.BuildingProto current6 in updatedOutposts)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token6 = global::ProtoBuf.ProtoWriter.StartSubItem(current6, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current6, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token6, writer);
                }
            }
            // Field 13 is CollectedResources, the last field. Like every collection here, a null
            // or empty collection writes nothing.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> collectedResources = obj.CollectedResources;
            bool flag12 = collectedResources != null;
            if (flag12)
            {
                foreach (global::Ixnovio.Communication.Protobuf.ResourceProto current7 in collectedResources)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, writer);
                    global::ProtoBuf.SubItemToken token7 = global::ProtoBuf.ProtoWriter.StartSubItem(current7, writer);
                    global::Ixnovio.Communication.Protobuf.Serializer.Write(current7, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token7, writer);
                }
            }
        }
    }
}
