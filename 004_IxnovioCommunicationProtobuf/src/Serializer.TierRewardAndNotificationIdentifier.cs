#pragma warning disable CS1591, CS0612, CS3021
namespace Ixnovio.Communication.Protobuf {
  
  public sealed partial class Serializer : ProtoBuf.Meta.TypeModel {
    
    /// <summary>
    /// Serializes a tier-reward collection response. Default values produce no bytes, so a response
    /// with Success false, null strings, ErrorType 0, null lists and a zero charge writes nothing
    /// and reads back as a fresh default instance.
    /// </summary>
    private static void Write(CollectTierRewardProtoResponse obj, ProtoBuf.ProtoWriter writer) {
      // Only the exact type is accepted, and a subclass instance throws. This overload writes just
      // the fields listed here, so anything a subtype adds would not reach the wire.
      if((object)obj.GetType() != (object)typeof(CollectTierRewardProtoResponse)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(CollectTierRewardProtoResponse), obj.GetType());
      {bool value = obj.Success;
        // A false Success is left off the wire. A reader that sees no field 1 keeps the default
        // false, so both sides agree without the byte.
        if (value) {
          // Writes field 1 as a varint: tag (1 << 3) | 0 = 0x08, followed by 0x01 for true.
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
      {string value = obj.ErrorDetails;
        // Only null is omitted. An empty string is not null and is written as a zero-length field.
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {uint value = obj.ErrorType;
        // Worked example: ErrorType 7 produces tag (3 << 3) | 0 = 0x18 and then the varint byte
        // 0x07, while ErrorType 0 produces nothing.
        if (value != 0) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteUInt32(value, writer);
        } else {} }
      {System.Collections.Generic.IEnumerable<ResourceProto> value = obj.UpdatedPlayerInventory;
        // A null list writes nothing, and an empty list also writes nothing because the loop never
        // runs. A reader cannot tell the two apart and leaves the property as it was.
        if (value != null) {
          // Items are not packed. Each one gets its own field-4 header, tag (4 << 3) | 2 = 0x22,
          // and its own length prefix, in enumeration order.
          using (var enumerator = value.GetEnumerator()) { while(enumerator.MoveNext()) {ResourceProto item = enumerator.Current;
            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
            // StartSubItem opens a length-delimited region for the nested message, and EndSubItem
            // closes it once the item's bytes are known. The token ties the two calls together, so
            // they must stay in this order around the nested Write.
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object)item, writer);
            // Overload resolution picks the Write for ResourceProto from the static type of item.
            Write(item, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
          }
          } } }
      {System.Collections.Generic.IEnumerable<CardProto> value = obj.UpdatedCardInventory;
        if (value != null) {
          using (var enumerator = value.GetEnumerator()) { while(enumerator.MoveNext()) {CardProto item = enumerator.Current;
            // Uses the same per-item pattern as field 4, with tag (5 << 3) | 2 = 0x2A before each
            // card.
            ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object)item, writer);
            Write(item, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
          }
          } } }
      {System.Collections.Generic.IEnumerable<TransactionProto> value = obj.InventoryQueue;
        if (value != null) {
          using (var enumerator = value.GetEnumerator()) { while(enumerator.MoveNext()) {TransactionProto item = enumerator.Current;
            // Transactions go out as field 6, one header and one length prefix per item, in the
            // order the InventoryQueue enumerator yields them.
            ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object)item, writer);
            Write(item, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
          }
          } } }
      {System.Collections.Generic.List<UpdatedAchievementProto> value = obj.UpdatedAchievements;
        if (value != null) {
          // UpdatedAchievements is declared as a concrete List, so its enumerator is used
          // directly. Changing the list while this loop runs makes MoveNext throw.
          using (var enumerator = value.GetEnumerator()) { while(enumerator.MoveNext()) {UpdatedAchievementProto item = enumerator.Current;
            ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object)item, writer);
            Write(item, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
          }
          } } }
      {System.Collections.Generic.IEnumerable<AlertIconProto> value = obj.AlertIcons;
        if (value != null) {
          using (var enumerator = value.GetEnumerator()) { while(enumerator.MoveNext()) {AlertIconProto item = enumerator.Current;
            // Alert icons follow as field 8, tag (8 << 3) | 2 = 0x42 per item.
            ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object)item, writer);
            Write(item, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
          }
          } } }
      {double value = obj.RequestUnitCharge;
        // The charge is skipped only when it compares equal to zero, so 0.0 and -0.0 are both
        // omitted. NaN compares unequal to zero and is written.
        if (value != 0) {
          // Writes field 50 as Fixed64. The tag (50 << 3) | 1 = 401 takes two varint bytes, 0x91
          // 0x03, followed by the eight little-endian bytes of the double.
          ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
          ProtoBuf.ProtoWriter.WriteDouble(value, writer);
        } else {} }
      {string value = obj.CorrelationId;
        if (value != null) {
          // Field 51 has tag (51 << 3) | 2 = 410, encoded as 0x9A 0x03, then the length and UTF-8
          // bytes of the id.
          ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {bool value = obj.PendingPushNotifications;
        // Field 52 is written only when true. Its tag (52 << 3) | 0 = 416 encodes as 0xA0 0x03.
        if (value) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
    }
    
    /// <summary>
    /// Builds a tier-reward collection response, or merges into the one passed in. With a non-null
    /// obj, absent fields keep their values, scalars present are overwritten, and repeated fields
    /// append to the list the property already holds. The loop ends when ReadFieldHeader returns
    /// zero or less at the end of the current message.
    /// </summary>
    private static CollectTierRewardProtoResponse Read(CollectTierRewardProtoResponse obj, ProtoBuf.ProtoReader reader) {
      int num;
      while((num = reader.ReadFieldHeader()) > 0) { switch (num) {
          case 1: {
            // The instance is created only when the first field arrives. NoteObject registers it
            // with the reader right after construction, before any field is assigned.
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // If field 1 appears more than once, the last value read wins.
            obj.Success = reader.ReadBoolean();
            break;
          }
          case 2: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            // A null result leaves any existing ErrorDetails in place rather than clearing it.
            if (value != null) {
              obj.ErrorDetails = value;
            } else {} }
            break;
          }
          case 3: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // Reads the varint back unchanged, so the byte 0x07 written for ErrorType 7 yields 7
            // again.
            obj.ErrorType = reader.ReadUInt32();
            break;
          }
          case 4: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            // Starts from the list the property already holds. Items from a pre-filled obj, or
            // from an earlier run of field 4 in the same message, are therefore kept and new ones
            // are appended.
            System.Collections.Generic.IEnumerable<ResourceProto> value = obj.UpdatedPlayerInventory;
            System.Collections.Generic.IEnumerable<ResourceProto> original = value;
            // A non-null existing value must be an ICollection<ResourceProto> that allows Add,
            // because each item is added through that interface below. When the property is null,
            // a new List is filled and assigned afterwards.
            if (value == null) {value = new System.Collections.Generic.List<ResourceProto>();}
            // Remembers the field number so the do-while can keep consuming consecutive field-4
            // entries without going back through the outer switch.
            int fieldNumber = reader.FieldNumber;
            // StartSubItem limits the reader to one item's bytes, Read fills a new ResourceProto
            // from them, and EndSubItem moves past the item. These three calls must stay paired in
            // this order.
            do { ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
            ResourceProto item = Read((ResourceProto)null, reader);
            ProtoBuf.ProtoReader.EndSubItem(token, reader);
            ((System.Collections.Generic.ICollection<ResourceProto>)value).Add(item);
            } while (reader.TryReadFieldHeader(fieldNumber));
            // Assigns back only when a new list was created. Example: A and B under field 4, then
            // field 1, then C under field 4. The first pass creates a list holding A and B and
            // assigns it. The second pass finds that list, appends C in place and skips the
            // assignment, leaving A, B, C.
            original = (object)original == (object)value ? null : value;
            if (original != null)
            {
              obj.UpdatedPlayerInventory = original;
            } }
            break;
          }
          case 5: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            // Cards on field 5 follow the same merge pattern as field 4. An existing value must
            // accept Add through ICollection<CardProto>.
            System.Collections.Generic.IEnumerable<CardProto> value = obj.UpdatedCardInventory;
            System.Collections.Generic.IEnumerable<CardProto> original = value;
            if (value == null) {value = new System.Collections.Generic.List<CardProto>();}
            int fieldNumber = reader.FieldNumber;
            do { ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
            CardProto item = Read((CardProto)null, reader);
            ProtoBuf.ProtoReader.EndSubItem(token, reader);
            ((System.Collections.Generic.ICollection<CardProto>)value).Add(item);
            } while (reader.TryReadFieldHeader(fieldNumber));
            original = (object)original == (object)value ? null : value;
            if (original != null)
            {
              obj.UpdatedCardInventory = original;
            } }
            break;
          }
          case 6: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            // Transactions on field 6 merge into any queue the object already holds, in wire
            // order.
            System.Collections.Generic.IEnumerable<TransactionProto> value = obj.InventoryQueue;
            System.Collections.Generic.IEnumerable<TransactionProto> original = value;
            if (value == null) {value = new System.Collections.Generic.List<TransactionProto>();}
            int fieldNumber = reader.FieldNumber;
            do { ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
            TransactionProto item = Read((TransactionProto)null, reader);
            ProtoBuf.ProtoReader.EndSubItem(token, reader);
            ((System.Collections.Generic.ICollection<TransactionProto>)value).Add(item);
            } while (reader.TryReadFieldHeader(fieldNumber));
            original = (object)original == (object)value ? null : value;
            if (original != null)
            {
              obj.InventoryQueue = original;
            } }
            break;
          }
          case 7: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            // The property is typed as List, so items are added directly, without the interface
            // cast the other repeated fields need.
            System.Collections.Generic.List<UpdatedAchievementProto> value = obj.UpdatedAchievements;
            System.Collections.Generic.List<UpdatedAchievementProto> original = value;
            if (value == null) {value = new System.Collections.Generic.List<UpdatedAchievementProto>();}
            int fieldNumber = reader.FieldNumber;
            do { ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
            UpdatedAchievementProto item = Read((UpdatedAchievementProto)null, reader);
            ProtoBuf.ProtoReader.EndSubItem(token, reader);
            value.Add(item);
            } while (reader.TryReadFieldHeader(fieldNumber));
            // When the property already held a list, the achievements were appended to it in place
            // and no assignment is needed.
            original = (object)original == (object)value ? null : value;
            if (original != null)
            {
              obj.UpdatedAchievements = original;
            } }
            break;
          }
          case 8: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            // Alert icons on field 8 use the same append-or-create logic as the other repeated
            // fields.
            System.Collections.Generic.IEnumerable<AlertIconProto> value = obj.AlertIcons;
            System.Collections.Generic.IEnumerable<AlertIconProto> original = value;
            if (value == null) {value = new System.Collections.Generic.List<AlertIconProto>();}
            int fieldNumber = reader.FieldNumber;
            do { ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
            AlertIconProto item = Read((AlertIconProto)null, reader);
            ProtoBuf.ProtoReader.EndSubItem(token, reader);
            ((System.Collections.Generic.ICollection<AlertIconProto>)value).Add(item);
            } while (reader.TryReadFieldHeader(fieldNumber));
            original = (object)original == (object)value ? null : value;
            if (original != null)
            {
              obj.AlertIcons = original;
            } }
            break;
          }
          case 50: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // Reads eight bytes as a double. If field 50 appears several times, the last one
            // stays.
            obj.RequestUnitCharge = reader.ReadDouble();
            break;
          }
          case 51: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            if (value != null) {
              // Like ErrorDetails, a null result keeps whatever CorrelationId was already set.
              obj.CorrelationId = value;
            } else {} }
            break;
          }
          case 52: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // If field 52 repeats, the last value stays. An absent field 52 leaves the flag at its
            // current value.
            obj.PendingPushNotifications = reader.ReadBoolean();
            break;
          }
          // Unknown field numbers are skipped whatever their wire type, so messages that carry
          // extra fields still read. The object is still created first, so a message holding only
          // unknown fields yields an instance.
          default: {
            if ((object)obj == null) {
              var created = new CollectTierRewardProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // SkipField uses the wire type from the header just read to work out how many bytes to
            // pass over.
            reader.SkipField();
            break;
          }
      } }
      // Reached with obj still null only when the message had no fields at all. An empty
      // sub-message or stream therefore returns a new default instance, and the method never
      // returns null.
      if ((object)obj == null) {
        var created = new CollectTierRewardProtoResponse();
        ProtoBuf.ProtoReader.NoteObject(created, reader);
        obj = created;
      }
      return obj;
    }
    
    /// <summary>
    /// Serializes the add request, whose only field, number 1, carries the identifier. A null
    /// identifier leaves the message empty.
    /// </summary>
    private static void Write(AddNotificationIdentifierProtoRequest obj, ProtoBuf.ProtoWriter writer) {
      if((object)obj.GetType() != (object)typeof(AddNotificationIdentifierProtoRequest)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(AddNotificationIdentifierProtoRequest), obj.GetType());
      {string value = obj.NotificationIdentifier;
        if (value != null) {
          // Tag (1 << 3) | 2 = 0x0A, then the string length and its UTF-8 bytes.
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
    }
    
    /// <summary>
    /// Reads the add request. If field 1 is absent, the identifier keeps its prior value, which for
    /// a new instance is its initial value.
    /// </summary>
    private static AddNotificationIdentifierProtoRequest Read(AddNotificationIdentifierProtoRequest obj, ProtoBuf.ProtoReader reader) {
      int num;
      while((num = reader.ReadFieldHeader()) > 0) { switch (num) {
          case 1: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoRequest();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            if (value != null) {
              // A later field-1 entry overwrites an earlier one, and a null result keeps the
              // previous identifier.
              obj.NotificationIdentifier = value;
            } else {} }
            break;
          }
          default: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoRequest();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // Unknown fields are skipped, so a request carrying extra fields still yields its
            // identifier.
            reader.SkipField();
            break;
          }
      } }
      // An empty message still produces a non-null request.
      if ((object)obj == null) {
        var created = new AddNotificationIdentifierProtoRequest();
        ProtoBuf.ProtoReader.NoteObject(created, reader);
        obj = created;
      }
      return obj;
    }
    
    /// <summary>
    /// Writes the add response: result fields 1 to 3, then the shared 50 to 52 fields, each only
    /// when not default. Nothing is written between field 3 and field 50.
    /// </summary>
    private static void Write(AddNotificationIdentifierProtoResponse obj, ProtoBuf.ProtoWriter writer) {
      if((object)obj.GetType() != (object)typeof(AddNotificationIdentifierProtoResponse)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(AddNotificationIdentifierProtoResponse), obj.GetType());
      {bool value = obj.Success;
        if (value) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
      {string value = obj.ErrorDetails;
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {uint value = obj.ErrorType;
        // ErrorType 0 is omitted and reads back as the default, so a reader cannot tell it apart
        // from an absent field.
        if (value != 0) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteUInt32(value, writer);
        } else {} }
      {double value = obj.RequestUnitCharge;
        // As with the tier-reward response, only a charge that compares equal to zero is skipped.
        if (value != 0) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
          ProtoBuf.ProtoWriter.WriteDouble(value, writer);
        } else {} }
      {string value = obj.CorrelationId;
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {bool value = obj.PendingPushNotifications;
        if (value) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
    }
    
    /// <summary>
    /// Accepts the fields the Write above emits, in any order, keeping the last value of each
    /// repeated scalar and skipping anything unknown.
    /// </summary>
    private static AddNotificationIdentifierProtoResponse Read(AddNotificationIdentifierProtoResponse obj, ProtoBuf.ProtoReader reader) {
      int num;
      while((num = reader.ReadFieldHeader()) > 0) { switch (num) {
          case 1: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // Success stays false unless a field 1 with a true value arrives, or obj already had
            // it set.
            obj.Success = reader.ReadBoolean();
            break;
          }
          case 2: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            if (value != null) {
              obj.ErrorDetails = value;
            } else {} }
            break;
          }
          case 3: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            obj.ErrorType = reader.ReadUInt32();
            break;
          }
          case 50: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // Fixed64 double for field 50, matching the eight-byte form written by the response
            // Writes.
            obj.RequestUnitCharge = reader.ReadDouble();
            break;
          }
          case 51: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            if (value != null) {
              // CorrelationId is set only from a non-null string, so merging into an existing
              // response never clears it.
              obj.CorrelationId = value;
            } else {} }
            break;
          }
          case 52: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            obj.PendingPushNotifications = reader.ReadBoolean();
            break;
          }
          default: {
            if ((object)obj == null) {
              var created = new AddNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            reader.SkipField();
            break;
          }
      } }
      // Guarantees a non-null result even for a zero-length message.
      if ((object)obj == null) {
        var created = new AddNotificationIdentifierProtoResponse();
        ProtoBuf.ProtoReader.NoteObject(created, reader);
        obj = created;
      }
      return obj;
    }
    
    /// <summary>
    /// The remove request stores its string in NotificationId but writes it to field 1 exactly as
    /// the add request writes NotificationIdentifier. The same string gives identical bytes in both
    /// messages.
    /// </summary>
    private static void Write(RemoveNotificationIdentifierProtoRequest obj, ProtoBuf.ProtoWriter writer) {
      if((object)obj.GetType() != (object)typeof(RemoveNotificationIdentifierProtoRequest)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(RemoveNotificationIdentifierProtoRequest), obj.GetType());
      {string value = obj.NotificationId;
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
    }
    
    /// <summary>
    /// Reads the remove request. Field 1 fills NotificationId, and everything else is skipped.
    /// </summary>
    private static RemoveNotificationIdentifierProtoRequest Read(RemoveNotificationIdentifierProtoRequest obj, ProtoBuf.ProtoReader reader) {
      int num;
      while((num = reader.ReadFieldHeader()) > 0) { switch (num) {
          case 1: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoRequest();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            if (value != null) {
              // A repeated field 1 leaves the last non-null string.
              obj.NotificationId = value;
            } else {} }
            break;
          }
          default: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoRequest();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            reader.SkipField();
            break;
          }
      } }
      // A request with no fields still comes back as an instance whose NotificationId holds its
      // initial value.
      if ((object)obj == null) {
        var created = new RemoveNotificationIdentifierProtoRequest();
        ProtoBuf.ProtoReader.NoteObject(created, reader);
        obj = created;
      }
      return obj;
    }
    
    /// <summary>
    /// Uses the same layout as the add response: fields 1 to 3 for the result and 50 to 52 for the
    /// shared trailer.
    /// </summary>
    private static void Write(RemoveNotificationIdentifierProtoResponse obj, ProtoBuf.ProtoWriter writer) {
      if((object)obj.GetType() != (object)typeof(RemoveNotificationIdentifierProtoResponse)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(RemoveNotificationIdentifierProtoResponse), obj.GetType());
      {bool value = obj.Success;
        if (value) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
      {string value = obj.ErrorDetails;
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {uint value = obj.ErrorType;
        if (value != 0) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteUInt32(value, writer);
        } else {} }
      {double value = obj.RequestUnitCharge;
        // Zero and negative zero are omitted, and any other value, NaN included, is written as
        // Fixed64.
        if (value != 0) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
          ProtoBuf.ProtoWriter.WriteDouble(value, writer);
        } else {} }
      {string value = obj.CorrelationId;
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {bool value = obj.PendingPushNotifications;
        if (value) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
    }
    
    /// <summary>
    /// Mirrors the response Write in any field order. Skipped and absent fields keep the current
    /// values of obj or the defaults of a new instance.
    /// </summary>
    private static RemoveNotificationIdentifierProtoResponse Read(RemoveNotificationIdentifierProtoResponse obj, ProtoBuf.ProtoReader reader) {
      int num;
      while((num = reader.ReadFieldHeader()) > 0) { switch (num) {
          case 1: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            obj.Success = reader.ReadBoolean();
            break;
          }
          case 2: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            if (value != null) {
              obj.ErrorDetails = value;
            } else {} }
            break;
          }
          case 3: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            obj.ErrorType = reader.ReadUInt32();
            break;
          }
          case 50: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // A field-50 entry overwrites any charge already on obj.
            obj.RequestUnitCharge = reader.ReadDouble();
            break;
          }
          case 51: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            {
            string value = reader.ReadString();
            if (value != null) {
              obj.CorrelationId = value;
            } else {} }
            break;
          }
          case 52: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // Field 52 sets the flag from the varint read here.
            obj.PendingPushNotifications = reader.ReadBoolean();
            break;
          }
          default: {
            if ((object)obj == null) {
              var created = new RemoveNotificationIdentifierProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(created, reader);
              obj = created;
            }
            // Unknown numbers are skipped, so fields added later on the sending side do not break
            // this read.
            reader.SkipField();
            break;
          }
      } }
      // An empty message gives a fresh instance, so the caller always receives an object.
      if ((object)obj == null) {
        var created = new RemoveNotificationIdentifierProtoResponse();
        ProtoBuf.ProtoReader.NoteObject(created, reader);
        obj = created;
      }
      return obj;
    }
    
    /// <summary>
    /// Serializes the pending-push retrieval response: result fields 1 to 3, two lists of
    /// NotificationDataProto under fields 4 and 5, then the shared 50 to 52 fields.
    /// </summary>
    private static void Write(RetrievePendingPushNotificationsProtoResponse obj, ProtoBuf.ProtoWriter writer) {
      if((object)obj.GetType() != (object)typeof(RetrievePendingPushNotificationsProtoResponse)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(RetrievePendingPushNotificationsProtoResponse), obj.GetType());
      {bool value = obj.Success;
        if (value) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
      {string value = obj.ErrorDetails;
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {uint value = obj.ErrorType;
        if (value != 0) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteUInt32(value, writer);
        } else {} }
      {System.Collections.Generic.List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> value = obj.BaseNotifications;
        if (value != null) {
          // The declared NotificationDataProto type of item selects the Write overload for that
          // nested type.
          using (var enumerator = value.GetEnumerator()) { while(enumerator.MoveNext()) {Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto item = enumerator.Current;
            // Each base notification gets its own tag (4 << 3) | 2 = 0x22 and length prefix.
            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object)item, writer);
            Write(item, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
          }
          } } }
      {System.Collections.Generic.List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> value = obj.OutpostNotifications;
        // Outpost notifications are written after every base notification, so the two lists appear
        // as separate runs under tags 0x22 and 0x2A.
        if (value != null) {
          using (var enumerator = value.GetEnumerator()) { while(enumerator.MoveNext()) {Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto item = enumerator.Current;
            // A null or empty outpost list writes no field-5 entries at all.
            ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object)item, writer);
            Write(item, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
          }
          } } }
      {double value = obj.RequestUnitCharge;
        // The charge follows both lists, keeping field numbers in ascending order.
        if (value != 0) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
          ProtoBuf.ProtoWriter.WriteDouble(value, writer);
        } else {} }
      {string value = obj.CorrelationId;
        // The correlation id is omitted only when null. An empty id is still written as a
        // zero-length field 51.
        if (value != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(value, writer);
        } else {} }
      {bool value = obj.PendingPushNotifications;
        // The pending-push flag on this response is written only when true, under field 52 like
        // the other responses.
        if (value) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteBoolean(value, writer);
        } else {} }
    }
  }
}

#pragma warning restore CS1591, CS0612, CS3021
