/*
 * Decodes and encodes protobuf-net wire data for a parcel building record, a list of durations and
 * a parcel retrieval response, using a ProtoReader or ProtoWriter passed in by the caller. The
 * building reader walks the field headers in a loop and switches on the field number. Scalar
 * fields are read directly. Maps keyed by uint are read as nested entries, with the key in field 1
 * and the value in field 2. List-valued maps go to a KeyValuePair Read overload for each entry.
 * Every nested read is bracketed by a paired StartSubItem/EndSubItem, because those calls move the
 * reader's bounds in and out of each length-prefixed entry. The response writer emits only
 * non-default fields and nests each building by calling the building Write between paired sub-item
 * calls.
 */
namespace Ixnovio.Communication.Protobuf
{
  using global::System;
  using global::System.Collections.Generic;
  using global::ProtoBuf;
  using global::ProtoBuf.Meta;

  public sealed partial class Serializer : TypeModel
  {
    /// <summary>
    /// Merges the fields of one encoded building into instance, or into a new object when instance
    /// is null, and returns it. The outer loop stops when ReadFieldHeader returns 0, which happens
    /// at the end of the current message or sub-item bounds. A new object is registered with
    /// NoteObject before any field is assigned, so the reader's object tracking sees it. Fields
    /// absent from the wire keep whatever value the passed instance already held.
    /// </summary>
    private static ParcelBuildingProto Read(ParcelBuildingProto instance, ProtoReader source)
    {
      int num;
      while ((num = source.ReadFieldHeader()) > 0)
      {
        switch (num)
        {
          // Plain scalar fields (1, 3, 4, 5, 21) overwrite the property on each occurrence, so if
          // a field is repeated on the wire, the last value read wins.
          case 1:
            // Every case creates the object lazily, the first time any field arrives. After that,
            // instance is non-null for the rest of the loop.
            if (instance == null)
            {
              ParcelBuildingProto obj = new ParcelBuildingProto();
              ProtoReader.NoteObject(obj, source);
              instance = obj;
            }
            uint num1 = source.ReadUInt32();
            instance.ParcelBuildingType = num1;
            continue;
          case 2:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Wrapping the value in uint? means any occurrence of field 2 sets Rotation to
            // HasValue, even when the value is 0. An absent field leaves the existing Rotation
            // untouched, so "not sent" and "sent as zero" stay distinguishable.
            uint? nullable1 = new uint?(source.ReadUInt32());
            instance.Rotation = nullable1;
            continue;
          case 3:
            if (instance == null)
            {
              ParcelBuildingProto obj = new ParcelBuildingProto();
              ProtoReader.NoteObject(obj, source);
              instance = obj;
            }
            uint num2 = source.ReadUInt32();
            instance.LotId = num2;
            continue;
          case 4:
            if (instance == null)
            {
              ParcelBuildingProto obj = new ParcelBuildingProto();
              ProtoReader.NoteObject(obj, source);
              instance = obj;
            }
            uint num3 = source.ReadUInt32();
            instance.BuildingSize = num3;
            continue;
          case 5:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            uint num4 = source.ReadUInt32();
            instance.BuildingLevel = num4;
            continue;
          case 6:
            if (instance == null)
            {
              ParcelBuildingProto obj = new ParcelBuildingProto();
              ProtoReader.NoteObject(obj, source);
              instance = obj;
            }
            // BclHelpers.ReadDateTime decodes protobuf-net's DateTime representation from the
            // current field.
            DateTime dateTime1 = BclHelpers.ReadDateTime(source);
            instance.LevelStartAt = dateTime1;
            continue;
          case 7:
            if (instance == null)
            {
              ParcelBuildingProto obj = new ParcelBuildingProto();
              ProtoReader.NoteObject(obj, source);
              instance = obj;
            }
            DateTime dateTime2 = BclHelpers.ReadDateTime(source);
            instance.LevelAvailableAt = dateTime2;
            continue;
          case 8:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // The map is merged into the existing dictionary when there is one, so entries already
            // present and not sent on the wire survive the read.
            Dictionary<uint, uint> buildingHp = instance.BuildingHp;
            if (buildingHp == null)
              buildingHp = new Dictionary<uint, uint>();
            int num5;
            // The do/while reads one map entry per pass. TryReadFieldHeader(8) consumes the next
            // header only when it is field 8 again, so adjacent entries are read in one go. A
            // later, non-adjacent field 8 re-enters this case and keeps merging into the same
            // dictionary.
            do
            {
              // Key and value start at 0, so an entry missing field 1 or field 2 is stored with 0
              // in its place. For example, an entry holding only field 2 = 7 produces
              // buildingHp[0] = 7.
              uint key = 0;
              uint num6 = 0;
              SubItemToken token;
              // StartSubItem limits reading to this entry's length prefix. The inner
              // ReadFieldHeader therefore returns 0 at the end of the entry, not at the end of the
              // whole building.
              for (token = ProtoReader.StartSubItem(source); (num5 = source.ReadFieldHeader()) > 0; )
              {
                switch (num5)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    uint num8 = source.ReadUInt32();
                    num6 = num8;
                    continue;
                  // Unknown fields inside an entry are skipped, so extra fields added to the entry
                  // do not break reading.
                  default:
                    source.SkipField();
                    continue;
                }
              }
              // EndSubItem must run before the next TryReadFieldHeader. It restores the outer
              // bounds, and without it the continuation check would look inside the finished
              // entry.
              ProtoReader.EndSubItem(token, source);
              // The indexer overwrites on a duplicate key. Two entries with key 4 leave only the
              // later value, with no exception.
              buildingHp[key] = num6;
            }
            while (source.TryReadFieldHeader(8));
            if (buildingHp != null)
              instance.BuildingHp = buildingHp;
            continue;
          case 9:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            Dictionary<uint, List<ResourceProto>> storageItems = instance.StorageItems;
            // dictionary2 keeps the original reference. The assignment further down happens only
            // when a new dictionary had to be created here; otherwise entries were added to the
            // existing dictionary in place.
            Dictionary<uint, List<ResourceProto>> dictionary2 = storageItems;
            if (storageItems == null)
              storageItems = new Dictionary<uint, List<ResourceProto>>();
            // FieldNumber is the header just read, 9 in this case. It is kept as the continuation
            // field for the adjacent-entry loop.
            int fieldNumber1 = source.FieldNumber;
            do
            {
              // Each entry starts from a default pair and is filled by the KeyValuePair Read
              // overload inside the entry's bounds. Adding through ICollection<KeyValuePair>.Add
              // on a Dictionary throws ArgumentException when the key is already present, unlike
              // the indexer assignment used by the scalar-valued maps.
              Dictionary<uint, List<ResourceProto>> dictionary3 = storageItems;
              KeyValuePair<uint, List<ResourceProto>> defaultValue = new KeyValuePair<uint, List<ResourceProto>>();
              KeyValuePair<uint, List<ResourceProto>> instance2 = defaultValue;
              SubItemToken subItemToken = ProtoReader.StartSubItem(source);
              KeyValuePair<uint, List<ResourceProto>> keyValuePair = Serializer.Read(instance2, source);
              ProtoReader.EndSubItem(subItemToken, source);
              ((ICollection<KeyValuePair<uint, List<ResourceProto>>>) dictionary3).Add(keyValuePair);
            }
            while (source.TryReadFieldHeader(fieldNumber1));
            // Null here means the existing dictionary was reused, so the property already refers
            // to the merged map and needs no reassignment.
            Dictionary<uint, List<ResourceProto>> dictionary5 = dictionary2 == storageItems ? null : storageItems;
            if (dictionary5 != null)
              instance.StorageItems = dictionary5;
            continue;
          case 10:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Same pattern as field 9, with lists of TimeSpan as values. Each entry is decoded by
            // the KeyValuePair overload for TimeSpan lists.
            Dictionary<uint, List<TimeSpan>> unitsGenerationTimeSpans = instance.DefenseUnitsGenerationTimeSpans;
            Dictionary<uint, List<TimeSpan>> dictionary6 = unitsGenerationTimeSpans;
            if (unitsGenerationTimeSpans == null)
              unitsGenerationTimeSpans = new Dictionary<uint, List<TimeSpan>>();
            int fieldNumber2 = source.FieldNumber;
            do
            {
              Dictionary<uint, List<TimeSpan>> dictionary3 = unitsGenerationTimeSpans;
              KeyValuePair<uint, List<TimeSpan>> defaultValue = new KeyValuePair<uint, List<TimeSpan>>();
              KeyValuePair<uint, List<TimeSpan>> instance2 = defaultValue;
              SubItemToken subItemToken = ProtoReader.StartSubItem(source);
              KeyValuePair<uint, List<TimeSpan>> keyValuePair = Serializer.Read(instance2, source);
              ProtoReader.EndSubItem(subItemToken, source);
              ((ICollection<KeyValuePair<uint, List<TimeSpan>>>) dictionary3).Add(keyValuePair);
            }
            while (source.TryReadFieldHeader(fieldNumber2));
            // The property is assigned only when a fresh dictionary was created. Appends to an
            // existing map are already visible through the property.
            Dictionary<uint, List<TimeSpan>> dictionary8 = dictionary6 == unitsGenerationTimeSpans ? null : unitsGenerationTimeSpans;
            if (dictionary8 != null)
              instance.DefenseUnitsGenerationTimeSpans = dictionary8;
            continue;
          case 11:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Field 11 uses the same inline uint-to-uint entry format as field 8, with 11 as its
            // continuation field.
            Dictionary<uint, uint> damageValue = instance.DefenseDamageValue;
            if (damageValue == null)
              damageValue = new Dictionary<uint, uint>();
            int num12;
            do
            {
              uint key = 0;
              uint num6 = 0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num12 = source.ReadFieldHeader()) > 0; )
              {
                switch (num12)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    uint num8 = source.ReadUInt32();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              damageValue[key] = num6;
            }
            while (source.TryReadFieldHeader(11));
            if (damageValue != null)
              instance.DefenseDamageValue = damageValue;
            continue;
          case 12:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Like the uint maps, except the value in field 2 is decoded as a TimeSpan.
            Dictionary<uint, TimeSpan> damageFrequency = instance.DefenseDamageFrequency;
            if (damageFrequency == null)
              damageFrequency = new Dictionary<uint, TimeSpan>();
            int num14;
            do
            {
              uint key = 0;
              // A missing field 2 leaves TimeSpan.Zero as the stored value for that key.
              TimeSpan timeSpan = new TimeSpan();
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num14 = source.ReadFieldHeader()) > 0; )
              {
                switch (num14)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    // BclHelpers.ReadTimeSpan decodes protobuf-net's TimeSpan representation from
                    // the current field.
                    TimeSpan timeSpan1 = BclHelpers.ReadTimeSpan(source);
                    timeSpan = timeSpan1;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              damageFrequency[key] = timeSpan;
            }
            while (source.TryReadFieldHeader(12));
            if (damageFrequency != null)
              instance.DefenseDamageFrequency = damageFrequency;
            continue;
          case 13:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Field 13 is another uint-to-uint map, read inline with key 1, value 2 and duplicate
            // keys overwritten.
            Dictionary<uint, uint> ghLevelRequired = instance.UpgradeGhLevelRequired;
            if (ghLevelRequired == null)
              ghLevelRequired = new Dictionary<uint, uint>();
            int num16;
            do
            {
              uint key = 0;
              uint num6 = 0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num16 = source.ReadFieldHeader()) > 0; )
              {
                switch (num16)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    uint num8 = source.ReadUInt32();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              ghLevelRequired[key] = num6;
            }
            while (source.TryReadFieldHeader(13));
            if (ghLevelRequired != null)
              instance.UpgradeGhLevelRequired = ghLevelRequired;
            continue;
          case 14:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // The double-valued maps read field 2 with ReadDouble and default the value to 0.0
            // when field 2 is absent. An entry with only key 3 stores targetRange[3] = 0.0.
            Dictionary<uint, double> targetRange = instance.DefenseTargetRange;
            if (targetRange == null)
              targetRange = new Dictionary<uint, double>();
            int num18;
            do
            {
              uint key = 0;
              double num6 = 0.0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num18 = source.ReadFieldHeader()) > 0; )
              {
                switch (num18)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    double num8 = source.ReadDouble();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              targetRange[key] = num6;
            }
            while (source.TryReadFieldHeader(14));
            if (targetRange != null)
              instance.DefenseTargetRange = targetRange;
            continue;
          case 15:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // BuildCost is read with the same entry-by-entry pattern as StorageItems, including
            // the ArgumentException on a duplicate key.
            Dictionary<uint, List<ResourceProto>> buildCost = instance.BuildCost;
            Dictionary<uint, List<ResourceProto>> dictionary13 = buildCost;
            if (buildCost == null)
              buildCost = new Dictionary<uint, List<ResourceProto>>();
            int fieldNumber3 = source.FieldNumber;
            do
            {
              Dictionary<uint, List<ResourceProto>> dictionary3 = buildCost;
              KeyValuePair<uint, List<ResourceProto>> defaultValue = new KeyValuePair<uint, List<ResourceProto>>();
              KeyValuePair<uint, List<ResourceProto>> instance2 = defaultValue;
              SubItemToken subItemToken = ProtoReader.StartSubItem(source);
              KeyValuePair<uint, List<ResourceProto>> keyValuePair = Serializer.Read(instance2, source);
              ProtoReader.EndSubItem(subItemToken, source);
              ((ICollection<KeyValuePair<uint, List<ResourceProto>>>) dictionary3).Add(keyValuePair);
            }
            while (source.TryReadFieldHeader(fieldNumber3));
            Dictionary<uint, List<ResourceProto>> dictionary15 = dictionary13 == buildCost ? null : buildCost;
            if (dictionary15 != null)
              instance.BuildCost = dictionary15;
            continue;
          case 16:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Durations keyed by uint, read inline like field 12. A later entry with the same key
            // replaces the earlier duration.
            Dictionary<uint, TimeSpan> buildWaitTime = instance.BuildWaitTime;
            if (buildWaitTime == null)
              buildWaitTime = new Dictionary<uint, TimeSpan>();
            int num21;
            do
            {
              uint key = 0;
              TimeSpan timeSpan = new TimeSpan();
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num21 = source.ReadFieldHeader()) > 0; )
              {
                switch (num21)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    TimeSpan timeSpan1 = BclHelpers.ReadTimeSpan(source);
                    timeSpan = timeSpan1;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              buildWaitTime[key] = timeSpan;
            }
            while (source.TryReadFieldHeader(16));
            if (buildWaitTime != null)
              instance.BuildWaitTime = buildWaitTime;
            continue;
          case 17:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Fields 17, 18 and 19 are uint-to-double maps with identical inline decoding. Only
            // the target property and continuation field number differ.
            Dictionary<uint, double> splashRadius = instance.DefenseSplashRadius;
            if (splashRadius == null)
              splashRadius = new Dictionary<uint, double>();
            int num22;
            do
            {
              uint key = 0;
              double num6 = 0.0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num22 = source.ReadFieldHeader()) > 0; )
              {
                switch (num22)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    double num8 = source.ReadDouble();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              splashRadius[key] = num6;
            }
            while (source.TryReadFieldHeader(17));
            if (splashRadius != null)
              instance.DefenseSplashRadius = splashRadius;
            continue;
          case 18:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            Dictionary<uint, double> damageDelay = instance.DefenseDamageDelay;
            if (damageDelay == null)
              damageDelay = new Dictionary<uint, double>();
            int num24;
            do
            {
              uint key = 0;
              double num6 = 0.0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num24 = source.ReadFieldHeader()) > 0; )
              {
                switch (num24)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    double num8 = source.ReadDouble();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              damageDelay[key] = num6;
            }
            while (source.TryReadFieldHeader(18));
            if (damageDelay != null)
              instance.DefenseDamageDelay = damageDelay;
            continue;
          case 19:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            Dictionary<uint, double> innerRadius = instance.DefenseInnerRadius;
            if (innerRadius == null)
              innerRadius = new Dictionary<uint, double>();
            int num26;
            do
            {
              uint key = 0;
              double num6 = 0.0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num26 = source.ReadFieldHeader()) > 0; )
              {
                switch (num26)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    double num8 = source.ReadDouble();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              innerRadius[key] = num6;
            }
            while (source.TryReadFieldHeader(19));
            if (innerRadius != null)
              instance.DefenseInnerRadius = innerRadius;
            continue;
          case 20:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Field 20 is a uint-to-uint map with 20 as its continuation field.
            Dictionary<uint, uint> levelCap = instance.TroopsLevelCap;
            if (levelCap == null)
              levelCap = new Dictionary<uint, uint>();
            int num28;
            do
            {
              uint key = 0;
              uint num6 = 0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num28 = source.ReadFieldHeader()) > 0; )
              {
                switch (num28)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    uint num8 = source.ReadUInt32();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              levelCap[key] = num6;
            }
            while (source.TryReadFieldHeader(20));
            if (levelCap != null)
              instance.TroopsLevelCap = levelCap;
            continue;
          case 21:
            if (instance == null)
            {
              ParcelBuildingProto obj = new ParcelBuildingProto();
              ProtoReader.NoteObject(obj, source);
              instance = obj;
            }
            // Field 21 is a plain scalar, so the last occurrence wins.
            uint num30 = source.ReadUInt32();
            instance.BuildingSkin = num30;
            continue;
          case 22:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Field 22 uses the same inline uint-to-uint entry format, continuing while the next
            // header is 22.
            Dictionary<uint, uint> citizenCountRequired = instance.CitizenCountRequired;
            if (citizenCountRequired == null)
              citizenCountRequired = new Dictionary<uint, uint>();
            int num31;
            do
            {
              uint key = 0;
              uint num6 = 0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num31 = source.ReadFieldHeader()) > 0; )
              {
                switch (num31)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    uint num8 = source.ReadUInt32();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              citizenCountRequired[key] = num6;
            }
            while (source.TryReadFieldHeader(22));
            if (citizenCountRequired != null)
              instance.CitizenCountRequired = citizenCountRequired;
            continue;
          case 23:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // BuildingId is assigned only when ReadString returns non-null, so a null result
            // leaves any existing id in place.
            string str = source.ReadString();
            if (str != null)
              instance.BuildingId = str;
            continue;
          case 24:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            // Field 24 is another inline uint-to-uint map, merged into any existing
            // SentryUnitCounts.
            Dictionary<uint, uint> sentryUnitCounts = instance.SentryUnitCounts;
            if (sentryUnitCounts == null)
              sentryUnitCounts = new Dictionary<uint, uint>();
            int num33;
            do
            {
              uint key = 0;
              uint num6 = 0;
              SubItemToken token;
              for (token = ProtoReader.StartSubItem(source); (num33 = source.ReadFieldHeader()) > 0; )
              {
                switch (num33)
                {
                  case 1:
                    uint num7 = source.ReadUInt32();
                    key = num7;
                    continue;
                  case 2:
                    uint num8 = source.ReadUInt32();
                    num6 = num8;
                    continue;
                  default:
                    source.SkipField();
                    continue;
                }
              }
              ProtoReader.EndSubItem(token, source);
              sentryUnitCounts[key] = num6;
            }
            while (source.TryReadFieldHeader(24));
            if (sentryUnitCounts != null)
              instance.SentryUnitCounts = sentryUnitCounts;
            continue;
          case 25:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            List<uint> canAttackUnitTypes = instance.CanAttackUnitTypes;
            // list1 keeps the original reference, so the later assignment happens only when a new
            // list was created. Values read are appended and never replace what the list held
            // before.
            List<uint> list1 = canAttackUnitTypes;
            if (canAttackUnitTypes == null)
              canAttackUnitTypes = new List<uint>();
            // Both encodings of a repeated uint are accepted. A length-delimited header means the
            // packed form, where values are read back to back until the sub-item ends. For
            // example, a packed run holding 3 and 5 appends 3, then 5.
            if (source.WireType == WireType.String)
            {
              SubItemToken token;
              // HasSubValue returns true while varint data remains inside the packed bounds.
              // EndSubItem then returns the reader to the outer message.
              for (token = ProtoReader.StartSubItem(source); ProtoReader.HasSubValue(WireType.Variant, source);)
              {
                canAttackUnitTypes.Add(source.ReadUInt32());
              }
              ProtoReader.EndSubItem(token, source);
            }
            else
            {
              // In the unpacked form each value has its own header, and the loop continues while
              // the next header is field 25 again.
              int fieldNumber4 = source.FieldNumber;
              do
              {
                uint num35 = source.ReadUInt32();
                canAttackUnitTypes.Add(num35);
              }
              while (source.TryReadFieldHeader(fieldNumber4));
            }
            // Null means the existing list was appended to in place, so the property needs no
            // reassignment.
            List<uint> canAttackUnitTypes1 = list1 == canAttackUnitTypes ? null : canAttackUnitTypes;
            if (canAttackUnitTypes1 != null)
              instance.CanAttackUnitTypes = canAttackUnitTypes1;
            continue;
          // Unknown top-level fields still create the instance, so a message made only of unknown
          // fields yields a non-null object. The field is then skipped without being stored.
          default:
            if (instance == null)
            {
              ParcelBuildingProto instance1 = new ParcelBuildingProto();
              ProtoReader.NoteObject(instance1, source);
              instance = instance1;
            }
            source.SkipField();
            continue;
        }
      }
      // An empty message, or an end of bounds reached before any field, still produces a new
      // registered object. The method therefore never returns null.
      if (instance == null)
      {
        ParcelBuildingProto obj = new ParcelBuildingProto();
        ProtoReader.NoteObject(obj, source);
        instance = obj;
      }
      return instance;
    }

    /// <summary>
    /// Writes each duration as field 1 with the String wire type, followed by
    /// BclHelpers.WriteTimeSpan. A list whose runtime type is a subclass of List&lt;TimeSpan&gt; is
    /// rejected through ThrowUnexpectedSubtype. Because instance.GetType() is called first, a null
    /// list throws a NullReferenceException.
    /// </summary>
    private static void Write(List<TimeSpan> instance, ProtoWriter dest)
    {
      if (instance.GetType() != typeof (List<TimeSpan>))
        TypeModel.ThrowUnexpectedSubtype(typeof (List<TimeSpan>), instance.GetType());
      using (List<TimeSpan>.Enumerator enumerator = instance.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          TimeSpan timeSpan = enumerator.Current;
          ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
          BclHelpers.WriteTimeSpan(timeSpan, dest);
        }
      }
    }

    /// <summary>
    /// Reads the counterpart of the list Write above. Field 1 values are appended in wire order,
    /// and other fields are skipped. An existing list is appended to and not cleared, and an empty
    /// message returns a new empty list registered with NoteObject.
    /// </summary>
    private static List<TimeSpan> Read(List<TimeSpan> instance, ProtoReader source)
    {
      int num;
      while ((num = source.ReadFieldHeader()) > 0)
      {
        if (num == 1)
        {
          if (instance == null)
          {
            List<TimeSpan> timeSpanList = new List<TimeSpan>();
            ProtoReader.NoteObject(timeSpanList, source);
            instance = timeSpanList;
          }
          if (instance == null)
            instance = new List<TimeSpan>();
          // FieldNumber is 1 here, so the loop keeps decoding while consecutive headers are field
          // 1.
          int fieldNumber = source.FieldNumber;
          do
          {
            TimeSpan timeSpan = BclHelpers.ReadTimeSpan(source);
            instance.Add(timeSpan);
          }
          while (source.TryReadFieldHeader(fieldNumber));
        }
        else
        {
          if (instance == null)
          {
            List<TimeSpan> timeSpanList = new List<TimeSpan>();
            ProtoReader.NoteObject(timeSpanList, source);
            instance = timeSpanList;
          }
          source.SkipField();
        }
      }
      if (instance == null)
      {
        List<TimeSpan> timeSpanList = new List<TimeSpan>();
        ProtoReader.NoteObject(timeSpanList, source);
        instance = timeSpanList;
      }
      return instance;
    }

    /// <summary>
    /// Emits the response fields in ascending number order (1 to 6, then 51 and 52), skipping
    /// default values. Success and PendingPushNotifications are written only when true, strings
    /// only when non-null, and numbers only when non-zero. A response with every default value
    /// produces no bytes at all.
    /// </summary>
    private static void Write(ParcelRetrieveProtoResponse instance, ProtoWriter dest)
    {
      if (instance.GetType() != typeof (ParcelRetrieveProtoResponse))
        TypeModel.ThrowUnexpectedSubtype(typeof (ParcelRetrieveProtoResponse), instance.GetType());
      bool success = instance.Success;
      if (success)
      {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(success, dest);
      }
      string errorDetails = instance.ErrorDetails;
      if (errorDetails != null)
      {
        ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
        ProtoWriter.WriteString(errorDetails, dest);
      }
      uint errorType = instance.ErrorType;
      if (errorType != 0U)
      {
        ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
        ProtoWriter.WriteUInt32(errorType, dest);
      }
      double requestUnitCharge = instance.RequestUnitCharge;
      // The comparison with 0.0 skips both 0.0 and -0.0, because they compare equal, while NaN
      // compares unequal and is written. For example, a charge of 1.5 is written as field 4 in
      // 8-byte Fixed64 form.
      if (requestUnitCharge != 0.0)
      {
        ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, dest);
        ProtoWriter.WriteDouble(requestUnitCharge, dest);
      }
      // Each building becomes its own field 5 occurrence. A null list writes nothing, and an empty
      // list also writes nothing.
      List<ParcelBuildingProto> parcelBuildings = instance.ParcelBuildings;
      if (parcelBuildings != null)
      {
        List<ParcelBuildingProto> list = parcelBuildings;
        using (List<ParcelBuildingProto>.Enumerator enumerator = list.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            ParcelBuildingProto parcelBuildingProto = enumerator.Current;
            ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
            // StartSubItem and EndSubItem bracket the nested Write. This lets the writer produce
            // the length prefix covering that building's bytes, so every StartSubItem needs its
            // matching EndSubItem.
            SubItemToken token = ProtoWriter.StartSubItem(parcelBuildingProto, dest);
            Serializer.Write(parcelBuildingProto, dest);
            ProtoWriter.EndSubItem(token, dest);
          }
        }
      }
      List<ParcelBuildingListItemProto> buildingMenuItems = instance.ParcelBuildingMenuItems;
      if (buildingMenuItems != null)
      {
        List<ParcelBuildingListItemProto> list = buildingMenuItems;
        using (List<ParcelBuildingListItemProto>.Enumerator enumerator = list.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            ParcelBuildingListItemProto buildingListItemProto = enumerator.Current;
            // Menu items follow the same pattern as field 6, using the Write overload for
            // ParcelBuildingListItemProto.
            ProtoWriter.WriteFieldHeader(6, WireType.String, dest);
            SubItemToken token = ProtoWriter.StartSubItem(buildingListItemProto, dest);
            Serializer.Write(buildingListItemProto, dest);
            ProtoWriter.EndSubItem(token, dest);
          }
        }
      }
      string correlationId = instance.CorrelationId;
      if (correlationId != null)
      {
        // CorrelationId and PendingPushNotifications use the high field numbers 51 and 52 and are
        // written after all the lower-numbered fields.
        ProtoWriter.WriteFieldHeader(51, WireType.String, dest);
        ProtoWriter.WriteString(correlationId, dest);
      }
      bool pendingPushNotifications = instance.PendingPushNotifications;
      // Field 52 is the last field, so returning early when the flag is false skips only its
      // header and value.
      if (!pendingPushNotifications)
        return;
      ProtoWriter.WriteFieldHeader(52, WireType.Variant, dest);
      ProtoWriter.WriteBoolean(pendingPushNotifications, dest);
    }
  }
}
