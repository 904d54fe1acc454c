/*
 * Writes one ParcelBuildingProto to a protobuf-net ProtoWriter, emitting its properties under
 * field numbers 1 through 25 in ascending order. Most uint scalars are varints that are skipped
 * when zero. Rotation is written whenever it is non-null, and the two DateTime fields are written
 * on every call. Each dictionary property becomes repeated length-delimited entries, each a nested
 * message with the key in field 1 and the value in field 2. Entries whose values are lists are
 * passed to Write overloads that take the key-value pair. The only state involved is the writer,
 * which receives every field in sequence.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using global::Ixnovio.Communication.Protobuf;

namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : TypeModel
    {
        #region Writers
        /// <summary>
        /// Writes only this object's fields and never opens a sub-item for the object itself, so
        /// any length prefix or group around these fields comes from the caller.
        /// </summary>
        private static void Write(ParcelBuildingProto obj, ProtoWriter writer)
        {
            // Only the exact ParcelBuildingProto type gets past this check. A subclass instance is
            // handed to ThrowUnexpectedSubtype with both types, because the field list below
            // covers only this type's members.
            if(obj.GetType() != typeof(ParcelBuildingProto)) ThrowUnexpectedSubtype(typeof(ParcelBuildingProto), obj.GetType());
            // One uint local is reused for every plain uint field (1, 3, 4, 5 and 21), and also
            // for Rotation after it is unwrapped.
            uint val;
            val = obj.ParcelBuildingType;
            // A zero value is never emitted, so on the wire an absent field 1 and a value of 0
            // look the same to a reader.
            if(val != (uint)0)
            {
                // The header (field number plus wire type) must come right before its value;
                // changing the number or wire type here breaks compatibility with readers built
                // for field 1 as a varint.
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(val, writer);
            }
            // Rotation is checked against null rather than zero. A value of 0 is still written, so
            // "no rotation" (field absent) stays distinct from a rotation of zero.
            if(obj.Rotation != null)
            {
                // The cast reads the underlying number, which is present once the null check has
                // passed.
                val = (uint)obj.Rotation;
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(val, writer);
            }
            // LotId, BuildingSize and BuildingLevel follow the same zero-skip rule, as fields 3, 4
            // and 5.
            val = obj.LotId;
            if(val != (uint)0)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(val, writer);
            }
            val = obj.BuildingSize;
            if(val != (uint)0)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(val, writer);
            }
            val = obj.BuildingLevel;
            if(val != (uint)0)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(val, writer);
            }
            // Unlike the uint fields, the two DateTime values have no default check and are
            // written on every call, even when they hold DateTime's default.
            DateTime newVal;
            newVal = obj.LevelStartAt;
            // WireType.String marks field 6 as length-delimited, because BclHelpers.WriteDateTime
            // writes the value as a nested structure rather than a single scalar.
            ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
            BclHelpers.WriteDateTime(newVal, writer);
            newVal = obj.LevelAvailableAt;
            // Field 7 uses the same length-delimited DateTime encoding as field 6.
            ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
            BclHelpers.WriteDateTime(newVal, writer);
            Dictionary<uint, uint> dictVal;
            // BuildingHp is written as field 8. A null dictionary writes nothing, and an empty one
            // also writes nothing because the loop never runs.
            dictVal = obj.BuildingHp;
            if(dictVal != null)
            {
                // The enumerator is disposed in finally, as foreach would do, so it is released
                // even if a write throws partway through. Changing the dictionary during this loop
                // makes MoveNext throw.
                var dictEnum = dictVal.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        // Each pair gets its own field-8 occurrence; the map is the whole set of
                        // repeated entries. Entry order follows the dictionary's enumeration
                        // order.
                        ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                        // StartSubItem with null opens a length-delimited nested message, and the
                        // returned token must go to the matching EndSubItem. Leaving an entry
                        // unclosed or closing it twice corrupts everything written after it.
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        // Inside an entry a zero key is omitted. For example, the pair {0, 5}
                        // encodes as only field 2 = 5, and the key is carried by its absence.
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        // A zero value is also omitted. The pair {3, 0} carries only field 1 = 3,
                        // while {0, 0} becomes an empty nested message that still counts as a
                        // field-8 entry.
                        if((uint)dictVal_ != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictVal_, writer);
                        }
                        // Closing the sub-item finishes this entry's length-delimited frame, so
                        // the next field header lands outside it.
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            Dictionary<uint, List<ResourceProto>> dict;
            // StorageItems maps a uint to a list of ResourceProto and is written as repeated
            // field-9 entries.
            dict = obj.StorageItems;
            if(dict != null)
            {
                var dictEnum = dict.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        // This call picks the Write overload for KeyValuePair<uint,
                        // List<ResourceProto>>, which writes only the entry's contents. The
                        // surrounding frame is opened and closed here.
                        Write(tmpPair, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            Dictionary<uint, List<TimeSpan>> dict_;
            // DefenseUnitsGenerationTimeSpans goes out as field 10 and has its own dictionary
            // local and enumerator names.
            dict_ = obj.DefenseUnitsGenerationTimeSpans;
            if(dict_ != null)
            {
                var dictEnum_ = dict_.GetEnumerator();
                try
                {
                    while(dictEnum_.MoveNext())
                    {
                        var tmpPair_ = dictEnum_.Current;
                        SubItemToken token_;
                        ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                        token_ = ProtoWriter.StartSubItem(null, writer);
                        // Because this pair holds a List<TimeSpan>, overload resolution picks a
                        // different Write than the one used for the ResourceProto lists.
                        Write(tmpPair_, writer);
                        ProtoWriter.EndSubItem(token_, writer);
                    }
                }
                finally
                {
                    dictEnum_.Dispose();
                }
            }
            Dictionary<uint, uint> dictUint;
            // dictUint is reused for every Dictionary<uint, uint> from here on: fields 11, 20, 22
            // and 24.
            dictUint = obj.DefenseDamageValue;
            if(dictUint != null)
            {
                var dictEnum = dictUint.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        // DefenseDamageValue entries are field 11 and use the same key/value
                        // zero-skip rules as BuildingHp.
                        ProtoWriter.WriteFieldHeader(11, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((uint)dictVal_ != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            Dictionary<uint, TimeSpan> dictTime;
            // dictTime is reused later for BuildWaitTime (field 16). Here it holds
            // DefenseDamageFrequency, written as field 12.
            dictTime = obj.DefenseDamageFrequency;
            if(dictTime != null)
            {
                var dictEnum = dictTime.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(12, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        // TimeSpan.Zero values are left out of the entry. A frequency of zero
                        // seconds under key 2 therefore encodes as just field 1 = 2.
                        if((TimeSpan)dictVal_ != TimeSpan.Zero)
                        {
                            // A nonzero TimeSpan is length-delimited because
                            // BclHelpers.WriteTimeSpan writes it as a nested structure, so the
                            // header uses WireType.String, not Variant.
                            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                            BclHelpers.WriteTimeSpan(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            Dictionary<uint, uint> dictVal__;
            // UpgradeGhLevelRequired goes out as field 13 through its own local, with the same
            // uint map entry layout as the other uint-to-uint dictionaries.
            dictVal__ = obj.UpgradeGhLevelRequired;
            if(dictVal__ != null)
            {
                var dictEnum = dictVal__.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(13, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((uint)dictVal_ != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            Dictionary<uint, double> dictDouble;
            // dictDouble is reused for fields 14, 17, 18 and 19. This first use writes
            // DefenseTargetRange as field 14.
            dictDouble = obj.DefenseTargetRange;
            if(dictDouble != null)
            {
                var dictEnum = dictDouble.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(14, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        // The comparison uses IEEE equality, so -0.0 also counts as zero and is
                        // omitted, while NaN is unequal to 0 and is written.
                        if((double)dictVal_ != 0D)
                        {
                            // A double is always eight bytes on the wire, so the value uses
                            // Fixed64 rather than a varint.
                            ProtoWriter.WriteFieldHeader(2, WireType.Fixed64, writer);
                            ProtoWriter.WriteDouble(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            Dictionary<uint, List<ResourceProto>> tmpList;
            // BuildCost, despite the local's name, is a dictionary of resource lists written as
            // field 15 through the same pair overload as StorageItems.
            tmpList = obj.BuildCost;
            if(tmpList != null)
            {
                var dictEnum = tmpList.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(15, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        Write(tmpPair, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            // The TimeSpan dictionary local is reassigned rather than redeclared. BuildWaitTime
            // (field 16) follows the same zero-skip TimeSpan entry rules as field 12.
            dictTime = obj.BuildWaitTime;
            if(dictTime != null)
            {
                var dictEnum = dictTime.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(16, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((TimeSpan)dictVal_ != TimeSpan.Zero)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                            BclHelpers.WriteTimeSpan(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            // DefenseSplashRadius reuses the double map layout as field 17.
            dictDouble = obj.DefenseSplashRadius;
            if(dictDouble != null)
            {
                var dictEnum = dictDouble.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(17, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((double)dictVal_ != 0D)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Fixed64, writer);
                            ProtoWriter.WriteDouble(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            // DefenseDamageDelay is field 18, with the same Fixed64 value and zero omission.
            dictDouble = obj.DefenseDamageDelay;
            if(dictDouble != null)
            {
                var dictEnum = dictDouble.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(18, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((double)dictVal_ != 0D)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Fixed64, writer);
                            ProtoWriter.WriteDouble(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            // DefenseInnerRadius is field 19, the last of the double-valued maps.
            dictDouble = obj.DefenseInnerRadius;
            if(dictDouble != null)
            {
                var dictEnum = dictDouble.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(19, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((double)dictVal_ != 0D)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Fixed64, writer);
                            ProtoWriter.WriteDouble(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            // TroopsLevelCap reuses the uint map local and layout as field 20.
            dictUint = obj.TroopsLevelCap;
            if(dictUint != null)
            {
                var dictEnum = dictUint.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(20, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((uint)dictVal_ != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            // BuildingSkin is a plain scalar placed between map fields so that headers keep rising
            // in number. It is skipped when zero, like fields 1 and 3 to 5.
            val = obj.BuildingSkin;
            if(val != (uint)0)
            {
                ProtoWriter.WriteFieldHeader(21, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(val, writer);
            }
            // CitizenCountRequired goes out as uint map entries under field 22.
            dictUint = obj.CitizenCountRequired;
            if(dictUint != null)
            {
                var dictEnum = dictUint.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(22, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((uint)dictVal_ != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            string tmpString;
            tmpString = obj.BuildingId;
            // Only null is skipped, so an empty BuildingId is still written as field 23 with a
            // zero length.
            if(tmpString != null)
            {
                ProtoWriter.WriteFieldHeader(23, WireType.String, writer);
                ProtoWriter.WriteString(tmpString, writer);
            }
            // SentryUnitCounts goes out as field 24, the last map in the message.
            dictUint = obj.SentryUnitCounts;
            if(dictUint != null)
            {
                var dictEnum = dictUint.GetEnumerator();
                try
                {
                    while(dictEnum.MoveNext())
                    {
                        var tmpPair = dictEnum.Current;
                        SubItemToken token;
                        ProtoWriter.WriteFieldHeader(24, WireType.String, writer);
                        token = ProtoWriter.StartSubItem(null, writer);
                        var dictKey = tmpPair.Key;
                        if((uint)dictKey != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictKey, writer);
                        }
                        var dictVal_ = tmpPair.Value;
                        if((uint)dictVal_ != 0U)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(dictVal_, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    dictEnum.Dispose();
                }
            }
            List<uint> listVal;
            // CanAttackUnitTypes is written unpacked: each element gets its own field-25 varint
            // header. Elements are not zero-checked, so [3, 0, 7] writes three header-value pairs
            // and keeps both the count and the order.
            listVal = obj.CanAttackUnitTypes;
            if(listVal != null)
            {
                var listEnum = listVal.GetEnumerator();
                try
                {
                    while(listEnum.MoveNext())
                    {
                        var tmpVal = listEnum.Current;
                        ProtoWriter.WriteFieldHeader(25, WireType.Variant, writer);
                        ProtoWriter.WriteUInt32(tmpVal, writer);
                    }
                }
                finally
                {
                    // Disposing the list enumerator in finally mirrors the dictionary loops above
                    // and ends the message's last field.
                    listEnum.Dispose();
                }
            }
        }
        #endregion
    }
}
