/*
 * Reads and writes the protobuf wire format, through protobuf-net's ProtoReader and ProtoWriter,
 * for three messages: the parcel-building create response, the update request and the update
 * response. Each Read loops over field headers, creates the target object lazily, dispatches on
 * the field number and skips unknown fields. Each Write emits the known fields in field-number
 * order and leaves out most default values. Nested messages and list items are handed to other
 * Read and Write overloads of this partial class, bracketed by StartSubItem before and EndSubItem
 * after the inner call. The reader or writer passed in is the only state these calls share.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
namespace Ixnovio.Communication.Protobuf {
  public sealed partial class Serializer : TypeModel {

    /// <summary>
    /// Decodes a create response, merging into obj when one is passed and otherwise building a new
    /// instance. Its field numbers differ from the update response: here 2 is ErrorType, 3 is
    /// ErrorDetails, 4 is the resource list and 5 the nested building. The update response uses 2
    /// for ErrorDetails, 3 for ErrorType, 4 for the building and 5 for resources. Bytes of one
    /// message must therefore be decoded with its own method.
    /// </summary>
    private static ParcelBuildingCreateProtoResponse Read(ParcelBuildingCreateProtoResponse obj, ProtoReader reader) {
      int fieldNumber;
      // ReadFieldHeader returns 0 when the current message or sub-item has no more bytes, which
      // ends the loop. A field number may occur more than once: a later scalar overwrites an
      // earlier one, and a later list run appends to the list.
      while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
        switch (fieldNumber) {
          case 1:
            {
              // The object is created only when the first field arrives, and every case repeats
              // this so whichever field comes first triggers creation. NoteObject registers the
              // new instance with the reader for protobuf-net's object tracking.
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // A boolean arrives as a varint, so any nonzero value reads as true.
              var __value = reader.ReadBoolean();
              obj.Success = __value;
              break;
            }
          case 2:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // ErrorType is an unsigned varint and is stored as read; its meaning is defined
              // outside this code.
              var __value = reader.ReadUInt32();
              obj.ErrorType = __value;
              break;
            }
          case 3:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadString();
              // A string is assigned only when the reader returns non-null, so on a merged object
              // the earlier value survives in that case.
              if (__value != null) {
                obj.ErrorDetails = __value;
              }
              break;
            }
          case 4:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // Repeated field: __current remembers the list already on the object, which may be
              // null, while __value is the list being filled, newly allocated if none existed.
              var __value = obj.UpdatedPlayerInventory;
              var __current = __value;
              if (__value == null) {
                __value = new List<ResourceProto>();
              }
              // Writers put each item under its own header with the same field number.
              // TryReadFieldHeader consumes the next header only if it carries this number, so the
              // do-while reads a whole consecutive run and stops without taking another field's
              // header. For example, three back-to-back field-4 entries yield three ResourceProto
              // items in one pass.
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                // Each item is read from null, so a new ResourceProto is built for every entry
                // instead of reusing one.
                var __item = Read((ResourceProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<ResourceProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              // If the list already existed, items were appended to it in place and no assignment
              // is needed, so __current becomes null. Only a freshly created list is stored on the
              // property. Example: an object already holding 2 resources that reads 3 more ends
              // with 5.
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.UpdatedPlayerInventory = __current;
              }
              break;
            }
          case 5:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = obj.UpdatedParcelBuildingProto;
              var __subtype = ProtoReader.StartSubItem(reader);
              // Passing the existing nested object lets Read merge the new fields into it.
              // StartSubItem limits the inner read to the length-prefixed bytes, so the inner
              // header loop ends at 0 when they run out, and EndSubItem closes that region before
              // the outer loop continues.
              var __current = Read(__value, reader);
              ProtoReader.EndSubItem(__subtype, reader);
              // The inner Read never returns null because it creates an instance at its end, so
              // this assignment happens on every field-5 occurrence.
              if (__current != null) {
                obj.UpdatedParcelBuildingProto = __current;
              }
              break;
            }
          case 6:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = obj.UpdatedCardInventory;
              var __current = __value;
              if (__value == null) {
                __value = new List<CardProto>();
              }
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                var __item = Read((CardProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<CardProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.UpdatedCardInventory = __current;
              }
              break;
            }
          case 7:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = obj.InventoryQueue;
              var __current = __value;
              if (__value == null) {
                __value = new List<TransactionProto>();
              }
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                var __item = Read((TransactionProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<TransactionProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.InventoryQueue = __current;
              }
              break;
            }
          case 8:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // BclHelpers reads the DateTime in protobuf-net's nested layout for BCL types, the
              // same layout BclHelpers.WriteDateTime produces.
              var __value = BclHelpers.ReadDateTime(reader);
              obj.UpdatedNextCitizenStartAt = __value;
              break;
            }
          case 9:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = BclHelpers.ReadDateTime(reader);
              obj.UpdatedNextCitizenAvailableAt = __value;
              break;
            }
          case 10:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = obj.AlertIcons;
              var __current = __value;
              if (__value == null) {
                __value = new List<AlertIconProto>();
              }
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                var __item = Read((AlertIconProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<AlertIconProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.AlertIcons = __current;
              }
              break;
            }
          case 50:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // A double arrives as a fixed 64-bit value, matching the WireType.Fixed64 header
              // used when it is written.
              var __value = reader.ReadDouble();
              obj.RequestUnitCharge = __value;
              break;
            }
          case 51:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadString();
              if (__value != null) {
                obj.CorrelationId = __value;
              }
              break;
            }
          case 52:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadBoolean();
              obj.PendingPushNotifications = __value;
              break;
            }
          default:
            {
              if (obj == null) {
                var __object = new ParcelBuildingCreateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // An unknown field number is skipped according to its wire type, so a message with
              // extra fields still decodes. The object is created first so that even such a
              // message gives a non-null result.
              reader.SkipField();
              break;
            }
        }
      }
      // An empty message or sub-item never enters the switch; this guarantees the caller still
      // receives an instance rather than null.
      if (obj == null) {
        var __object = new ParcelBuildingCreateProtoResponse();
        ProtoReader.NoteObject(__object, reader);
        obj = __object;
      }
      return obj;
    }
    /// <summary>
    /// Encodes an update request. Rotation and LotId are nullable and are written whenever they
    /// hold a value, including 0. BuildingType is written only when nonzero and UpgradeLevel only
    /// when true. Omitted fields decode to the property defaults on the reading side.
    /// </summary>
    private static void Write(ParcelBuildingUpdateProtoRequest obj, ProtoWriter writer) {
      // Only the exact type is accepted. For any subclass, ThrowUnexpectedSubtype is called,
      // because this method writes only the fields listed below.
      if (obj.GetType() != typeof(ParcelBuildingUpdateProtoRequest)) {
        TypeModel.ThrowUnexpectedSubtype(typeof(ParcelBuildingUpdateProtoRequest), obj.GetType());
      }
      {
        // Example: Rotation = 0 writes header 1 followed by varint 0, and the reader sets Rotation
        // to 0. Rotation = null writes nothing, and the reader leaves Rotation null, so "unset"
        // stays distinct from zero.
        var tmp = obj.Rotation;
        if (tmp != null) {
          var fieldValue = tmp.GetValueOrDefault();
          ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(fieldValue, writer);
        }
      }
      {
        var tmp = obj.LotId;
        if (tmp != null) {
          var fieldValue = tmp.GetValueOrDefault();
          ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(fieldValue, writer);
        }
      }
      {
        // A false flag produces no field 3, and the reader keeps its default.
        var fieldValue = obj.UpgradeLevel;
        if (fieldValue) {
          ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
          ProtoWriter.WriteBoolean(fieldValue, writer);
        }
      }
      {
        // Only null is tested, so an empty BuildingId string is still written as a zero-length
        // field 4.
        var fieldValue = obj.BuildingId;
        if (fieldValue != null) {
          ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
          ProtoWriter.WriteString(fieldValue, writer);
        }
      }
      {
        // Unlike Rotation and LotId, a BuildingType of 0 produces no bytes, so zero and absence
        // look the same after a round trip.
        var fieldValue = obj.BuildingType;
        if (fieldValue != 0) {
          ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(fieldValue, writer);
        }
      }
      {
        var fieldValue = obj.BaseId;
        if (fieldValue != null) {
          ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
          ProtoWriter.WriteString(fieldValue, writer);
        }
      }
    }

    /// <summary>
    /// Decodes the update request with the same lazy creation and skipping of unknown fields;
    /// fields 1 to 6 mirror the Write overload above.
    /// </summary>
    private static ParcelBuildingUpdateProtoRequest Read(ParcelBuildingUpdateProtoRequest obj, ProtoReader reader) {
      int fieldNumber;
      while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
        switch (fieldNumber) {
          case 1:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoRequest();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // The cast to uint? makes the value present, so any field 1 on the wire sets
              // HasValue, even when the number is 0.
              var __value = (uint?)reader.ReadUInt32();
              obj.Rotation = __value;
              break;
            }
          case 2:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoRequest();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = (uint?)reader.ReadUInt32();
              obj.LotId = __value;
              break;
            }
          case 3:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoRequest();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // UpgradeLevel is read as a boolean flag; since the writer emits it only when true,
              // its presence on the wire means true.
              var __value = reader.ReadBoolean();
              obj.UpgradeLevel = __value;
              break;
            }
          case 4:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoRequest();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadString();
              if (__value != null) {
                obj.BuildingId = __value;
              }
              break;
            }
          case 5:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoRequest();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadUInt32();
              obj.BuildingType = __value;
              break;
            }
          case 6:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoRequest();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadString();
              if (__value != null) {
                obj.BaseId = __value;
              }
              break;
            }
          default:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoRequest();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              reader.SkipField();
              break;
            }
        }
      }
      // Guarantees a non-null request even when the stream held no fields.
      if (obj == null) {
        var __object = new ParcelBuildingUpdateProtoRequest();
        ProtoReader.NoteObject(__object, reader);
        obj = __object;
      }
      return obj;
    }
    /// <summary>
    /// Encodes the update response in field-number order. Scalars are skipped at their defaults
    /// (false, null, 0). Nested messages and list items are each framed as length-delimited
    /// sub-items. The two DateTime fields are written on every call.
    /// </summary>
    private static void Write(ParcelBuildingUpdateProtoResponse obj, ProtoWriter writer) {
      if (obj.GetType() != typeof(ParcelBuildingUpdateProtoResponse)) {
        TypeModel.ThrowUnexpectedSubtype(typeof(ParcelBuildingUpdateProtoResponse), obj.GetType());
      }
      {
        // False is omitted; the reader then leaves Success at its default.
        var fieldValue = obj.Success;
        if (fieldValue) {
          ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
          ProtoWriter.WriteBoolean(fieldValue, writer);
        }
      }
      {
        var fieldValue = obj.ErrorDetails;
        if (fieldValue != null) {
          ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
          ProtoWriter.WriteString(fieldValue, writer);
        }
      }
      {
        var fieldValue = obj.ErrorType;
        if (fieldValue != 0) {
          ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(fieldValue, writer);
        }
      }
      {
        // Field 4 is a single nested message. StartSubItem returns a token that EndSubItem uses to
        // finish the length prefix once the inner Write has emitted its bytes.
        var fieldValue = obj.UpdatedParcelBuilding;
        if (fieldValue != null) {
          ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
          var token = ProtoWriter.StartSubItem(fieldValue, writer);
          Write(fieldValue, writer);
          ProtoWriter.EndSubItem(token, writer);
        }
      }
      {
        var fieldValue = obj.UpdatedPlayerInventory;
        if (fieldValue != null) {
          // Each list element gets its own field-5 header rather than a packed block, which is the
          // layout the Read loop's TryReadFieldHeader expects. An empty list writes nothing, the
          // same as null, so the reader leaves the property untouched.
          foreach (var fieldItem in fieldValue) {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(fieldItem, writer);
            Write(fieldItem, writer);
            ProtoWriter.EndSubItem(token, writer);
          }
        }
      }
      {
        var fieldValue = obj.UpdatedCardInventory;
        if (fieldValue != null) {
          foreach (var fieldItem in fieldValue) {
            ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(fieldItem, writer);
            Write(fieldItem, writer);
            ProtoWriter.EndSubItem(token, writer);
          }
        }
      }
      {
        var fieldValue = obj.InventoryQueue;
        if (fieldValue != null) {
          foreach (var fieldItem in fieldValue) {
            ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(fieldItem, writer);
            Write(fieldItem, writer);
            ProtoWriter.EndSubItem(token, writer);
          }
        }
      }
      {
        // These two fields have no default check, so headers 8 and 9 appear in every encoded
        // response and the reader always overwrites both DateTime properties.
        var fieldValue = obj.UpdatedNextCitizenStartAt;
        ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
        BclHelpers.WriteDateTime(fieldValue, writer);
      }
      {
        var fieldValue = obj.UpdatedNextCitizenAvailableAt;
        ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
        BclHelpers.WriteDateTime(fieldValue, writer);
      }
      {
        // Same per-item framing as the other lists, under field 10.
        var fieldValue = obj.AlertIcons;
        if (fieldValue != null) {
          foreach (var fieldItem in fieldValue) {
            ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(fieldItem, writer);
            Write(fieldItem, writer);
            ProtoWriter.EndSubItem(token, writer);
          }
        }
      }
      {
        // A RequestUnitCharge of exactly 0 is omitted. Any other value, negatives included, is
        // written as eight bytes under field 50.
        var fieldValue = obj.RequestUnitCharge;
        if (fieldValue != 00.0) {
          ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
          ProtoWriter.WriteDouble(fieldValue, writer);
        }
      }
      {
        // A null CorrelationId is omitted; an empty one is still written.
        var fieldValue = obj.CorrelationId;
        if (fieldValue != null) {
          ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
          ProtoWriter.WriteString(fieldValue, writer);
        }
      }
      {
        // Written only when true, under field 52.
        var fieldValue = obj.PendingPushNotifications;
        if (fieldValue) {
          ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
          ProtoWriter.WriteBoolean(fieldValue, writer);
        }
      }
    }

    /// <summary>
    /// Decodes the update response. Its field layout matches the Write overload just above, not the
    /// create response read at the top.
    /// </summary>
    private static ParcelBuildingUpdateProtoResponse Read(ParcelBuildingUpdateProtoResponse obj, ProtoReader reader) {
      int fieldNumber;
      while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
        switch (fieldNumber) {
          case 1:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadBoolean();
              obj.Success = __value;
              break;
            }
          case 2:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadString();
              if (__value != null) {
                obj.ErrorDetails = __value;
              }
              break;
            }
          case 3:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadUInt32();
              obj.ErrorType = __value;
              break;
            }
          case 4:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // Here field 4 is the nested building. The inner Read merges into any existing
              // UpdatedParcelBuilding and is bounded by the sub-item markers.
              var __value = obj.UpdatedParcelBuilding;
              var __subtype = ProtoReader.StartSubItem(reader);
              var __current = Read(__value, reader);
              ProtoReader.EndSubItem(__subtype, reader);
              if (__current != null) {
                obj.UpdatedParcelBuilding = __current;
              }
              break;
            }
          case 5:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // Same repeated-field handling as the create response: items are appended to an
              // existing list, and a new list is assigned only when none existed.
              var __value = obj.UpdatedPlayerInventory;
              var __current = __value;
              if (__value == null) {
                __value = new List<ResourceProto>();
              }
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                var __item = Read((ResourceProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<ResourceProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              // An existing list reference leaves __current null, so the property keeps its
              // original list, which now holds the appended items.
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.UpdatedPlayerInventory = __current;
              }
              break;
            }
          case 6:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = obj.UpdatedCardInventory;
              var __current = __value;
              if (__value == null) {
                __value = new List<CardProto>();
              }
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                var __item = Read((CardProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<CardProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.UpdatedCardInventory = __current;
              }
              break;
            }
          case 7:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = obj.InventoryQueue;
              var __current = __value;
              if (__value == null) {
                __value = new List<TransactionProto>();
              }
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                var __item = Read((TransactionProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<TransactionProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.InventoryQueue = __current;
              }
              break;
            }
          case 8:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // Each occurrence of field 8 overwrites the previous value.
              var __value = BclHelpers.ReadDateTime(reader);
              obj.UpdatedNextCitizenStartAt = __value;
              break;
            }
          case 9:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = BclHelpers.ReadDateTime(reader);
              obj.UpdatedNextCitizenAvailableAt = __value;
              break;
            }
          case 10:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = obj.AlertIcons;
              var __current = __value;
              if (__value == null) {
                __value = new List<AlertIconProto>();
              }
              var __number = reader.FieldNumber;
              do {
                var __subtype = ProtoReader.StartSubItem(reader);
                var __item = Read((AlertIconProto)null, reader);
                ProtoReader.EndSubItem(__subtype, reader);
                ((ICollection<AlertIconProto>)__value).Add(__item);
              } while (reader.TryReadFieldHeader(__number));
              __current = __current == __value ? null : __value;
              if (__current != null) {
                obj.AlertIcons = __current;
              }
              break;
            }
          case 50:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadDouble();
              obj.RequestUnitCharge = __value;
              break;
            }
          case 51:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadString();
              if (__value != null) {
                obj.CorrelationId = __value;
              }
              break;
            }
          case 52:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              var __value = reader.ReadBoolean();
              obj.PendingPushNotifications = __value;
              break;
            }
          default:
            {
              if (obj == null) {
                var __object = new ParcelBuildingUpdateProtoResponse();
                ProtoReader.NoteObject(__object, reader);
                obj = __object;
              }
              // Unknown fields are skipped, but the object is still created first.
              reader.SkipField();
              break;
            }
        }
      }
      // Guarantees a non-null response even for an empty stream.
      if (obj == null) {
        var __object = new ParcelBuildingUpdateProtoResponse();
        ProtoReader.NoteObject(__object, reader);
        obj = __object;
      }
      return obj;
    }
  }
}
