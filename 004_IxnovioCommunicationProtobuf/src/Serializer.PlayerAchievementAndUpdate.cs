/*
 * Serializes troop-unit dictionaries, player achievement records and two player response messages
 * to protobuf wire fields, and reads some of them back, as members of the Serializer partial
 * class. Each Write method walks the object's members in field-number order and writes a field
 * header, then the value. It leaves zero, false and null members off the wire, and frames nested
 * messages and map entries between StartSubItem and EndSubItem so each gets its length prefix.
 * Each Read method loops over field headers until the reader returns none, switches on the field
 * number, skips unknown fields, and creates its target object lazily and registers it with
 * NoteObject. Map fields are encoded as repeated sub-messages that carry the key as field 1 and
 * the value as field 2, and the readers gather consecutive entries of the same field in one inner
 * do-while loop.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Ixnovio.Communication.Protobuf {
  public sealed partial class Serializer : TypeModel {
    /// <summary>
    /// Emits each entry as a separate field-1 length-delimited sub-message whose body comes from
    /// the KeyValuePair overload below, so an empty dictionary writes no bytes. The exact-type
    /// check rejects derived dictionary types before anything is written.
    /// </summary>
    private static void Write(Dictionary<uint, TroopUnitProto> instance, ProtoWriter dest) {
      if (instance.GetType() != typeof (Dictionary<uint, TroopUnitProto>)) TypeModel.ThrowUnexpectedSubtype(typeof (Dictionary<uint, TroopUnitProto>), instance.GetType());
      Dictionary<uint, TroopUnitProto>.Enumerator enumerator;
      enumerator = instance.GetEnumerator();
      while (enumerator.MoveNext()) {
        KeyValuePair<uint, TroopUnitProto> current;
        current = enumerator.Current;
        ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
        SubItemToken token;
        // Passing null rather than the pair gives the entry only its length framing; no object is
        // associated with the sub-item.
        token = ProtoWriter.StartSubItem((object) null, dest);
        Serializer.Write(current, dest);
        ProtoWriter.EndSubItem(token, dest);
      }
    }

    /// <summary>
    /// Adds entries to the given dictionary, or to a new one created on the first field of any
    /// kind. An input with no fields still returns an empty dictionary, not null.
    /// </summary>
    private static Dictionary<uint, TroopUnitProto> Read(Dictionary<uint, TroopUnitProto> instance, ProtoReader source) {
      int field;
      while ((field = source.ReadFieldHeader()) > 0) {
        switch (field) {
          case 1:
            if (instance == null) {
              Dictionary<uint, TroopUnitProto> dictionary;
              dictionary = new Dictionary<uint, TroopUnitProto>();
              // NoteObject registers the new dictionary with the reader as soon as it exists,
              // before any entry is read into it.
              ProtoReader.NoteObject(dictionary, source);
              instance = dictionary;
            }
            if (instance == null) instance = new Dictionary<uint, TroopUnitProto>();
            int num;
            // Remembers the current field number so the do-while below keeps consuming entries
            // only while the next header repeats it. A different field number ends the loop and
            // returns control to the outer switch.
            num = source.FieldNumber;
            do {
              Dictionary<uint, TroopUnitProto> dictionary;
              dictionary = instance;
              KeyValuePair<uint, TroopUnitProto> local;
              // Each entry starts from a default pair (key 0, null value), so an entry whose body
              // lacks a member keeps that default.
              local = new KeyValuePair<uint, TroopUnitProto>();
              KeyValuePair<uint, TroopUnitProto> keyValuePair;
              keyValuePair = local;
              SubItemToken token;
              // StartSubItem and EndSubItem bound the read to the entry's length prefix. The
              // parsed pair is then added through ICollection.Add, which for Dictionary throws an
              // ArgumentException on a key already present instead of overwriting it.
              token = ProtoReader.StartSubItem(source);
              KeyValuePair<uint, TroopUnitProto> keyValue;
              keyValue = Serializer.Read(keyValuePair, source);
              ProtoReader.EndSubItem(token, source);
              ((ICollection<KeyValuePair<uint, TroopUnitProto>>) dictionary).Add(keyValue);
            } while (source.TryReadFieldHeader(num));
            break;
          default:
            if (instance == null) {
              Dictionary<uint, TroopUnitProto> dictionary;
              dictionary = new Dictionary<uint, TroopUnitProto>();
              ProtoReader.NoteObject(dictionary, source);
              instance = dictionary;
            }
            source.SkipField();
            break;
        }
      }
      if (instance == null) {
        Dictionary<uint, TroopUnitProto> dictionary;
        dictionary = new Dictionary<uint, TroopUnitProto>();
        ProtoReader.NoteObject(dictionary, source);
        instance = dictionary;
      }
      return instance;
    }

    /// <summary>
    /// Writes the key as field 1 unconditionally, so a key of 0 is still emitted. The value goes
    /// out as field 2 only when non-null, so a null unit reads back as the pair's default null
    /// value.
    /// </summary>
    private static void Write(KeyValuePair<uint, TroopUnitProto> instance, ProtoWriter dest) {
      uint num;
      num = instance.Key;
      ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
      ProtoWriter.WriteUInt32(num, dest);
      TroopUnitProto value;
      value = instance.Value;
      if (value != null) {
        ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
        SubItemToken token;
        // Here the value object itself is passed to StartSubItem, unlike the null used for the
        // enclosing map entry.
        token = ProtoWriter.StartSubItem((object) value, dest);
        Serializer.Write(value, dest);
        ProtoWriter.EndSubItem(token, dest);
      }
    }

    /// <summary>
    /// Starts from the key and value of the pair passed in and overwrites them with whatever fields
    /// appear. Fields may arrive in any order, and a repeated field 1 leaves the last value read.
    /// </summary>
    private static KeyValuePair<uint, TroopUnitProto> Read(KeyValuePair<uint, TroopUnitProto> instance, ProtoReader source) {
      uint keyValue;
      keyValue = instance.Key;
      TroopUnitProto troopUnitProto;
      troopUnitProto = instance.Value;
      int field;
      while ((field = source.ReadFieldHeader()) > 0) {
        switch (field) {
          case 1:
            keyValue = source.ReadUInt32();
            continue;
          case 2:
            // Only field 2 breaks out of the switch to the nested-message read below; every other
            // case continues the loop directly.
            break;
          default:
            source.SkipField();
            continue;
        }
        TroopUnitProto local;
        local = troopUnitProto;
        SubItemToken token;
        token = ProtoReader.StartSubItem(source);
        TroopUnitProto troopUnitProto1;
        // The unit already held is handed to the nested reader as its starting instance. The
        // returned unit replaces it only when non-null.
        troopUnitProto1 = Serializer.Read(local, source);
        ProtoReader.EndSubItem(token, source);
        if (troopUnitProto1 != null) troopUnitProto = troopUnitProto1;
      }
      // A new pair is built from the two locals because KeyValuePair is immutable; the pair passed
      // in is not modified.
      return new KeyValuePair<uint, TroopUnitProto>(keyValue, troopUnitProto);
    }

    /// <summary>
    /// CurrentTier and TierValue are uint varints on fields 1 and 2, fields 3 and 4 are maps, and
    /// fields 5 and 6 are booleans. Every scalar equal to its default (0 or false) and every null
    /// map is omitted, so an object holding only defaults serializes to zero bytes.
    /// </summary>
    private static void Write(PlayerAchievementProto instance, ProtoWriter dest) {
      if (instance.GetType() != typeof (PlayerAchievementProto)) TypeModel.ThrowUnexpectedSubtype(typeof (PlayerAchievementProto), instance.GetType());
      uint num1;
      num1 = instance.CurrentTier;
      if (num1 != 0) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        ProtoWriter.WriteUInt32(num1, dest);
      }
      uint num2;
      num2 = instance.TierValue;
      if (num2 != 0) {
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
        ProtoWriter.WriteUInt32(num2, dest);
      }
      Dictionary<uint, uint> dictionary;
      dictionary = instance.TieredTasks;
      if (dictionary != null) {
        Dictionary<uint, uint>.Enumerator enumerator;
        enumerator = dictionary.GetEnumerator();
        while (enumerator.MoveNext()) {
          KeyValuePair<uint, uint> current;
          current = enumerator.Current;
          // Each task entry is written inline rather than through a pair overload, and its key and
          // value are each dropped when 0. For example, the entry 0→7 goes out with only field 2,
          // and 5→0 with only field 1. Both decode back to the same pair because the reader
          // defaults missing members to 0.
          ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
          SubItemToken token;
          token = ProtoWriter.StartSubItem((object) null, dest);
          uint num3;
          num3 = current.Key;
          if (num3 != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            ProtoWriter.WriteUInt32(num3, dest);
          }
          uint num4;
          num4 = current.Value;
          if (num4 != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
            ProtoWriter.WriteUInt32(num4, dest);
          }
          ProtoWriter.EndSubItem(token, dest);
        }
      }
      Dictionary<uint, List<ResourceProto>> dictionary1;
      dictionary1 = instance.TieredRewards;
      if (dictionary1 != null) {
        // Rewards are written through the KeyValuePair<uint, List<ResourceProto>> overload, one
        // field-4 sub-message per entry, in the dictionary's enumeration order.
        foreach (KeyValuePair<uint, List<ResourceProto>> keyValue in dictionary1) {
          ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
          SubItemToken token;
          token = ProtoWriter.StartSubItem((object) null, dest);
          Serializer.Write(keyValue, dest);
          ProtoWriter.EndSubItem(token, dest);
        }
      }
      bool flag1;
      flag1 = instance.CanCollect;
      if (flag1) {
        ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(flag1, dest);
      }
      bool flag2;
      flag2 = instance.BannerShown;
      if (flag2) {
        ProtoWriter.WriteFieldHeader(6, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(flag2, dest);
      }
    }

    /// <summary>
    /// Reads fields in any order. The first field of any kind creates the instance if none was
    /// supplied, and later assignments go to that same object, so a non-null instance passed in is
    /// updated in place.
    /// </summary>
    private static PlayerAchievementProto Read(PlayerAchievementProto instance, ProtoReader source) {
      int field;
      while ((field = source.ReadFieldHeader()) > 0) {
        switch (field) {
          case 1:
            if (instance == null) {
              PlayerAchievementProto playerAchievementProto;
              playerAchievementProto = new PlayerAchievementProto();
              ProtoReader.NoteObject(playerAchievementProto, source);
              instance = playerAchievementProto;
            }
            uint num1;
            num1 = source.ReadUInt32();
            instance.CurrentTier = num1;
            continue;
          case 2:
            if (instance == null) {
              PlayerAchievementProto playerAchievementProto;
              playerAchievementProto = new PlayerAchievementProto();
              ProtoReader.NoteObject(playerAchievementProto, source);
              instance = playerAchievementProto;
            }
            uint num2;
            num2 = source.ReadUInt32();
            instance.TierValue = num2;
            continue;
          case 3:
            if (instance == null) {
              PlayerAchievementProto playerAchievementProto;
              playerAchievementProto = new PlayerAchievementProto();
              ProtoReader.NoteObject(playerAchievementProto, source);
              instance = playerAchievementProto;
            }
            Dictionary<uint, uint> dictionary;
            dictionary = instance.TieredTasks;
            // Entries are added to the existing TieredTasks when there is one; otherwise they go
            // into a new dictionary that is assigned to the property after the loop.
            if (dictionary == null) dictionary = new Dictionary<uint, uint>();
            do {
              uint key;
              // Key and value are reset to 0 for each entry, so a member missing from the entry's
              // body takes the default of 0.
              key = 0;
              uint val;
              val = 0;
              SubItemToken token;
              token = ProtoReader.StartSubItem(source);
              int num3;
              while ((num3 = source.ReadFieldHeader()) > 0) {
                switch (num3) {
                  case 1:
                    key = source.ReadUInt32();
                    break;
                  case 2:
                    val = source.ReadUInt32();
                    break;
                  default:
                    source.SkipField();
                    break;
                }
              }
              ProtoReader.EndSubItem(token, source);
              // The indexer is used, so a repeated key keeps the last value instead of throwing.
              // For example, entries (3,1) then (3,4) leave 3→4, unlike the reward map below.
              dictionary[key] = val;
            } while (source.TryReadFieldHeader(3));
            Dictionary<uint, uint> tieredTasks;
            tieredTasks = dictionary;
            // tieredTasks cannot be null at this point, so TieredTasks is reassigned even when the
            // entries went into the dictionary it already held.
            if (tieredTasks != null) instance.TieredTasks = tieredTasks;
            break;
          case 4:
            if (instance == null) {
              PlayerAchievementProto playerAchievementProto;
              playerAchievementProto = new PlayerAchievementProto();
              ProtoReader.NoteObject(playerAchievementProto, source);
              instance = playerAchievementProto;
            }
            Dictionary<uint, List<ResourceProto>> dictionary1;
            dictionary1 = instance.TieredRewards;
            Dictionary<uint, List<ResourceProto>> dictionary2;
            // dictionary2 keeps the original reference so the code can tell afterwards whether a
            // new dictionary had to be created.
            dictionary2 = dictionary1;
            if (dictionary1 == null) dictionary1 = new Dictionary<uint, List<ResourceProto>>();
            int num4;
            num4 = source.FieldNumber;
            do {
              Dictionary<uint, List<ResourceProto>> dictionary3;
              dictionary3 = dictionary1;
              KeyValuePair<uint, List<ResourceProto>> local;
              local = new KeyValuePair<uint, List<ResourceProto>>();
              KeyValuePair<uint, List<ResourceProto>> instance1;
              instance1 = local;
              SubItemToken token;
              token = ProtoReader.StartSubItem(source);
              KeyValuePair<uint, List<ResourceProto>> keyValue;
              // Each reward entry is decoded by the pair overload from a default pair, then added
              // with ICollection.Add. A duplicate key in the stream therefore throws rather than
              // combining the reward lists.
              keyValue = Serializer.Read(instance1, source);
              ProtoReader.EndSubItem(token, source);
              ((ICollection<KeyValuePair<uint, List<ResourceProto>>>) dictionary3).Add(keyValue);
            } while (source.TryReadFieldHeader(num4));
            Dictionary<uint, List<ResourceProto>> tieredRewards;
            // When the entries went into the existing dictionary the result is null and the
            // property is left alone; only a newly created dictionary is assigned.
            tieredRewards = (System.Object) dictionary2 == (System.Object) dictionary1 ? null : dictionary1;
            if (tieredRewards != null) instance.TieredRewards = tieredRewards;
            break;
          case 5:
            if (instance == null) {
              PlayerAchievementProto playerAchievementProto;
              playerAchievementProto = new PlayerAchievementProto();
              ProtoReader.NoteObject(playerAchievementProto, source);
              instance = playerAchievementProto;
            }
            bool flag1;
            flag1 = source.ReadBoolean();
            instance.CanCollect = flag1;
            continue;
          case 6:
            if (instance == null) {
              PlayerAchievementProto playerAchievementProto;
              playerAchievementProto = new PlayerAchievementProto();
              ProtoReader.NoteObject(playerAchievementProto, source);
              instance = playerAchievementProto;
            }
            bool flag2;
            flag2 = source.ReadBoolean();
            instance.BannerShown = flag2;
            continue;
          default:
            if (instance == null) {
              PlayerAchievementProto playerAchievementProto;
              playerAchievementProto = new PlayerAchievementProto();
              ProtoReader.NoteObject(playerAchievementProto, source);
              instance = playerAchievementProto;
            }
            source.SkipField();
            continue;
        }
      }
      // Input with no fields at all still yields a new default object, registered with NoteObject
      // like the others.
      if (instance == null) {
        PlayerAchievementProto playerAchievementProto;
        playerAchievementProto = new PlayerAchievementProto();
        ProtoReader.NoteObject(playerAchievementProto, source);
        instance = playerAchievementProto;
      }
      return instance;
    }

    /// <summary>
    /// Fields 1 to 3 carry success and error information, and fields 50 to 52 form a trailing
    /// block. RequestUnitCharge uses fixed 64-bit encoding and takes 8 bytes whenever it is
    /// non-zero; -0.0 compares equal to 0 and is omitted.
    /// </summary>
    private static void Write(PlayerUpdateProtoResponse instance, ProtoWriter dest) {
      if (instance.GetType() != typeof (PlayerUpdateProtoResponse)) TypeModel.ThrowUnexpectedSubtype(typeof (PlayerUpdateProtoResponse), instance.GetType());
      bool flag1;
      flag1 = instance.Success;
      if (flag1) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(flag1, dest);
      }
      string text;
      text = instance.ErrorDetails;
      // An empty string is not null, so it is still written as a zero-length field 2.
      if (text != null) {
        ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
        ProtoWriter.WriteString(text, dest);
      }
      uint num;
      num = instance.ErrorType;
      if (num != 0) {
        ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
        ProtoWriter.WriteUInt32(num, dest);
      }
      double num1;
      num1 = instance.RequestUnitCharge;
      if (num1 != 0) {
        ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, dest);
        ProtoWriter.WriteDouble(num1, dest);
      }
      string text1;
      text1 = instance.CorrelationId;
      if (text1 != null) {
        ProtoWriter.WriteFieldHeader(51, WireType.String, dest);
        ProtoWriter.WriteString(text1, dest);
      }
      bool flag2;
      flag2 = instance.PendingPushNotifications;
      if (flag2) {
        ProtoWriter.WriteFieldHeader(52, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(flag2, dest);
      }
    }

    /// <summary>
    /// A string read as null leaves the current property untouched, while scalars are assigned
    /// whatever is read, including false or 0. A repeated field therefore leaves the last value
    /// read.
    /// </summary>
    private static PlayerUpdateProtoResponse Read(PlayerUpdateProtoResponse instance, ProtoReader source) {
      int field;
      while ((field = source.ReadFieldHeader()) > 0) {
        switch (field) {
          case 1:
            if (instance == null) {
              PlayerUpdateProtoResponse playerUpdateProtoResponse;
              playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
              ProtoReader.NoteObject(playerUpdateProtoResponse, source);
              instance = playerUpdateProtoResponse;
            }
            bool num1;
            num1 = source.ReadBoolean();
            instance.Success = num1;
            break;
          case 2:
            if (instance == null) {
              PlayerUpdateProtoResponse playerUpdateProtoResponse;
              playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
              ProtoReader.NoteObject(playerUpdateProtoResponse, source);
              instance = playerUpdateProtoResponse;
            }
            string num2;
            num2 = source.ReadString();
            if (num2 != null) instance.ErrorDetails = num2;
            break;
          case 3:
            if (instance == null) {
              PlayerUpdateProtoResponse playerUpdateProtoResponse;
              playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
              ProtoReader.NoteObject(playerUpdateProtoResponse, source);
              instance = playerUpdateProtoResponse;
            }
            uint num3;
            num3 = source.ReadUInt32();
            instance.ErrorType = num3;
            break;
          case 50:
            if (instance == null) {
              PlayerUpdateProtoResponse playerUpdateProtoResponse;
              playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
              ProtoReader.NoteObject(playerUpdateProtoResponse, source);
              instance = playerUpdateProtoResponse;
            }
            double num4;
            num4 = source.ReadDouble();
            instance.RequestUnitCharge = num4;
            break;
          case 51:
            if (instance == null) {
              PlayerUpdateProtoResponse playerUpdateProtoResponse;
              playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
              ProtoReader.NoteObject(playerUpdateProtoResponse, source);
              instance = playerUpdateProtoResponse;
            }
            string text;
            text = source.ReadString();
            if (text != null) instance.CorrelationId = text;
            break;
          case 52:
            if (instance == null) {
              PlayerUpdateProtoResponse playerUpdateProtoResponse;
              playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
              ProtoReader.NoteObject(playerUpdateProtoResponse, source);
              instance = playerUpdateProtoResponse;
            }
            bool flag;
            flag = source.ReadBoolean();
            instance.PendingPushNotifications = flag;
            break;
          default:
            if (instance == null) {
              PlayerUpdateProtoResponse playerUpdateProtoResponse;
              playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
              ProtoReader.NoteObject(playerUpdateProtoResponse, source);
              instance = playerUpdateProtoResponse;
            }
            source.SkipField();
            break;
        }
      }
      if (instance == null) {
        PlayerUpdateProtoResponse playerUpdateProtoResponse;
        playerUpdateProtoResponse = new PlayerUpdateProtoResponse();
        ProtoReader.NoteObject(playerUpdateProtoResponse, source);
        instance = playerUpdateProtoResponse;
      }
      return instance;
    }

    /// <summary>
    /// Writes the same fields 1–3 and 50–52 as PlayerUpdateProtoResponse and adds six repeated
    /// message fields, 4 to 9. Each element is written as its own length-delimited field with the
    /// same number, in the collection's enumeration order, and a null or empty collection writes
    /// nothing.
    /// </summary>
    private static void Write(PlayerVacancyProtoResponse instance, ProtoWriter dest) {
      if (instance.GetType() != typeof (PlayerVacancyProtoResponse)) TypeModel.ThrowUnexpectedSubtype(typeof (PlayerVacancyProtoResponse), instance.GetType());
      bool flag;
      flag = instance.Success;
      if (flag) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(flag, dest);
      }
      string text;
      text = instance.ErrorDetails;
      if (text != null) {
        ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
        ProtoWriter.WriteString(text, dest);
      }
      uint num1;
      num1 = instance.ErrorType;
      if (num1 != 0) {
        ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
        ProtoWriter.WriteUInt32(num1, dest);
      }
      IEnumerable<ResourceProto> updatedPlayerInventory;
      updatedPlayerInventory = instance.UpdatedPlayerInventory;
      if (updatedPlayerInventory != null) {
        foreach (ResourceProto updatedPlayerInventory1 in updatedPlayerInventory) {
          ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
          SubItemToken token3;
          // The element itself is passed to StartSubItem, as with the other nested messages in
          // these writers.
          token3 = ProtoWriter.StartSubItem((object) updatedPlayerInventory1, dest);
          Serializer.Write(updatedPlayerInventory1, dest);
          ProtoWriter.EndSubItem(token3, dest);
        }
      }
      IEnumerable<CardProto> updatedCardInventory;
      updatedCardInventory = instance.UpdatedCardInventory;
      if (updatedCardInventory != null) {
        foreach (CardProto updatedCardInventory1 in updatedCardInventory) {
          ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
          SubItemToken token2;
          token2 = ProtoWriter.StartSubItem((object) updatedCardInventory1, dest);
          Serializer.Write(updatedCardInventory1, dest);
          ProtoWriter.EndSubItem(token2, dest);
        }
      }
      IEnumerable<TransactionProto> inventoryQueue;
      inventoryQueue = instance.InventoryQueue;
      if (inventoryQueue != null) {
        foreach (TransactionProto inventoryQueue1 in inventoryQueue) {
          ProtoWriter.WriteFieldHeader(6, WireType.String, dest);
          SubItemToken token1;
          token1 = ProtoWriter.StartSubItem((object) inventoryQueue1, dest);
          Serializer.Write(inventoryQueue1, dest);
          ProtoWriter.EndSubItem(token1, dest);
        }
      }
      List<ResourceProto> vacantCost;
      vacantCost = instance.VacantCost;
      if (vacantCost != null) {
        // VacantCost and UpdatedAchievements are typed as List and walked with List's struct
        // enumerator. The bytes produced are the same as for the foreach loops over the
        // IEnumerable members.
        List<ResourceProto>.Enumerator enumerator;
        enumerator = vacantCost.GetEnumerator();
        while (enumerator.MoveNext()) {
          ResourceProto current;
          current = enumerator.Current;
          ProtoWriter.WriteFieldHeader(7, WireType.String, dest);
          SubItemToken token;
          token = ProtoWriter.StartSubItem((object) current, dest);
          Serializer.Write(current, dest);
          ProtoWriter.EndSubItem(token, dest);
        }
      }
      List<UpdatedAchievementProto> updatedAchievements;
      updatedAchievements = instance.UpdatedAchievements;
      if (updatedAchievements != null) {
        List<UpdatedAchievementProto>.Enumerator enumerator1;
        enumerator1 = updatedAchievements.GetEnumerator();
        while (enumerator1.MoveNext()) {
          UpdatedAchievementProto current;
          current = enumerator1.Current;
          ProtoWriter.WriteFieldHeader(8, WireType.String, dest);
          SubItemToken token;
          token = ProtoWriter.StartSubItem((object) current, dest);
          Serializer.Write(current, dest);
          ProtoWriter.EndSubItem(token, dest);
        }
      }
      IEnumerable<AlertIconProto> alertIcons;
      alertIcons = instance.AlertIcons;
      if (alertIcons != null) {
        foreach (AlertIconProto alertIcons1 in alertIcons) {
          ProtoWriter.WriteFieldHeader(9, WireType.String, dest);
          SubItemToken token;
          token = ProtoWriter.StartSubItem((object) alertIcons1, dest);
          Serializer.Write(alertIcons1, dest);
          ProtoWriter.EndSubItem(token, dest);
        }
      }
      // These trailing fields are encoded exactly as in the PlayerUpdateProtoResponse writer, so
      // both messages use field numbers 50 to 52 for RequestUnitCharge, CorrelationId and
      // PendingPushNotifications.
      double num2;
      num2 = instance.RequestUnitCharge;
      if (num2 != 0) {
        ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, dest);
        ProtoWriter.WriteDouble(num2, dest);
      }
      string text1;
      text1 = instance.CorrelationId;
      if (text1 != null) {
        ProtoWriter.WriteFieldHeader(51, WireType.String, dest);
        ProtoWriter.WriteString(text1, dest);
      }
      bool flag1;
      flag1 = instance.PendingPushNotifications;
      if (flag1) {
        ProtoWriter.WriteFieldHeader(52, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(flag1, dest);
      }
    }
  }
}
