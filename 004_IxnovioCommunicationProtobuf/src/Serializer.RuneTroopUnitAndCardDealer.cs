using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Reads an AppliedRunesTroopUnitProtoResponse from the reader and merges it into a, or
        /// into a new instance when a is null. It is always non-null on return, even when the
        /// message has no fields. Fields that appear on the wire overwrite scalars and add to
        /// lists. Fields that do not appear keep whatever a already held.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse Read(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse a, ProtoBuf.ProtoReader b)
        {
            int num2;
            // ReadFieldHeader returns 0 or less at the end of this message or sub-message, which
            // ends the loop. Each branch must consume exactly the field it matched, or the next
            // header read will be misaligned.
            while ((num2 = b.ReadFieldHeader()) > 0)
            {
                if (num2 == 1)
                {
                    // The instance is created lazily, on the first field, so a caller-supplied a
                    // is never replaced. NoteObject registers the new instance with the reader
                    // before any of its fields are filled, so reference tracking in the reader can
                    // resolve to it.
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj7 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj7, b);
                        a = obj7;
                    }
                    bool b2 = b.ReadBoolean();
                    a.Success = b2;
                    continue;
                }
                else if (num2 == 2)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj8 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj8, b);
                        a = obj8;
                    }
                    string text1 = b.ReadString();
                    // The value is assigned only when non-null, so an ErrorDetails already on a is
                    // kept unless the wire supplies a string.
                    if ((text1 != null))
                    {
                        a.ErrorDetails = text1;
                    }

                    continue;
                }
                else if (num2 == 3)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj9 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj9, b);
                        a = obj9;
                    }
                    uint num3 = b.ReadUInt32();
                    a.ErrorType = num3;
                    continue;
                }
                else if (num2 == 4)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj10 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj10, b);
                        a = obj10;
                    }

                    // Repeated field: the items are appended to the existing collection rather
                    // than replacing it. If a message carries the same field number in two
                    // separate runs, both runs land in the same list.
                    IEnumerable<ResourceProto> updatedPlayerInventory = a.UpdatedPlayerInventory;
                    IEnumerable<ResourceProto> obj2 = updatedPlayerInventory;
                    // A new List is created only when the property is null. An existing collection
                    // is added to in place, and it must implement ICollection, or the cast inside
                    // the loop throws InvalidCastException.
                    if ((updatedPlayerInventory == null))
                    {
                        updatedPlayerInventory = (new List<ResourceProto>());
                    }

                    // The field number is saved here because the nested Read moves the reader's
                    // current field. TryReadFieldHeader needs the original number to detect the
                    // next element of this same list.
                    int i1 = b.FieldNumber;

                    // A do/while is used because the header for the first element has already been
                    // consumed by the outer loop. The loop then keeps reading while the next
                    // header carries the same field number. For example, three consecutive field-4
                    // entries yield three Add calls, and a following field-5 header ends the run
                    // and goes back to the outer loop.
                    do
                    {
                        ICollection<ResourceProto> obj11 = (ICollection<ResourceProto>) updatedPlayerInventory;
                        // Each element is a length-prefixed sub-message. StartSubItem and
                        // EndSubItem bound the nested Read to that length, so it stops at the
                        // element's end instead of running into the parent's fields.
                        ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(b);
                        // Passing null makes the nested Read create a fresh element each time.
                        // Elements are never merged into earlier ones.
                        ResourceProto proto7 = Read((ResourceProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token3, b);
                        obj11.Add(proto7);
                    } while ((b.TryReadFieldHeader(i1)));

                    // The setter is called only when a new list was created. If the property
                    // already held a collection it was filled in place, so assigning it again
                    // would be redundant.
                    IEnumerable<ResourceProto> obj6 = (object.ReferenceEquals(obj2, updatedPlayerInventory) ? null : updatedPlayerInventory);
                    if ((obj6 != null))
                    {
                        a.UpdatedPlayerInventory = obj6;
                    }

                    continue;
                }
                else if (num2 == 5)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj12 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj12, b);
                        a = obj12;
                    }

                    IEnumerable<CardProto> updatedCardInventory = a.UpdatedCardInventory;
                    IEnumerable<CardProto> obj3 = updatedCardInventory;
                    if ((updatedCardInventory == null))
                    {
                        updatedCardInventory = (new List<CardProto>());
                    }

                    int i2 = b.FieldNumber;

                    do
                    {
                        ICollection<CardProto> obj13 = (ICollection<CardProto>) updatedCardInventory;
                        ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(b);
                        CardProto proto8 = Read((CardProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token4, b);
                        obj13.Add(proto8);
                    } while ((b.TryReadFieldHeader(i2)));

                    IEnumerable<CardProto> obj5 = (object.ReferenceEquals(obj3, updatedCardInventory) ? null : updatedCardInventory);
                    if ((obj5 != null))
                    {
                        a.UpdatedCardInventory = obj5;
                    }

                    continue;
                }
                else if (num2 == 6)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj14 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj14, b);
                        a = obj14;
                    }

                    IEnumerable<TransactionProto> inventoryQueue = a.InventoryQueue;
                    IEnumerable<TransactionProto> obj1 = inventoryQueue;
                    if ((inventoryQueue == null))
                    {
                        inventoryQueue = (new List<TransactionProto>());
                    }

                    int i3 = b.FieldNumber;

                    do
                    {
                        ICollection<TransactionProto> obj15 = (ICollection<TransactionProto>) inventoryQueue;
                        ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(b);
                        TransactionProto proto9 = Read((TransactionProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token5, b);
                        obj15.Add(proto9);
                    } while ((b.TryReadFieldHeader(i3)));

                    IEnumerable<TransactionProto> obj4 =
                        (object.ReferenceEquals(obj1, inventoryQueue) ? null : inventoryQueue);
                    if ((obj4 != null))
                    {
                        a.InventoryQueue = obj4;
                    }

                    continue;
                }
                else if (num2 == 7)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj16 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj16, b);
                        a = obj16;
                    }

                    // Fields 7 and 8 both hold BarrackUnitProto lists. They differ only by field
                    // number, so swapping the numbers would swap the available and training lists
                    // without any error.
                    IEnumerable<BarrackUnitProto> availableTroopUnits = a.AvailableTroopUnits;
                    IEnumerable<BarrackUnitProto> obj17 = availableTroopUnits;
                    if ((availableTroopUnits == null))
                    {
                        availableTroopUnits = (new List<BarrackUnitProto>());
                    }

                    int i4 = b.FieldNumber;

                    do
                    {
                        ICollection<BarrackUnitProto> obj18 = (ICollection<BarrackUnitProto>) availableTroopUnits;
                        ProtoBuf.SubItemToken token6 = ProtoBuf.ProtoReader.StartSubItem(b);
                        BarrackUnitProto proto10 = Read((BarrackUnitProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token6, b);
                        obj18.Add(proto10);
                    } while ((b.TryReadFieldHeader(i4)));

                    IEnumerable<BarrackUnitProto> obj19 =
                        (object.ReferenceEquals(obj17, availableTroopUnits) ? null : availableTroopUnits);
                    if ((obj19 != null))
                    {
                        a.AvailableTroopUnits = obj19;
                    }

                    continue;
                }
                else if (num2 == 8)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj20 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj20, b);
                        a = obj20;
                    }

                    IEnumerable<BarrackUnitProto> trainingTroopUnits = a.TrainingTroopUnits;
                    IEnumerable<BarrackUnitProto> obj21 = trainingTroopUnits;
                    if ((trainingTroopUnits == null))
                    {
                        trainingTroopUnits = (new List<BarrackUnitProto>());
                    }

                    int i5 = b.FieldNumber;

                    do
                    {
                        ICollection<BarrackUnitProto> obj22 = (ICollection<BarrackUnitProto>) trainingTroopUnits;
                        ProtoBuf.SubItemToken token8 = ProtoBuf.ProtoReader.StartSubItem(b);
                        BarrackUnitProto proto11 = Read((BarrackUnitProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token8, b);
                        obj22.Add(proto11);
                    } while ((b.TryReadFieldHeader(i5)));

                    IEnumerable<BarrackUnitProto> obj23 =
                        (object.ReferenceEquals(obj21, trainingTroopUnits) ? null : trainingTroopUnits);
                    if ((obj23 != null))
                    {
                        a.TrainingTroopUnits = obj23;
                    }

                    continue;
                }
                else if (num2 == 50)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj24 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj24, b);
                        a = obj24;
                    }

                    // Field 50 is read as a 64-bit double, matching the Fixed64 wire type used on
                    // the write side.
                    double requestUnitCharge = b.ReadDouble();
                    a.RequestUnitCharge = requestUnitCharge;
                    continue;
                }
                else if (num2 == 51)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj25 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj25, b);
                        a = obj25;
                    }

                    string text3 = b.ReadString();
                    if ((text3 != null))
                    {
                        a.CorrelationId = text3;
                    }

                    continue;
                }
                else if (num2 == 52)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj26 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj26, b);
                        a = obj26;
                    }

                    bool b3 = b.ReadBoolean();
                    a.PendingPushNotifications = b3;
                    continue;
                }

                // The field number is not known here. The instance is still created so that a
                // message made only of unknown fields yields an object. SkipField then discards
                // the payload whatever its wire type, which keeps the reader in step.
                if ((a == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj27 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(obj27, b);
                    a = obj27;
                }

                b.SkipField();
            }

            // The loop may not have run at all, when the input is empty. This guarantees a
            // non-null result in that case as well.
            if ((a == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse obj28 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(obj28, b);
                a = obj28;
            }

            return a;
        }

        /// <summary>
        /// Writes an ApplyRunesTroopUnitProtoRequest. Only the exact type is accepted; a subclass
        /// throws through ThrowUnexpectedSubtype, because its extra members would otherwise be
        /// dropped without notice.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest a, ProtoBuf.ProtoWriter b)
        {
            if ((((object) a).GetType() != typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest)))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest), (((object) a).GetType()));
            }

            // AvailableAt is always written, even when it holds default(DateTime), because there
            // is no default check here.
            DateTime dateTime = a.AvailableAt;
            // The String wire type is used because BclHelpers.WriteDateTime encodes the value as a
            // length-delimited sub-message, not as a scalar. The reader must use
            // BclHelpers.ReadDateTime to match.
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, b);
            ProtoBuf.BclHelpers.WriteDateTime(dateTime, b);
        }

        /// <summary>
        /// Reads an ApplyRunesTroopUnitProtoRequest into a, or into a new instance. It is always
        /// non-null on return. The only known field is 1; every other field is skipped.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest Read(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest a, ProtoBuf.ProtoReader b)
        {
            int num2;
            while ((num2 = b.ReadFieldHeader()) > 0)
            {
                if (num2 == 1)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj23 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj23, b);
                        a = obj23;
                    }

                    // This decodes the sub-message written by BclHelpers.WriteDateTime. The result
                    // replaces any AvailableAt already on a.
                    DateTime num20 = ProtoBuf.BclHelpers.ReadDateTime(b);
                    a.AvailableAt = num20;
                    continue;
                }

                if ((a == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj24 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(obj24, b);
                    a = obj24;
                }

                b.SkipField();
            }

            if ((a == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest obj25 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest();
                ProtoBuf.ProtoReader.NoteObject(obj25, b);
                a = obj25;
            }

            return a;
        }

        /// <summary>
        /// Writes an ApplyRunesParcelBuildingProtoRequest. Only the exact type is accepted, the
        /// same as the other Write methods.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest a, ProtoBuf.ProtoWriter b)
        {
            if ((((object) a).GetType() != typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest)))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest), (((object) a).GetType()));
            }

            uint parcelBuildingType = a.ParcelBuildingType;
            // Zero is left off the wire. A reader then keeps its own default, which is 0 for a new
            // instance, so a value of 0 and an absent field decode the same.
            if (parcelBuildingType != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, b);
                ProtoBuf.ProtoWriter.WriteUInt32(parcelBuildingType, b);
            }

            string parcelBuildingId = a.ParcelBuildingId;

            // A null string is left off the wire, while an empty string is written as a
            // zero-length field. The reader can therefore tell them apart.
            if ((parcelBuildingId == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, b);
                ProtoBuf.ProtoWriter.WriteString(parcelBuildingId, b);
            }

            string baseId = a.BaseId;

            if ((baseId == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, b);
                ProtoBuf.ProtoWriter.WriteString(baseId, b);
            }
        }

        /// <summary>
        /// Reads an ApplyRunesParcelBuildingProtoRequest into a, or into a new instance. It is
        /// always non-null on return. A field that is absent leaves the existing value untouched.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest Read(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest a, ProtoBuf.ProtoReader b)
        {
            int num2;
            while ((num2 = b.ReadFieldHeader()) > 0)
            {
                if (num2 == 1)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj34 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj34, b);
                        a = obj34;
                    }

                    uint num23 = b.ReadUInt32();
                    a.ParcelBuildingType = num23;
                    continue;
                }
                else if (num2 == 2)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj35 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj35, b);
                        a = obj35;
                    }

                    // The result is assigned only when non-null, so a ParcelBuildingId already on
                    // a is kept unless the wire supplies one.
                    string text6 = b.ReadString();
                    if ((text6 != null))
                    {
                        a.ParcelBuildingId = text6;
                    }

                    continue;
                }
                else if (num2 == 3)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj36 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                        ProtoBuf.ProtoReader.NoteObject(obj36, b);
                        a = obj36;
                    }

                    string text7 = b.ReadString();
                    if ((text7 != null))
                    {
                        a.BaseId = text7;
                    }

                    continue;
                }

                if ((a == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj37 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                    ProtoBuf.ProtoReader.NoteObject(obj37, b);
                    a = obj37;
                }

                b.SkipField();
            }

            if ((a == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest obj38 = new global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest();
                ProtoBuf.ProtoReader.NoteObject(obj38, b);
                a = obj38;
            }

            return a;
        }

        /// <summary>
        /// Writes an AppliedRunesCardDealerProtoResponse. Only the exact type is accepted. Fields
        /// holding their default value (false, 0, null) are omitted, so the reader sees them as
        /// absent.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse a, ProtoBuf.ProtoWriter b)
        {
            if ((((object) a).GetType() != typeof (global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse)))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse), (((object) a).GetType()));
            }

            bool success = a.Success;

            // Only true is written. A false Success is left off, and the reader then keeps its
            // existing value, which is false for a new instance.
            if ((success == true))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, b);
                ProtoBuf.ProtoWriter.WriteBoolean(success, b);
            }

            string errorDetails = a.ErrorDetails;

            if ((errorDetails == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, b);
                ProtoBuf.ProtoWriter.WriteString(errorDetails, b);
            }

            uint errorType = a.ErrorType;

            // An ErrorType of 0 is omitted, the same as any other zero scalar.
            if ((errorType != 0))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, b);
                ProtoBuf.ProtoWriter.WriteUInt32(errorType, b);
            }

            IEnumerable<ResourceProto> updatedPlayerInventory = a.UpdatedPlayerInventory;

            // A null collection writes nothing, and so does an empty one. On reading, both leave
            // the property as it already was, so null and empty are not distinguished on the wire.
            if ((updatedPlayerInventory == null))
            {
            }
            else
            {
                IEnumerable<ResourceProto> items = updatedPlayerInventory;
                // Each element is written under the same field number, 4, one after another. This
                // produces the consecutive run that the reader's TryReadFieldHeader loop collects.
                foreach (ResourceProto obj2 in items)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, b);
                    // StartSubItem reserves a length prefix and EndSubItem fills it in. The pair
                    // must stay balanced for every element, or the lengths of the enclosing
                    // message break.
                    ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoWriter.StartSubItem(obj2, b);
                    Write(obj2, b);
                    ProtoBuf.ProtoWriter.EndSubItem(token3, b);
                }
            }

            IEnumerable<CardProto> updatedCardInventory = a.UpdatedCardInventory;

            if ((updatedCardInventory == null))
            {
            }
            else
            {
                IEnumerable<CardProto> cards = updatedCardInventory;
                foreach (CardProto proto4 in cards)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, b);
                    ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoWriter.StartSubItem(proto4, b);
                    Write(proto4, b);
                    ProtoBuf.ProtoWriter.EndSubItem(token4, b);
                }
            }

            IEnumerable<TransactionProto> inventoryQueue = a.InventoryQueue;

            if ((inventoryQueue == null))
            {
            }
            else
            {
                IEnumerable<TransactionProto> items = inventoryQueue;
                foreach (TransactionProto obj3 in items)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, b);
                    ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoWriter.StartSubItem(obj3, b);
                    Write(obj3, b);
                    ProtoBuf.ProtoWriter.EndSubItem(token5, b);
                }
            }

            double num4 = a.RequestUnitCharge;

            // Both 0.0 and -0.0 compare equal to 0 and are omitted, so a negative zero arrives as
            // the reader's default. NaN never equals 0, so it is written.
            if ((num4 == 0))
            {
            }
            else
            {
                // Fixed64 holds the eight bytes of the double. The reader's ReadDouble must match
                // this wire type.
                ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, b);
                ProtoBuf.ProtoWriter.WriteDouble(num4, b);
            }

            string correlationId = a.CorrelationId;

            // A null CorrelationId is omitted. An empty string is still written.
            if ((correlationId == null))
            {
            }
            else
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, b);
                ProtoBuf.ProtoWriter.WriteString(correlationId, b);
            }

            bool pendingPushNotifications = a.PendingPushNotifications;

            // Only true is written, so a false PendingPushNotifications is indistinguishable from
            // an absent field.
            if ((pendingPushNotifications == true))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, b);
                ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, b);
            }
        }

        /// <summary>
        /// Reads an AppliedRunesCardDealerProtoResponse into a, or into a new instance. It is
        /// always non-null on return. Field numbers match the Write method above: 1–6 and 50–52.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse Read(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse a, ProtoBuf.ProtoReader b)
        {
            int num2;
            // The loop stops when ReadFieldHeader reports the end of the message, which is 0 or
            // less.
            while ((num2 = b.ReadFieldHeader()) > 0)
            {
                if (num2 == 1)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj46 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj46, b);
                        a = obj46;
                    }
                    bool b3 = b.ReadBoolean();
                    a.Success = b3;
                    continue;
                }
                else if (num2 == 2)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj47 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj47, b);
                        a = obj47;
                    }

                    string text3 = b.ReadString();
                    if ((text3 != null))
                    {
                        a.ErrorDetails = text3;
                    }

                    continue;
                }
                else if (num2 == 3)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj48 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj48, b);
                        a = obj48;
                    }

                    uint num6 = b.ReadUInt32();
                    a.ErrorType = num6;
                    continue;
                }
                else if (num2 == 4)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj49 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj49, b);
                        a = obj49;
                    }

                    // Field 4 is merged into the existing UpdatedPlayerInventory when there is
                    // one, and a new List is used otherwise. The collection must implement
                    // ICollection.
                    IEnumerable<ResourceProto> updatedPlayerInventory = a.UpdatedPlayerInventory;
                    IEnumerable<ResourceProto> obj7 = updatedPlayerInventory;
                    if ((updatedPlayerInventory == null))
                    {
                        updatedPlayerInventory = (new List<ResourceProto>());
                    }

                    // The current field number is kept so that TryReadFieldHeader can keep
                    // collecting field-4 elements after each nested Read.
                    int i1 = b.FieldNumber;

                    do
                    {
                        ICollection<ResourceProto> obj50 = (ICollection<ResourceProto>) updatedPlayerInventory;
                        ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(b);
                        ResourceProto proto7 = Read((ResourceProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token3, b);
                        obj50.Add(proto7);
                    } while ((b.TryReadFieldHeader(i1)));

                    // The list is assigned only when it was newly created. A pre-existing
                    // collection has already been filled in place.
                    IEnumerable<ResourceProto> obj6 =
                        (object.ReferenceEquals(obj7, updatedPlayerInventory) ? null : updatedPlayerInventory);
                    if ((obj6 != null))
                    {
                        a.UpdatedPlayerInventory = obj6;
                    }

                    continue;
                }
                else if (num2 == 5)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj51 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj51, b);
                        a = obj51;
                    }

                    // Field 5 is merged into UpdatedCardInventory in the same way as field 4.
                    IEnumerable<CardProto> updatedCardInventory = a.UpdatedCardInventory;
                    IEnumerable<CardProto> obj8 = updatedCardInventory;
                    if ((updatedCardInventory == null))
                    {
                        updatedCardInventory = (new List<CardProto>());
                    }

                    int i2 = b.FieldNumber;

                    do
                    {
                        ICollection<CardProto> obj52 = (ICollection<CardProto>) updatedCardInventory;
                        ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(b);
                        CardProto proto8 = Read((CardProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token4, b);
                        obj52.Add(proto8);
                    } while ((b.TryReadFieldHeader(i2)));

                    IEnumerable<CardProto> obj9 =
                        (object.ReferenceEquals(obj8, updatedCardInventory) ? null : updatedCardInventory);
                    if ((obj9 != null))
                    {
                        a.UpdatedCardInventory = obj9;
                    }

                    continue;
                }
                else if (num2 == 6)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj53 = new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj53, b);
                        a = obj53;
                    }

                    // Field 6 appends to InventoryQueue, creating a List only when the property is
                    // null.
                    IEnumerable<TransactionProto> inventoryQueue = a.InventoryQueue;
                    IEnumerable<TransactionProto> obj5 = inventoryQueue;
                    if ((inventoryQueue == null))
                    {
                        inventoryQueue = (new List<TransactionProto>());
                    }

                    int i3 = b.FieldNumber;

                    do
                    {
                        ICollection<TransactionProto> obj54 = (ICollection<TransactionProto>) inventoryQueue;
                        ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(b);
                        TransactionProto proto9 = Read((TransactionProto) null, b);
                        ProtoBuf.ProtoReader.EndSubItem(token5, b);
                        obj54.Add(proto9);
                    } while ((b.TryReadFieldHeader(i3)));

                    IEnumerable<TransactionProto> obj4 =
                        (object.ReferenceEquals(obj5, inventoryQueue) ? null : inventoryQueue);
                    if ((obj4 != null))
                    {
                        a.InventoryQueue = obj4;
                    }

                    continue;
                }
                else if (num2 == 50)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj84=
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj84, b);
                        a = obj84;
                    }

                    // Field 50 is read as a double. Its absence leaves RequestUnitCharge as it
                    // was, which is 0 on a new instance.
                    double num38 = b.ReadDouble();
                    a.RequestUnitCharge = num38;
                    continue;
                }
                else if (num2 == 51)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj85 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj85, b);
                        a = obj85;
                    }

                    // The result is assigned only when non-null, so an existing CorrelationId
                    // survives unless one is supplied.
                    string text6 = b.ReadString();
                    if ((text6 != null))
                    {
                        a.CorrelationId = text6;
                    }

                    continue;
                }
                else if (num2 == 52)
                {
                    if ((a == null))
                    {
                        global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj86 =
                            new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                        ProtoBuf.ProtoReader.NoteObject(obj86, b);
                        a = obj86;
                    }

                    bool b7 = b.ReadBoolean();
                    a.PendingPushNotifications = b7;
                    continue;
                }

                // The instance is created before SkipField so that a message made only of
                // unrecognised fields still returns an object.
                if ((a == null))
                {
                    global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj87 =
                        new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                    ProtoBuf.ProtoReader.NoteObject(obj87, b);
                    a = obj87;
                }

                b.SkipField();
            }

            // This covers empty input, where no field header was read at all.
            if ((a == null))
            {
                global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse obj88 =
                    new global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(obj88, b);
                a = obj88;
            }

            return a;
        }
    }
}
