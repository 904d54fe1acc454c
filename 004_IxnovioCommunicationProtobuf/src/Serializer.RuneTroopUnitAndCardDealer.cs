/*
 * Converts rune-application request and response objects to and from the protobuf wire format,
 * using protobuf-net's ProtoReader and ProtoWriter directly. Each Read method loops over field
 * headers until the reader reports the end of the current message or sub-item. It creates its
 * target object the first time anything is read and registers it with the reader through
 * NoteObject, then overwrites scalars and appends to lists. Each Write method first rejects any
 * runtime type other than the exact declared type. It then emits fields in ascending field-number
 * order, leaving out zero, false and null values. Nested list entries are handed to the Read and
 * Write overloads for ResourceProto, CardProto, TransactionProto and BarrackUnitProto, each
 * wrapped in a StartSubItem and EndSubItem pair that shares one token.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Reads an AppliedRunesTroopUnitProtoResponse from the reader and merges it into obj, or
        /// into a new instance when obj is null. It is always non-null on return, even when the
        /// message has no fields. Fields that appear on the wire overwrite scalars and add to
        /// lists. Fields that do not appear keep whatever obj already held.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse Read(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj, ProtoBuf.ProtoReader reader)
        {
            // num2 holds the field number of the header just consumed. Zero ends the loop, which
            // happens at the end of the stream or at the boundary of the sub-item this message was
            // read from.
            int num2;
            while ((num2 = reader.ReadFieldHeader()) > 0)
            {
                // Each recognised field number has its own branch, and every branch ends in
                // continue. Control only falls past this chain for a field number not listed here,
                // which is then skipped at the bottom of the loop.
                if (num2 == 1)
                {
                    // The target is created lazily, inside whichever branch runs first. A caller
                    // may pass null, and the new instance is registered with the reader through
                    // NoteObject before any field is assigned to it, which protobuf-net uses for
                    // reference tracking.
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj7 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj7, reader);
                        obj = obj7;
                    }
                    // If field 1 appears more than once, each occurrence overwrites the last. The
                    // final value on the wire is the one obj keeps.
                    bool b2 = reader.ReadBoolean();
                    obj.Success = b2;
                    continue;
                }
                else if (num2 == 2)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj8 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj8, reader);
                        obj = obj8;
                    }
                    string text1 = reader.ReadString();
                    // The value is assigned only when non-null, so an ErrorDetails already on obj is
                    // kept unless the wire supplies a string.
                    if ((text1 != null))
                    {
                        obj.ErrorDetails = text1;
                    }

                    continue;
                }
                else if (num2 == 3)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj9 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj9, reader);
                        obj = obj9;
                    }
                    // ErrorType is a varint. As with the other scalars, a repeated field 3 leaves
                    // only its last value on obj.
                    uint num3 = reader.ReadUInt32();
                    obj.ErrorType = num3;
                    continue;
                }
                else if (num2 == 4)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj10 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj10, reader);
                        obj = obj10;
                    }

                    // Starting from the collection obj already holds means entries decoded here
                    // are appended to it instead of replacing it.
                    IEnumerable<ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
                    // obj2 keeps the original reference, so that after the loop the code can tell
                    // whether a new list had to be created.
                    IEnumerable<ResourceProto> obj2 = updatedPlayerInventory;
                    if ((updatedPlayerInventory == null))
                    {
                        updatedPlayerInventory = (new List<ResourceProto>());
                    }

                    // The field number is saved so that the loop below can keep consuming entries
                    // as long as the next header repeats the same number.
                    int i1 = reader.FieldNumber;

                    // This is a do-while because the header for the first entry was already
                    // consumed by ReadFieldHeader. Each pass decodes one length-delimited
                    // ResourceProto. TryReadFieldHeader then consumes the next header only if it
                    // is field 4 again. Three back-to-back field 4 entries therefore take three
                    // passes. Field 4 entries separated by other fields re-enter this branch later
                    // and append to the same collection.
                    do
                    {
                        // The cast is a precondition on the existing value: a non-null
                        // UpdatedPlayerInventory must implement ICollection of ResourceProto, or
                        // this line throws InvalidCastException.
                        ICollection<ResourceProto> obj11 = (ICollection<ResourceProto>) updatedPlayerInventory;
                        // StartSubItem reads the entry's length prefix and bounds the reader to
                        // it. As a result, the nested Read stops at that entry's end. EndSubItem
                        // must receive this same token to restore the outer bounds.
                        ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        // Passing null makes the nested Read build a fresh ResourceProto for every
                        // entry.
                        ResourceProto proto7 = Read((ResourceProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token3, reader);
                        obj11.Add(proto7);
                    } while ((reader.TryReadFieldHeader(i1)));

                    // The property is set only when a new list was created. Example: if obj held
                    // an existing list of two resources and one arrives, it becomes three in
                    // place, the references match, obj6 is null and nothing is assigned. If obj
                    // held null, the new list differs from the null original and is assigned.
                    IEnumerable<ResourceProto> obj6 = (object.ReferenceEquals(obj2, updatedPlayerInventory) ? null : updatedPlayerInventory);
                    if ((obj6 != null))
                    {
                        obj.UpdatedPlayerInventory = obj6;
                    }

                    continue;
                }
                else if (num2 == 5)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj12 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj12, reader);
                        obj = obj12;
                    }

                    // Field 5 follows the same pattern as field 4, for CardProto entries. It
                    // appends to an existing UpdatedCardInventory in place, or assigns a new list
                    // only when the property was null.
                    IEnumerable<CardProto> updatedCardInventory = obj.UpdatedCardInventory;
                    IEnumerable<CardProto> obj3 = updatedCardInventory;
                    if ((updatedCardInventory == null))
                    {
                        updatedCardInventory = (new List<CardProto>());
                    }

                    int i2 = reader.FieldNumber;

                    do
                    {
                        // A non-null UpdatedCardInventory must implement ICollection of CardProto
                        // for this cast to succeed.
                        ICollection<CardProto> obj13 = (ICollection<CardProto>) updatedCardInventory;
                        ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        CardProto proto8 = Read((CardProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token4, reader);
                        obj13.Add(proto8);
                    } while ((reader.TryReadFieldHeader(i2)));

                    IEnumerable<CardProto> obj5 = (object.ReferenceEquals(obj3, updatedCardInventory) ? null : updatedCardInventory);
                    if ((obj5 != null))
                    {
                        obj.UpdatedCardInventory = obj5;
                    }

                    continue;
                }
                else if (num2 == 6)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj14 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj14, reader);
                        obj = obj14;
                    }

                    // Field 6 collects TransactionProto entries into InventoryQueue. Existing
                    // entries stay, and decoded ones are added after them.
                    IEnumerable<TransactionProto> inventoryQueue = obj.InventoryQueue;
                    IEnumerable<TransactionProto> obj1 = inventoryQueue;
                    if ((inventoryQueue == null))
                    {
                        inventoryQueue = (new List<TransactionProto>());
                    }

                    // Saving i3 lets TryReadFieldHeader below accept only further field 6 headers.
                    // Any other header ends the run and is handled by the outer loop.
                    int i3 = reader.FieldNumber;

                    do
                    {
                        ICollection<TransactionProto> obj15 = (ICollection<TransactionProto>) inventoryQueue;
                        ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        TransactionProto proto9 = Read((TransactionProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token5, reader);
                        obj15.Add(proto9);
                    } while ((reader.TryReadFieldHeader(i3)));

                    IEnumerable<TransactionProto> obj4 =
                        (object.ReferenceEquals(obj1, inventoryQueue) ? null : inventoryQueue);
                    if ((obj4 != null))
                    {
                        obj.InventoryQueue = obj4;
                    }

                    continue;
                }
                else if (num2 == 7)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj16 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj16, reader);
                        obj = obj16;
                    }

                    // Fields 7 and 8 both hold BarrackUnitProto entries but fill separate
                    // properties. Entries are routed by field number, not by their content.
                    IEnumerable<BarrackUnitProto> availableTroopUnits = obj.AvailableTroopUnits;
                    IEnumerable<BarrackUnitProto> obj17 = availableTroopUnits;
                    if ((availableTroopUnits == null))
                    {
                        availableTroopUnits = (new List<BarrackUnitProto>());
                    }

                    // Only consecutive field 7 headers continue this loop. A field 8 header that
                    // follows goes back to the outer loop and into the next branch.
                    int i4 = reader.FieldNumber;

                    do
                    {
                        ICollection<BarrackUnitProto> obj18 = (ICollection<BarrackUnitProto>) availableTroopUnits;
                        ProtoBuf.SubItemToken token6 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        BarrackUnitProto proto10 = Read((BarrackUnitProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token6, reader);
                        obj18.Add(proto10);
                    } while ((reader.TryReadFieldHeader(i4)));

                    IEnumerable<BarrackUnitProto> obj19 =
                        (object.ReferenceEquals(obj17, availableTroopUnits) ? null : availableTroopUnits);
                    if ((obj19 != null))
                    {
                        obj.AvailableTroopUnits = obj19;
                    }

                    continue;
                }
                else if (num2 == 8)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj20 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj20, reader);
                        obj = obj20;
                    }

                    // Field 8 fills TrainingTroopUnits with the same append-or-assign rule used
                    // for AvailableTroopUnits.
                    IEnumerable<BarrackUnitProto> trainingTroopUnits = obj.TrainingTroopUnits;
                    IEnumerable<BarrackUnitProto> obj21 = trainingTroopUnits;
                    if ((trainingTroopUnits == null))
                    {
                        trainingTroopUnits = (new List<BarrackUnitProto>());
                    }

                    int i5 = reader.FieldNumber;

                    do
                    {
                        ICollection<BarrackUnitProto> obj22 = (ICollection<BarrackUnitProto>) trainingTroopUnits;
                        ProtoBuf.SubItemToken token8 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        BarrackUnitProto proto11 = Read((BarrackUnitProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token8, reader);
                        obj22.Add(proto11);
                    } while ((reader.TryReadFieldHeader(i5)));

                    IEnumerable<BarrackUnitProto> obj23 =
                        (object.ReferenceEquals(obj21, trainingTroopUnits) ? null : trainingTroopUnits);
                    if ((obj23 != null))
                    {
                        obj.TrainingTroopUnits = obj23;
                    }

                    continue;
                }
                else if (num2 == 50)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj24 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj24, reader);
                        obj = obj24;
                    }

                    // Field 50 is read as a 64-bit double and overwrites any RequestUnitCharge
                    // already on obj.
                    double requestUnitCharge = reader.ReadDouble();
                    obj.RequestUnitCharge = requestUnitCharge;
                    continue;
                }
                else if (num2 == 51)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj25 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj25, reader);
                        obj = obj25;
                    }

                    // As with ErrorDetails, a null result leaves the existing CorrelationId in
                    // place.
                    string text3 = reader.ReadString();
                    if ((text3 != null))
                    {
                        obj.CorrelationId = text3;
                    }

                    continue;
                }
                else if (num2 == 52)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj26 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj26, reader);
                        obj = obj26;
                    }

                    // Field 52 overwrites PendingPushNotifications with each occurrence.
                    bool b3 = reader.ReadBoolean();
                    obj.PendingPushNotifications = b3;
                    continue;
                }

                // An unknown field still forces the target to exist before it is skipped. A
                // message holding only unrecognised fields therefore returns an instance created
                // at the same point as any other. The skipped value is not stored anywhere on obj.
                if ((obj == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj27 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(obj27, reader);
                    obj = obj27;
                }

                // SkipField discards the value according to its wire type, so the reader lands on
                // the next header.
                reader.SkipField();
            }

            // This is reached with obj still null only when the caller passed null and the loop
            // never ran. For example, a zero-length sub-item makes ReadFieldHeader return 0 at
            // once.
            if ((obj == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj28 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(obj28, reader);
                obj = obj28;
            }

            return obj;
        }

        /// <summary>
        /// Writes the request as a single field: AvailableAt under field number 1.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj, ProtoBuf.ProtoWriter writer)
        {
            // Only the exact declared type is accepted. A subclass instance makes
            // ThrowUnexpectedSubtype throw instead of being written without its extra members. A
            // null obj throws NullReferenceException from GetType, so callers must pass an
            // instance.
            if ((((object) obj).GetType() != typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest)))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest), (((object) obj).GetType()));
            }

            // Unlike the other writers here, AvailableAt has no default-value check, so field 1 is
            // emitted for every instance, including default(DateTime).
            DateTime dateTime = obj.AvailableAt;
            // The String wire type marks field 1 as length-delimited, matching the nested form
            // that WriteDateTime produces for it.
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
            ProtoBuf.BclHelpers.WriteDateTime(dateTime, writer);
        }

        /// <summary>
        /// Reads an ApplyRunesTroopUnitProtoRequest into obj, or into a new instance. It is always
        /// non-null on return. The only known field is 1; every other field is skipped.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest Read(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj, ProtoBuf.ProtoReader reader)
        {
            int num2;
            // The loop ends when the reader reaches the end of this message's bounds.
            while ((num2 = reader.ReadFieldHeader()) > 0)
            {
                // Field 1 is the only branch. If it appears more than once, the last DateTime
                // decoded is kept.
                if (num2 == 1)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj23 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj23, reader);
                        obj = obj23;
                    }

                    // This decodes the sub-message written by BclHelpers.WriteDateTime. The result
                    // replaces any AvailableAt already on obj.
                    DateTime num20 = ProtoBuf.BclHelpers.ReadDateTime(reader);
                    obj.AvailableAt = num20;
                    continue;
                }

                // Any field other than 1 still creates the target, then its value is discarded by
                // SkipField.
                if ((obj == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj24 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(obj24, reader);
                    obj = obj24;
                }

                reader.SkipField();
            }

            // An empty message with a null obj reaches here without an instance, so one is created
            // and registered before returning.
            if ((obj == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj25 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest();
                ProtoBuf.ProtoReader.NoteObject(obj25, reader);
                obj = obj25;
            }

            return obj;
        }

        /// <summary>
        /// Writes up to three fields. A field holding zero or null is omitted entirely instead of
        /// being written as a default.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj, ProtoBuf.ProtoWriter writer)
        {
            if ((((object) obj).GetType() != typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest)))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest), (((object) obj).GetType()));
            }

            // A zero ParcelBuildingType is never written. When such a message is read into an
            // existing object, the reader keeps the old value. For example, a target already
            // holding 7 still holds 7 after reading a message written from 0.
            uint parcelBuildingType = obj.ParcelBuildingType;
            if (parcelBuildingType != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteUInt32(parcelBuildingType, writer);
            }

            // A null ParcelBuildingId writes nothing for field 2. Otherwise the string is written
            // length-prefixed, and the reader assigns it.
            string parcelBuildingId = obj.ParcelBuildingId;

            if ((parcelBuildingId == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(parcelBuildingId, writer);
            }

            // BaseId follows the same null rule under field 3.
            string baseId = obj.BaseId;

            if ((baseId == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(baseId, writer);
            }
        }

        /// <summary>
        /// Reads an ApplyRunesParcelBuildingProtoRequest into obj, or into a new instance. It is
        /// always non-null on return. A field that is absent leaves the existing value untouched.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest Read(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj, ProtoBuf.ProtoReader reader)
        {
            int num2;
            // Each header read here belongs to this request. The loop stops at the end of the
            // enclosing message or sub-item.
            while ((num2 = reader.ReadFieldHeader()) > 0)
            {
                // Field 1 is a varint, and the last occurrence on the wire wins.
                if (num2 == 1)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj34 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj34, reader);
                        obj = obj34;
                    }

                    uint num23 = reader.ReadUInt32();
                    obj.ParcelBuildingType = num23;
                    continue;
                }
                else if (num2 == 2)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj35 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj35, reader);
                        obj = obj35;
                    }

                    // A null read result keeps whatever ParcelBuildingId obj already had.
                    string text6 = reader.ReadString();
                    if ((text6 != null))
                    {
                        obj.ParcelBuildingId = text6;
                    }

                    continue;
                }
                else if (num2 == 3)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj36 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj36, reader);
                        obj = obj36;
                    }

                    // BaseId uses the same keep-on-null rule as ParcelBuildingId.
                    string text7 = reader.ReadString();
                    if ((text7 != null))
                    {
                        obj.BaseId = text7;
                    }

                    continue;
                }

                // An unrecognised field number still creates the target before the value is
                // skipped.
                if ((obj == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj37 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(obj37, reader);
                    obj = obj37;
                }

                reader.SkipField();
            }

            // This covers a message with no fields at all, read with a null obj.
            if ((obj == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj38 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                ProtoBuf.ProtoReader.NoteObject(obj38, reader);
                obj = obj38;
            }

            return obj;
        }

        /// <summary>
        /// Writes the card-dealer response. It uses the same field numbers as the troop-unit
        /// response for fields 1–6 and 50–52, and has no fields 7 or 8.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj, ProtoBuf.ProtoWriter writer)
        {
            // A null obj or a subclass instance fails here before any bytes are written.
            if ((((object) obj).GetType() != typeof (global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse)))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse), (((object) obj).GetType()));
            }

            bool success = obj.Success;

            // Success is emitted only when true. A false value leaves no field 1, so reading such
            // a message into an object whose Success is already true leaves it true.
            if ((success == true))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
            }

            string errorDetails = obj.ErrorDetails;

            // A null ErrorDetails omits field 2. Otherwise the string is written length-prefixed.
            if ((errorDetails == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
            }

            uint errorType = obj.ErrorType;

            // An ErrorType of 0 is omitted. Any other value is written as a varint under field 3.
            if ((errorType != 0))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
            }

            // A null list and an empty list both write nothing, so the reader cannot tell them
            // apart. Each entry gets its own field 4 header rather than one packed block.
            IEnumerable<ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;

            if ((updatedPlayerInventory == null))
            {
            }
            else
            {
                IEnumerable<ResourceProto> items = updatedPlayerInventory;
                foreach (ResourceProto obj2 in items)
                {
                    // The order is header, StartSubItem, nested Write, then EndSubItem with the
                    // same token. EndSubItem completes the framing StartSubItem opened, so the
                    // entry is length-delimited to match the String wire type.
                    ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoWriter.StartSubItem(obj2, writer);
                    Write(obj2, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(token3, writer);
                }
            }

            // Each CardProto is written as its own field 5 entry, in the order the enumeration
            // yields them.
            IEnumerable<CardProto> updatedCardInventory = obj.UpdatedCardInventory;

            if ((updatedCardInventory == null))
            {
            }
            else
            {
                IEnumerable<CardProto> cards = updatedCardInventory;
                foreach (CardProto proto4 in cards)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoWriter.StartSubItem(proto4, writer);
                    Write(proto4, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(token4, writer);
                }
            }

            // TransactionProto entries go out under field 6, one framed sub-item per entry.
            IEnumerable<TransactionProto> inventoryQueue = obj.InventoryQueue;

            if ((inventoryQueue == null))
            {
            }
            else
            {
                IEnumerable<TransactionProto> items = inventoryQueue;
                foreach (TransactionProto obj3 in items)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoWriter.StartSubItem(obj3, writer);
                    Write(obj3, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(token5, writer);
                }
            }

            double num4 = obj.RequestUnitCharge;

            // The comparison with 0 skips both 0.0 and -0.0, since they compare equal, while NaN
            // compares unequal and is written. For example, a charge of 2.5 is written as eight
            // bytes under field 50 with the Fixed64 wire type.
            if ((num4 == 0))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
                ProtoBuf.ProtoWriter.WriteDouble(num4, writer);
            }

            string correlationId = obj.CorrelationId;

            // CorrelationId is written only when non-null. Field numbers jump from 6 to 50, and
            // the reader matches them individually.
            if ((correlationId == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
            }

            bool pendingPushNotifications = obj.PendingPushNotifications;

            // Like Success, PendingPushNotifications is omitted when false.
            if ((pendingPushNotifications == true))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }

        /// <summary>
        /// Reads an AppliedRunesCardDealerProtoResponse into obj, or into a new instance. It is
        /// always non-null on return. Field numbers match the Write method above: 1–6 and 50–52.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse Read(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj, ProtoBuf.ProtoReader reader)
        {
            int num2;
            // The reader consumes headers until the end of this message's bounds.
            while ((num2 = reader.ReadFieldHeader()) > 0)
            {
                // Only fields 1–6 and 50–52 have branches here. A field 7 or 8 arriving in this
                // message falls through to SkipField.
                if (num2 == 1)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj46 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj46, reader);
                        obj = obj46;
                    }
                    // Field 1 overwrites Success, and the last occurrence wins.
                    bool b3 = reader.ReadBoolean();
                    obj.Success = b3;
                    continue;
                }
                else if (num2 == 2)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj47 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj47, reader);
                        obj = obj47;
                    }

                    // A null result leaves the existing ErrorDetails in place.
                    string text3 = reader.ReadString();
                    if ((text3 != null))
                    {
                        obj.ErrorDetails = text3;
                    }

                    continue;
                }
                else if (num2 == 3)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj48 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj48, reader);
                        obj = obj48;
                    }

                    // ErrorType is read as a varint and replaces any earlier value.
                    uint num6 = reader.ReadUInt32();
                    obj.ErrorType = num6;
                    continue;
                }
                else if (num2 == 4)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj49 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj49, reader);
                        obj = obj49;
                    }

                    // The existing collection receives the decoded entries in place. A new list is
                    // created only when the property is null.
                    IEnumerable<ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
                    IEnumerable<ResourceProto> obj7 = updatedPlayerInventory;
                    if ((updatedPlayerInventory == null))
                    {
                        updatedPlayerInventory = (new List<ResourceProto>());
                    }

                    // The saved field number bounds the loop below to consecutive field 4 headers.
                    int i1 = reader.FieldNumber;

                    do
                    {
                        // A non-null UpdatedPlayerInventory must implement ICollection of
                        // ResourceProto, or this cast throws.
                        ICollection<ResourceProto> obj50 = (ICollection<ResourceProto>) updatedPlayerInventory;
                        ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        ResourceProto proto7 = Read((ResourceProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token3, reader);
                        obj50.Add(proto7);
                    } while ((reader.TryReadFieldHeader(i1)));

                    // Assignment happens only when the list was created above. Appending to an
                    // existing collection needs no assignment.
                    IEnumerable<ResourceProto> obj6 =
                        (object.ReferenceEquals(obj7, updatedPlayerInventory) ? null : updatedPlayerInventory);
                    if ((obj6 != null))
                    {
                        obj.UpdatedPlayerInventory = obj6;
                    }

                    continue;
                }
                else if (num2 == 5)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj51 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj51, reader);
                        obj = obj51;
                    }

                    // Field 5 entries are added to UpdatedCardInventory using the same
                    // append-or-assign rule.
                    IEnumerable<CardProto> updatedCardInventory = obj.UpdatedCardInventory;
                    IEnumerable<CardProto> obj8 = updatedCardInventory;
                    if ((updatedCardInventory == null))
                    {
                        updatedCardInventory = (new List<CardProto>());
                    }

                    int i2 = reader.FieldNumber;

                    do
                    {
                        ICollection<CardProto> obj52 = (ICollection<CardProto>) updatedCardInventory;
                        ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        // Each entry is decoded into a fresh CardProto within the bounds opened by
                        // StartSubItem.
                        CardProto proto8 = Read((CardProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token4, reader);
                        obj52.Add(proto8);
                    } while ((reader.TryReadFieldHeader(i2)));

                    IEnumerable<CardProto> obj9 =
                        (object.ReferenceEquals(obj8, updatedCardInventory) ? null : updatedCardInventory);
                    if ((obj9 != null))
                    {
                        obj.UpdatedCardInventory = obj9;
                    }

                    continue;
                }
                else if (num2 == 6)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj53 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj53, reader);
                        obj = obj53;
                    }

                    // Field 6 entries are appended to InventoryQueue. Entries already present stay
                    // ahead of the decoded ones.
                    IEnumerable<TransactionProto> inventoryQueue = obj.InventoryQueue;
                    IEnumerable<TransactionProto> obj5 = inventoryQueue;
                    if ((inventoryQueue == null))
                    {
                        inventoryQueue = (new List<TransactionProto>());
                    }

                    int i3 = reader.FieldNumber;

                    do
                    {
                        ICollection<TransactionProto> obj54 = (ICollection<TransactionProto>) inventoryQueue;
                        ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(reader);
                        TransactionProto proto9 = Read((TransactionProto) null, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token5, reader);
                        obj54.Add(proto9);
                    } while ((reader.TryReadFieldHeader(i3)));

                    // When InventoryQueue already existed, the references match and no assignment
                    // is made.
                    IEnumerable<TransactionProto> obj4 =
                        (object.ReferenceEquals(obj5, inventoryQueue) ? null : inventoryQueue);
                    if ((obj4 != null))
                    {
                        obj.InventoryQueue = obj4;
                    }

                    continue;
                }
                else if (num2 == 50)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj84=
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj84, reader);
                        obj = obj84;
                    }

                    // Field 50 is a 64-bit double that replaces any earlier RequestUnitCharge.
                    double num38 = reader.ReadDouble();
                    obj.RequestUnitCharge = num38;
                    continue;
                }
                else if (num2 == 51)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj85 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj85, reader);
                        obj = obj85;
                    }

                    // A null read result keeps the CorrelationId already on obj.
                    string text6 = reader.ReadString();
                    if ((text6 != null))
                    {
                        obj.CorrelationId = text6;
                    }

                    continue;
                }
                else if (num2 == 52)
                {
                    if ((obj == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj86 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj86, reader);
                        obj = obj86;
                    }

                    // Field 52 replaces PendingPushNotifications with each occurrence.
                    bool b7 = reader.ReadBoolean();
                    obj.PendingPushNotifications = b7;
                    continue;
                }

                // The target is created even for an unknown field, so a message with only unknown
                // fields still yields a registered instance.
                if ((obj == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj87 =
                        new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(obj87, reader);
                    obj = obj87;
                }

                // The skipped value is discarded, and nothing of it is kept on obj.
                reader.SkipField();
            }

            // Reached with a null obj only when no header was read, for example for an empty
            // sub-item.
            if ((obj == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj88 =
                    new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(obj88, reader);
                obj = obj88;
            }

            return obj;
        }
    }
}
