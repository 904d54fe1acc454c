/*
 * Converts six message types to and from the protobuf wire format through protobuf-net's
 * ProtoWriter and ProtoReader: a matchmaking-opponent response, a list of troop type numbers, a
 * troop removal with a timestamp, five double buffs, a barracks update response and an achievement
 * update. Each type has a Write and Read pair keyed by the same field numbers, so a number changed
 * on one side must change on the other. Nested lists call the matching Write and Read overloads
 * for ResourceProto, CardProto and TransactionProto, each wrapped in a length-prefixed sub-item.
 * Write leaves out values equal to their default (false, 0, null). Read creates its object when
 * the first field arrives, merges into an instance passed in, and skips unknown field numbers.
 */
using System;
using System.Collections.Generic;
namespace Ixnovio.Communication.Protobuf
{
  public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
  {
    /// <summary>
    /// Writes each non-default property as a tagged field, so a reader only sees an omitted value
    /// as whatever the target instance already holds. Fields 1 to 11 form the body and 51 and 52 a
    /// trailer. Numbers above 15 need a two-byte tag: field 51 as a string gives (51&lt;&lt;3)|2 =
    /// 410, encoded as 0x9A 0x03.
    /// </summary>
    private static void Write(MatchmakingOpponentResponse obj, global::ProtoBuf.ProtoWriter writer)
    {
      // The exact-type check rejects derived instances, whose extra data these fields cannot
      // carry; ThrowUnexpectedSubtype raises instead of writing a partial message. A null obj
      // already fails at GetType with a NullReferenceException.
      if(obj.GetType()!= typeof(MatchmakingOpponentResponse)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(MatchmakingOpponentResponse), obj.GetType());
      bool __flag1 = obj.Success;
      if(__flag1)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(__flag1, writer);
      }
      {
        // Only null is skipped; an empty string is still written, as a field-2 header with a
        // length of 0.
        string __value1 = obj.ErrorDetails;
        if(__value1 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__value1, writer);
        }
      }
      // Unsigned varint: an ErrorType of 300 goes out as tag 0x18, which is (3<<3)|0, followed by
      // 0xAC 0x02, while 0 writes nothing at all.
      uint __flag2 = obj.ErrorType;
      if(__flag2 != (uint) 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(__flag2, writer);
      }
      // A double always takes 8 bytes under Fixed64, whatever its size. -0.0 compares equal to 0
      // and is left out, while NaN compares unequal and is written.
      double __flag3 = obj.RequestUnitCharge;
      if(__flag3 != 0) // note the use of "!=" for floats/doubles
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(__flag3, writer);
      }
      {
        // The repeated message field is unpacked, so every element gets its own field-5 header;
        // three resources produce three header, length and body records. A null collection and an
        // empty one both write nothing, so a reader cannot tell them apart.
        IEnumerable<ResourceProto> __pseudotuple1 = obj.UpdatedPlayerInventory;
        if(__pseudotuple1 != null)
        {
          foreach(ResourceProto __value1 in __pseudotuple1)
          {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
            // StartSubItem reserves a length prefix and EndSubItem fills it from the bytes written
            // in between, so every token opened must be closed in the same order. Write(__value1,
            // writer) resolves by overload to the ResourceProto writer.
            global::ProtoBuf.SubItemToken __token = global::ProtoBuf.ProtoWriter.StartSubItem(__value1, writer);
            Write(__value1,writer);
            global::ProtoBuf.ProtoWriter.EndSubItem(__token, writer);
          }}}
      {
        IEnumerable<CardProto> __pseudotuple2 = obj.UpdatedCardInventory;
        if(__pseudotuple2 != null)
        {
          foreach(CardProto __value1 in __pseudotuple2)
          {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.SubItemToken __token = global::ProtoBuf.ProtoWriter.StartSubItem(__value1, writer);
            Write(__value1,writer);
            global::ProtoBuf.ProtoWriter.EndSubItem(__token, writer);
          }}}
      {
        IEnumerable<TransactionProto> __pseudotuple3 = obj.InventoryQueue;
        if(__pseudotuple3 != null)
        {
          foreach(TransactionProto __value1 in __pseudotuple3)
          {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.SubItemToken __token = global::ProtoBuf.ProtoWriter.StartSubItem(__value1, writer);
            Write(__value1,writer);
            global::ProtoBuf.ProtoWriter.EndSubItem(__token, writer);
          }}}
      {
        string __value1 = obj.Location;
        if(__value1 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__value1, writer);
        }
      }
      uint __flag4 = obj.ParcelID;
      if(__flag4 != (uint) 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(__flag4, writer);
      }
      {
        string __value1 = obj.BaseName;
        if(__value1 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__value1, writer);
        }
      }
      {
        string __value1 = obj.BaseId;
        if(__value1 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__value1, writer);
        }
      }
      {
        // CorrelationId and PendingPushNotifications use 51 and 52 here and in
        // UpdateTroopInBarracksProtoResponse, so both types agree on these trailer numbers.
        string __value1 = obj.CorrelationId;
        if(__value1 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__value1, writer);
        }
      }
      bool __flag5 = obj.PendingPushNotifications;
      if(__flag5)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(__flag5, writer);
      }
    }
    /// <summary>
    /// Reads until ReadFieldHeader returns 0, which marks the end of the message or of the
    /// enclosing sub-item. With obj passed in, fields merge into it: a scalar present in the stream
    /// overwrites, an absent one keeps its prior value, and list items are appended. A repeated
    /// scalar field ends with its last value, since each occurrence reassigns.
    /// </summary>
    private static MatchmakingOpponentResponse Read(MatchmakingOpponentResponse obj, global::ProtoBuf.ProtoReader reader)
    {
      int num;
      while((num = reader.ReadFieldHeader()) > 0)
        switch(num) {
          case 1:
          // Creation sits in every case, default included, so the object exists before any
          // property is set, whichever field arrives first; NoteObject registers the new instance
          // with the reader.
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.Success = reader.ReadBoolean();
          break;
          case 2:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.ErrorDetails = reader.ReadString();
          break;
          case 3:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.ErrorType = reader.ReadUInt32();
          break;
          case 4:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.RequestUnitCharge = reader.ReadDouble();
          break;
          case 5:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          {
            // The original collection is kept in a second variable so the code can tell afterwards
            // whether it had to create a List. Items go into whatever collection the property
            // already holds.
            IEnumerable<ResourceProto> __pseudotuple1 = obj.UpdatedPlayerInventory, __pseudotuple1_trgt0 = __pseudotuple1;
            if(__pseudotuple1 == null) __pseudotuple1 = new List<ResourceProto>();
            
            // All consecutive records with this field number are read in one pass.
            // TryReadFieldHeader consumes the next header only when it matches; otherwise it
            // leaves that header for the outer loop. If field 5 appears again after other fields,
            // this case runs again and appends to the collection already assigned.
            int __pseudo1_fieldNumber = reader.FieldNumber;            
            do
            {
              // Each element is length-prefixed: StartSubItem limits reading to that length, so
              // the nested Read stops at the element's end, and EndSubItem moves past it.
              // default(ResourceProto) is null, so each element is a fresh instance.
              global::ProtoBuf.SubItemToken __token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              ResourceProto __item = Read(default(ResourceProto), reader);
              global::ProtoBuf.ProtoReader.EndSubItem(__token, reader);
              ((ICollection<ResourceProto>)__pseudotuple1).Add(__item);
            }
            while(reader.TryReadFieldHeader(__pseudo1_fieldNumber));
            // The property is assigned only when a new List was created because it was null. A
            // reused collection already holds the new items, so it is not reassigned.
            __pseudotuple1_trgt0 = (__pseudotuple1 == __pseudotuple1_trgt0) ? null : __pseudotuple1;
            if(__pseudotuple1_trgt0 != null) obj.UpdatedPlayerInventory = __pseudotuple1;
          }
          break;
          case 6:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          {
            IEnumerable<CardProto> __pseudotuple2 = obj.UpdatedCardInventory, __pseudotuple2_trgt0 = __pseudotuple2;
            if(__pseudotuple2 == null) __pseudotuple2 = new List<CardProto>();
            
            int __pseudo2_fieldNumber = reader.FieldNumber;            
            do
            {
              global::ProtoBuf.SubItemToken __token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              CardProto __item = Read(default(CardProto), reader);
              global::ProtoBuf.ProtoReader.EndSubItem(__token, reader);
              ((ICollection<CardProto>)__pseudotuple2).Add(__item);
            }
            while(reader.TryReadFieldHeader(__pseudo2_fieldNumber));
            // As for field 5: the list is assigned only if it was newly created.
            __pseudotuple2_trgt0 = (__pseudotuple2 == __pseudotuple2_trgt0) ? null : __pseudotuple2;
            if(__pseudotuple2_trgt0 != null) obj.UpdatedCardInventory = __pseudotuple2;
          }
          break;
          case 7:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          {
            IEnumerable<TransactionProto> __pseudotuple3 = obj.InventoryQueue, __pseudotuple3_trgt0 = __pseudotuple3;
            if(__pseudotuple3 == null) __pseudotuple3 = new List<TransactionProto>();
            
            int __pseudo3_fieldNumber = reader.FieldNumber;            
            do
            {
              global::ProtoBuf.SubItemToken __token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              TransactionProto __item = Read(default(TransactionProto), reader);
              global::ProtoBuf.ProtoReader.EndSubItem(__token, reader);
              ((ICollection<TransactionProto>)__pseudotuple3).Add(__item);
            }
            while(reader.TryReadFieldHeader(__pseudo3_fieldNumber));
            // As above: the property is set only when the collection did not exist beforehand.
            __pseudotuple3_trgt0 = (__pseudotuple3 == __pseudotuple3_trgt0) ? null : __pseudotuple3;
            if(__pseudotuple3_trgt0 != null) obj.InventoryQueue = __pseudotuple3;
          }
          break;
          case 8:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.Location = reader.ReadString();
          break;
          case 9:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.ParcelID = reader.ReadUInt32();
          break;
          case 10:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.BaseName = reader.ReadString();
          break;
          case 11:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.BaseId = reader.ReadString();
          break;
          case 51:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.CorrelationId = reader.ReadString();
          break;
          case 52:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          obj.PendingPushNotifications = reader.ReadBoolean();
          break;
          default:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
          // Field numbers not listed here are skipped according to their wire type, so such input
          // still decodes, but those values are discarded and not written back by Write.
          reader.SkipField();
          break;
        }
      // An empty message, or one whose every field was unknown but still created obj, returns a
      // new instance, so Read never returns null.
      if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new MatchmakingOpponentResponse(),reader);
      return obj;
    }
    /// <summary>
    /// TroopTypes is written as unpacked varints, each entry with its own field-1 header: [2, 5]
    /// becomes 0x08 0x02 0x08 0x05. A null or empty list writes nothing.
    /// </summary>
    private static void Write(AddTroopsProtoRequest obj, global::ProtoBuf.ProtoWriter writer)
    {
      if(obj.GetType()!= typeof(AddTroopsProtoRequest)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(AddTroopsProtoRequest), obj.GetType());
      {
        List<uint> __value1 = obj.TroopTypes;
        if(__value1 != null)
        {
          // Duplicates and order are kept as they are; the list is written entry by entry with no
          // sorting or deduplication.
          foreach(uint troopType in __value1)
          {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteUInt32(troopType, writer);
          }
        }
      }
    }
    /// <summary>
    /// Read accepts field 1 in two encodings, so input from either form decodes to the same list,
    /// and entries are appended to any list already on obj.
    /// </summary>
    private static AddTroopsProtoRequest Read(AddTroopsProtoRequest obj, global::ProtoBuf.ProtoReader reader)
    {
      int num;
      while((num = reader.ReadFieldHeader()) > 0)
        switch(num) {
          case 1:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new AddTroopsProtoRequest(),reader);
          {
            List<uint> __pseudotuple1 = obj.TroopTypes, __pseudotuple1_trgt0 = __pseudotuple1;
            if(__pseudotuple1 == null) __pseudotuple1 = new List<uint>();
            
            // A Variant wire type means the unpacked form, one header per value, read as a run of
            // consecutive field-1 headers like the message lists above.
            if(reader.WireType != global::ProtoBuf.WireType.String)
              {
              int __pseudo1_fieldNumber = reader.FieldNumber;            
              do
              {
                __pseudotuple1.Add(reader.ReadUInt32());
              }
              while(reader.TryReadFieldHeader(__pseudo1_fieldNumber));
            }
            else
            {
              // The packed form is one length-delimited block of back-to-back varints, and
              // HasSubValue stays true while bytes remain in it. For example 0x0A 0x02 0x02 0x05,
              // which is tag (1<<3)|2, length 2, then values 2 and 5, yields [2, 5].
              global::ProtoBuf.SubItemToken __pseudo1_token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              while(global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, reader)) __pseudotuple1.Add(reader.ReadUInt32());
              global::ProtoBuf.ProtoReader.EndSubItem(__pseudo1_token, reader);
            }
            // The new List is stored on obj only when TroopTypes was null; an existing list
            // already received the values through Add.
            __pseudotuple1_trgt0 = (__pseudotuple1 == __pseudotuple1_trgt0) ? null : __pseudotuple1;
            if(__pseudotuple1_trgt0 != null) obj.TroopTypes = __pseudotuple1;
          }
          break;
          default:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new AddTroopsProtoRequest(),reader);
          reader.SkipField();
          break;
        }
      if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new AddTroopsProtoRequest(),reader);
      return obj;
    }
    /// <summary>
    /// AvailableAt is written in every case, because DateTime is a value type with no default check
    /// here. BclHelpers encodes it as a nested message, which is why the header uses the
    /// length-delimited String wire type. Id is left out when null.
    /// </summary>
    private static void Write(TrainingTroopRemoveProtoRequest obj, global::ProtoBuf.ProtoWriter writer)
    {
      if(obj.GetType()!= typeof(TrainingTroopRemoveProtoRequest)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(TrainingTroopRemoveProtoRequest), obj.GetType());
      {
        System.DateTime __pseudotuple2 = obj.AvailableAt;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
        global::ProtoBuf.BclHelpers.WriteDateTime(__pseudotuple2, writer);
      }
      {
        string __pseudotuple3 = obj.Id;
        if(__pseudotuple3 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__pseudotuple3, writer);
        }
      }
    }
    /// <summary>
    /// Fields may arrive in any order; an Id before AvailableAt is handled the same way, since each
    /// case only sets its own property.
    /// </summary>
    private static TrainingTroopRemoveProtoRequest Read(TrainingTroopRemoveProtoRequest obj, global::ProtoBuf.ProtoReader reader)
    {
      int num;
      while((num = reader.ReadFieldHeader()) > 0)
        switch(num) {
          case 1:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TrainingTroopRemoveProtoRequest(),reader);
          // The timestamp must be read back through BclHelpers too, because it is a nested message
          // and not a plain number; reading it as a varint would misparse the stream.
          obj.AvailableAt = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
          break;
          case 2:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TrainingTroopRemoveProtoRequest(),reader);
          obj.Id = reader.ReadString();
          break;
          default:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TrainingTroopRemoveProtoRequest(),reader);
          reader.SkipField();
          break;
        }
      if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TrainingTroopRemoveProtoRequest(),reader);
      return obj;
    }
    /// <summary>
    /// Five doubles in fields 1 to 5, all Fixed64, so each non-zero buff costs 9 bytes: AttackBuff
    /// 1.5 writes tag 0x09, which is (1&lt;&lt;3)|1, and then the eight little-endian bytes of 1.5.
    /// A buff of exactly 0 adds nothing, so an instance whose buffs are all zero serializes to zero
    /// bytes.
    /// </summary>
    private static void Write(TroopBuffProto obj, global::ProtoBuf.ProtoWriter writer)
    {
      if(obj.GetType()!= typeof(TroopBuffProto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(TroopBuffProto), obj.GetType());
      double __flag1 = obj.AttackBuff;
      if(__flag1 != 0) // note the use of "!=" for floats/doubles
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(__flag1, writer);
      }
      double __flag2 = obj.DefenseBuff;
      if(__flag2 != 0) // note the use of "!=" for floats/doubles
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(__flag2, writer);
      }
      double __flag3 = obj.HealthBuff;
      if(__flag3 != 0) // note the use of "!=" for floats/doubles
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(__flag3, writer);
      }
      double __flag4 = obj.SpeedBuff;
      if(__flag4 != 0) // note the use of "!=" for floats/doubles
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(__flag4, writer);
      }
      double __flag5 = obj.HitSpeedBuff;
      if(__flag5 != 0) // note the use of "!=" for floats/doubles
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(__flag5, writer);
      }
    }
    /// <summary>
    /// A buff absent from the stream keeps its prior value on a passed-in object, so a 0 on the
    /// writer side cannot override a non-zero value already held by the reader's instance.
    /// </summary>
    private static TroopBuffProto Read(TroopBuffProto obj, global::ProtoBuf.ProtoReader reader)
    {
      int num;
      while((num = reader.ReadFieldHeader()) > 0)
        switch(num) {
          case 1:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TroopBuffProto(),reader);
          obj.AttackBuff = reader.ReadDouble();
          break;
          case 2:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TroopBuffProto(),reader);
          obj.DefenseBuff = reader.ReadDouble();
          break;
          case 3:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TroopBuffProto(),reader);
          obj.HealthBuff = reader.ReadDouble();
          break;
          case 4:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TroopBuffProto(),reader);
          obj.SpeedBuff = reader.ReadDouble();
          break;
          case 5:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TroopBuffProto(),reader);
          obj.HitSpeedBuff = reader.ReadDouble();
          break;
          default:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TroopBuffProto(),reader);
          reader.SkipField();
          break;
        }
      // The final check gives a buff object even for the zero-byte message produced when every
      // buff is 0.
      if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new TroopBuffProto(),reader);
      return obj;
    }
    /// <summary>
    /// Same numbering as MatchmakingOpponentResponse for fields 1 to 3, 51 and 52, but
    /// RequestUnitCharge is field 50 here and field 4 there. Numbers are per type, so each reader
    /// must follow its own type's Write.
    /// </summary>
    private static void Write(UpdateTroopInBarracksProtoResponse obj, global::ProtoBuf.ProtoWriter writer)
    {
      if(obj.GetType()!= typeof(UpdateTroopInBarracksProtoResponse)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(UpdateTroopInBarracksProtoResponse), obj.GetType());
      bool __flag1 = obj.Success;
      if(__flag1)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(__flag1, writer);
      }
      {
        string __value1 = obj.ErrorDetails;
        if(__value1 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__value1, writer);
        }
      }
      uint __flag2 = obj.ErrorType;
      if(__flag2 != (uint) 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(__flag2, writer);
      }
      // Field 50 with Fixed64 gives tag (50<<3)|1 = 401, encoded in two bytes as 0x91 0x03,
      // followed by the 8-byte double.
      double __flag3 = obj.RequestUnitCharge;
      if(__flag3 != 0) // note the use of "!=" for floats/doubles
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(__flag3, writer);
      }
      {
        string __pseudotuple4 = obj.CorrelationId;
        if(__pseudotuple4 != null)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.ProtoWriter.WriteString(__pseudotuple4, writer);
        }
      }
      bool __flag4 = obj.PendingPushNotifications;
      if(__flag4)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(__flag4, writer);
      }
    }
    /// <summary>
    /// Mirrors the Write above; field 4 is not handled here, so a field 4 from a
    /// MatchmakingOpponentResponse would be skipped, not read as RequestUnitCharge.
    /// </summary>
    private static UpdateTroopInBarracksProtoResponse Read(UpdateTroopInBarracksProtoResponse obj, global::ProtoBuf.ProtoReader reader)
    {
      int num;
      while((num = reader.ReadFieldHeader()) > 0)
        switch(num) {
          case 1:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
          obj.Success = reader.ReadBoolean();
          break;
          case 2:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
          obj.ErrorDetails = reader.ReadString();
          break;
          case 3:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
          obj.ErrorType = reader.ReadUInt32();
          break;
          case 50:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
          obj.RequestUnitCharge = reader.ReadDouble();
          break;
          case 51:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
          obj.CorrelationId = reader.ReadString();
          break;
          case 52:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
          obj.PendingPushNotifications = reader.ReadBoolean();
          break;
          default:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
          reader.SkipField();
          break;
        }
      if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdateTroopInBarracksProtoResponse(),reader);
      return obj;
    }
    /// <summary>
    /// Three uints and two bools, each left out at its default: an achievement with type 0, value
    /// 0, tier 0 and both flags false produces an empty message.
    /// </summary>
    private static void Write(UpdatedAchievementProto obj, global::ProtoBuf.ProtoWriter writer)
    {
      if(obj.GetType()!= typeof(UpdatedAchievementProto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(UpdatedAchievementProto), obj.GetType());
      // Small values stay short as varints: an AchievementType of 7 costs two bytes, tag 0x08 and
      // value 0x07.
      uint __flag1 = obj.AchievementType;
      if(__flag1 != (uint) 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(__flag1, writer);
      }
      uint __flag2 = obj.UpdatedValue;
      if(__flag2 != (uint) 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(__flag2, writer);
      }
      uint __flag3 = obj.CurrentTier;
      if(__flag3 != (uint) 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(__flag3, writer);
      }
      bool __flag4 = obj.CanCollect;
      if(__flag4)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(__flag4, writer);
      }
      bool __flag5 = obj.BannerShown;
      if(__flag5)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(__flag5, writer);
      }
    }
    /// <summary>
    /// Because zero and false are never written, reading into an existing instance leaves such
    /// properties unchanged: CanCollect true on obj stays true even when the writer held false.
    /// </summary>
    private static UpdatedAchievementProto Read(UpdatedAchievementProto obj, global::ProtoBuf.ProtoReader reader)
    {
      int num;
      while((num = reader.ReadFieldHeader()) > 0)
        switch(num) {
          case 1:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdatedAchievementProto(),reader);
          obj.AchievementType = reader.ReadUInt32();
          break;
          case 2:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdatedAchievementProto(),reader);
          obj.UpdatedValue = reader.ReadUInt32();
          break;
          case 3:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdatedAchievementProto(),reader);
          obj.CurrentTier = reader.ReadUInt32();
          break;
          case 4:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdatedAchievementProto(),reader);
          obj.CanCollect = reader.ReadBoolean();
          break;
          case 5:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdatedAchievementProto(),reader);
          obj.BannerShown = reader.ReadBoolean();
          break;
          default:
          if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdatedAchievementProto(),reader);
          reader.SkipField();
          break;
        }
      // Ensures a non-null result for an empty message, whose properties then hold the type's
      // initial values.
      if(obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new UpdatedAchievementProto(),reader);
      return obj;
    }
  }
  
}
