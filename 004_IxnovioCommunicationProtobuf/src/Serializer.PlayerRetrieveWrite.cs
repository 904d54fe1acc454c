/*
 * Turns a PlayerRetrieveProtoResponse into protobuf wire format through a ProtoWriter, writing its
 * fields in ascending field-number order. Scalars and strings are written only when they differ
 * from their default (false, zero, null, TimeSpan.Zero), but every DateTime field is written
 * unconditionally. Each collection element and each nested object becomes a length-delimited entry
 * under its field's number, opened with StartSubItem, filled by the Write overload for its type,
 * and closed with EndSubItem. Dictionaries go out as repeated entries whose body holds the key as
 * field 1 and the value as field 2.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

namespace Ixnovio.Communication.Protobuf {
    public sealed partial class Serializer : TypeModel {
#pragma warning disable 162
        /// <summary>
        /// Writes every field of obj straight into dest with no buffering of its own, so the caller
        /// must have positioned dest where this message's body belongs; obj must not be null,
        /// because GetType is called on it first.
        /// </summary>
        private static void Write(PlayerRetrieveProtoResponse obj, ProtoWriter dest) {
            // Only the exact type is accepted, so an instance of a subclass is rejected through
            // ThrowUnexpectedSubtype rather than being written with just the fields listed below.
            if (System.Object.ReferenceEquals(obj.GetType(), typeof(PlayerRetrieveProtoResponse)) == false) {
                TypeModel.ThrowUnexpectedSubtype(typeof(PlayerRetrieveProtoResponse), obj.GetType());
            }
            // A false Success produces no bytes at all, and a reader then sees the absent field as
            // false, which gives the same result.
            bool val0 = obj.Success;
            if (val0 != false) {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
                ProtoWriter.WriteBoolean(val0, dest);
            }
            
            // Only null is skipped here: an empty string is still written, as a header followed by
            // a zero length.
            string val1 = obj.ErrorDetails;
            if (val1 != null) {
                ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                ProtoWriter.WriteString(val1, dest);
            }
            
            // Zero is omitted, and any other value becomes a varint, for example 5 takes one byte
            // and 300 takes two.
            uint val2 = obj.ErrorType;
            if (val2 != 0) {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val2, dest);
            }
            
            string val3 = obj.NickName;
            if (val3 != null) {
                ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
                ProtoWriter.WriteString(val3, dest);
            }
            
            // Avatar is a signed int written with WriteInt32, so under protobuf's int32 encoding a
            // negative value costs ten bytes while zero costs none.
            int val4 = obj.Avatar;
            if (val4 != 0) {
                ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
                ProtoWriter.WriteInt32(val4, dest);
            }
            
            // A repeated field: each element gets its own field-6 header, so an empty sequence
            // writes nothing and reads back the same as null.
            IEnumerable<ResourceProto> val5 = obj.UpdatedPlayerInventory;
            if (val5 != null) {
                IEnumerable<ResourceProto> items = val5;
                using (IEnumerator<ResourceProto> enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        ResourceProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(6, WireType.String, dest);
                        // StartSubItem opens a length-prefixed body and returns a token that
                        // EndSubItem later uses to close it; the two calls must pair up in nesting
                        // order around the element's own Write.
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // Building entries go under field 7, element by element, in the order the sequence
            // yields them.
            IEnumerable<BuildingProto> val6 = obj.TileBuildings;
            if (val6 != null) {
                IEnumerable<BuildingProto> items = val6;
                using (IEnumerator<BuildingProto> enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        BuildingProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(7, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // Available and training troop units share the BarrackUnitProto element type, so only
            // the field numbers 8 and 9 tell the two lists apart on the wire.
            IEnumerable<BarrackUnitProto> val7 = obj.AvailableTroopUnits;
            if (val7 != null) {
                IEnumerable<BarrackUnitProto> items = val7;
                using (IEnumerator<BarrackUnitProto> enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        BarrackUnitProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(8, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The training list is enumerated the same way, under field 9 instead of 8.
            IEnumerable<BarrackUnitProto> val8 = obj.TrainingTroopUnits;
            if (val8 != null) {
                IEnumerable<BarrackUnitProto> items = val8;
                using (IEnumerator<BarrackUnitProto> enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        BarrackUnitProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(9, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // Each outer entry of the nested map is one field-10 body written by the KeyValuePair
            // overload of Write. Dictionary enumeration order is undefined, so entry order on the
            // wire can differ between two equal dictionaries.
            Dictionary<uint, Dictionary<uint, TroopUnitProto>> val9 = obj.TroopStats;
            if (val9 != null) {
                Dictionary<uint, Dictionary<uint, TroopUnitProto>> items = val9;
                using (Dictionary<uint, Dictionary<uint, TroopUnitProto>>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<uint, Dictionary<uint, TroopUnitProto>> item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(10, WireType.String, dest);
                        // The body is opened with null rather than an instance, the same as for
                        // each map entry further down.
                        SubItemToken token0 = ProtoWriter.StartSubItem((object) null, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The DateTime has no default check, so even DateTime.MinValue produces a field 11.
            // BclHelpers writes it as a nested body, hence WireType.String.
            DateTime val10 = obj.NextCitizenAvailableAt;
            ProtoWriter.WriteFieldHeader(11, WireType.String, dest);
            BclHelpers.WriteDateTime(val10, dest);
            // A citizen count of zero is left off the wire.
            uint val11 = obj.CitizenCount;
            if (val11 != 0) {
                ProtoWriter.WriteFieldHeader(12, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val11, dest);
            }
            
            // List enumeration throws InvalidOperationException if ResearchItems is modified while
            // it is being written.
            List<ResearchItemProto> val12 = obj.ResearchItems;
            if (val12 != null) {
                List<ResearchItemProto> items = val12;
                using (List<ResearchItemProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        ResearchItemProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(13, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // A single nested message: when it is null field 14 is absent, and a reader leaves the
            // property at its default.
            ResearchItemProto val13 = obj.CurrentResearchItem;
            if (val13 != null) {
                ProtoWriter.WriteFieldHeader(14, WireType.String, dest);
                SubItemToken token0 = ProtoWriter.StartSubItem(val13, dest);
                Write(val13, dest);
                ProtoWriter.EndSubItem(token0, dest);
            }
            
            // Each scholar cost resource becomes its own field-15 entry.
            List<ResourceProto> val14 = obj.ScholarCostList;
            if (val14 != null) {
                List<ResourceProto> items = val14;
                using (List<ResourceProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        ResourceProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(15, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // Zero scholars writes nothing.
            uint val15 = obj.ScholarCount;
            if (val15 != 0) {
                ProtoWriter.WriteFieldHeader(16, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val15, dest);
            }
            
            // The field numbers jump from 16 to 18 here and from 18 to 20 below, so a reader has
            // to match fields by number, never by position.
            List<ResourceProto> val16 = obj.VacantCost;
            if (val16 != null) {
                List<ResourceProto> items = val16;
                using (List<ResourceProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        ResourceProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(18, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The great hall level goes under field 20 and only when it is nonzero.
            uint val17 = obj.GreatHallLevel;
            if (val17 != 0) {
                ProtoWriter.WriteFieldHeader(20, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val17, dest);
            }
            
            // Card inventory entries use field 21 and the CardProto overload of Write.
            IEnumerable<CardProto> val18 = obj.UpdatedCardInventory;
            if (val18 != null) {
                IEnumerable<CardProto> items = val18;
                using (IEnumerator<CardProto> enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        CardProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(21, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The tax boost start and end times are always written, like every DateTime here; only
            // the duration that follows is skipped when it is zero.
            DateTime val19 = obj.TaxBoostStartAt;
            ProtoWriter.WriteFieldHeader(22, WireType.String, dest);
            BclHelpers.WriteDateTime(val19, dest);
            DateTime val20 = obj.TaxBoostEndAt;
            ProtoWriter.WriteFieldHeader(23, WireType.String, dest);
            BclHelpers.WriteDateTime(val20, dest);
            // TimeSpan.Zero is the only duration left out; negative durations still get written.
            TimeSpan val21 = obj.TaxBoostDuration;
            if (val21 != TimeSpan.Zero) {
                ProtoWriter.WriteFieldHeader(24, WireType.String, dest);
                BclHelpers.WriteTimeSpan(val21, dest);
            }
            
            // The last tax collection time goes under field 25 even when it holds its default
            // value.
            DateTime val22 = obj.TaxLastCollectedAt;
            ProtoWriter.WriteFieldHeader(25, WireType.String, dest);
            BclHelpers.WriteDateTime(val22, dest);
            // A production rate of zero is omitted.
            uint val23 = obj.CitizenTaxProductionRate;
            if (val23 != 0) {
                ProtoWriter.WriteFieldHeader(26, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val23, dest);
            }
            
            // Map entry layout: for {3 → r}, field 27 opens a body containing key 3 as field 1 and
            // then r as a nested field 2. A key of 0 writes no field 1, and a reader fills in 0
            // for it, which gives the same result; a null value yields an entry that holds only
            // the key.
            Dictionary<uint, ResourceProto> val24 = obj.BattleCost;
            if (val24 != null) {
                Dictionary<uint, ResourceProto> items = val24;
                using (Dictionary<uint, ResourceProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<uint, ResourceProto> item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(27, WireType.String, dest);
                        // token0 covers the whole entry, while token1 below covers only the value,
                        // so token1 must be closed first.
                        SubItemToken token0 = ProtoWriter.StartSubItem((object) null, dest);
                        uint sub1 = item.Key;
                        if (sub1 != 0) {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
                            ProtoWriter.WriteUInt32(sub1, dest);
                        }
                        
                        ResourceProto sub2 = item.Value;
                        if (sub2 != null) {
                            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                            SubItemToken token1 = ProtoWriter.StartSubItem(sub2, dest);
                            Write(sub2, dest);
                            ProtoWriter.EndSubItem(token1, dest);
                        }
                        
                        // The outer entry is closed only after the inner value body, which keeps
                        // the length prefixes correctly nested.
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The level end time is always written under field 28.
            DateTime val25 = obj.GhLevelEndAt;
            ProtoWriter.WriteFieldHeader(28, WireType.String, dest);
            BclHelpers.WriteDateTime(val25, dest);
            // Inventory queue transactions are written in enumeration order, one field-29 entry
            // each.
            IEnumerable<TransactionProto> val26 = obj.InventoryQueue;
            if (val26 != null) {
                IEnumerable<TransactionProto> items = val26;
                using (IEnumerator<TransactionProto> enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        TransactionProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(29, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // A multiplier of zero is skipped.
            uint val27 = obj.TaxBoostMultiplier;
            if (val27 != 0) {
                ProtoWriter.WriteFieldHeader(30, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val27, dest);
            }
            
            // The float goes out as four fixed bytes. Because -0.0f compares equal to 0 it is
            // skipped, while NaN compares unequal and so is written.
            float val28 = obj.TaxMaxDuration;
            if (val28 != 0) {
                ProtoWriter.WriteFieldHeader(31, WireType.Fixed32, dest);
                ProtoWriter.WriteSingle(val28, dest);
            }
            
            // TaxReserve is signed, so a negative reserve takes the ten-byte int32 varint form.
            int val29 = obj.TaxReserve;
            if (val29 != 0) {
                ProtoWriter.WriteFieldHeader(32, WireType.Variant, dest);
                ProtoWriter.WriteInt32(val29, dest);
            }
            
            // Theme zero is omitted.
            uint val30 = obj.Theme;
            if (val30 != 0) {
                ProtoWriter.WriteFieldHeader(33, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val30, dest);
            }
            
            // Each matchmaking cost resource becomes its own field-34 entry.
            List<ResourceProto> val31 = obj.MatchMakingCost;
            if (val31 != null) {
                List<ResourceProto> items = val31;
                using (List<ResourceProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        ResourceProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(34, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The daily crate availability time is written unconditionally under field 35.
            DateTime val32 = obj.DailyCrateAvailableAt;
            ProtoWriter.WriteFieldHeader(35, WireType.String, dest);
            BclHelpers.WriteDateTime(val32, dest);
            // A bonus stack of zero writes nothing.
            uint val33 = obj.DailyCrateBonusStack;
            if (val33 != 0) {
                ProtoWriter.WriteFieldHeader(36, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val33, dest);
            }
            
            // A uint-to-uint map: {5 → 0} writes a field-37 entry whose body holds only key 5, and
            // {0 → 0} still writes an entry, just with an empty body.
            Dictionary<uint, uint> val34 = obj.DailyCrateBonusTypes;
            if (val34 != null) {
                Dictionary<uint, uint> items = val34;
                using (Dictionary<uint, uint>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<uint, uint> item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(37, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem((object) null, dest);
                        uint sub1 = item.Key;
                        if (sub1 != 0) {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
                            ProtoWriter.WriteUInt32(sub1, dest);
                        }
                        
                        uint sub2 = item.Value;
                        if (sub2 != 0) {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
                            ProtoWriter.WriteUInt32(sub2, dest);
                        }
                        
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // Building list items under field 38 come from a List, so changing that list mid-write
            // throws.
            List<BuildingListItemProto> val35 = obj.TileBuildingList;
            if (val35 != null) {
                List<BuildingListItemProto> items = val35;
                using (List<BuildingListItemProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        BuildingListItemProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(38, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // Doubles go out as eight fixed bytes under Fixed64, and any value other than zero or
            // negative zero is written.
            double val36 = obj.TaxBonusLevel1;
            if (val36 != 0) {
                ProtoWriter.WriteFieldHeader(39, WireType.Fixed64, dest);
                ProtoWriter.WriteDouble(val36, dest);
            }
            
            // The second tax bonus level follows the same rule under field 40.
            double val37 = obj.TaxBonusLevel2;
            if (val37 != 0) {
                ProtoWriter.WriteFieldHeader(40, WireType.Fixed64, dest);
                ProtoWriter.WriteDouble(val37, dest);
            }
            
            // Achievements use the same entry layout as BattleCost: the key as field 1 when it is
            // nonzero, and the achievement as nested field 2 when it is non-null.
            Dictionary<uint, PlayerAchievementProto> val38 = obj.PlayerAchievements;
            if (val38 != null) {
                Dictionary<uint, PlayerAchievementProto> items = val38;
                using (Dictionary<uint, PlayerAchievementProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<uint, PlayerAchievementProto> item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(41, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem((object) null, dest);
                        uint sub1 = item.Key;
                        if (sub1 != 0) {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
                            ProtoWriter.WriteUInt32(sub1, dest);
                        }
                        
                        PlayerAchievementProto sub2 = item.Value;
                        if (sub2 != null) {
                            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                            SubItemToken token1 = ProtoWriter.StartSubItem(sub2, dest);
                            Write(sub2, dest);
                            ProtoWriter.EndSubItem(token1, dest);
                        }
                        
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // Updated achievements are written as a plain repeated field 42, with no keys.
            List<UpdatedAchievementProto> val39 = obj.UpdatedAchievements;
            if (val39 != null) {
                List<UpdatedAchievementProto> items = val39;
                using (List<UpdatedAchievementProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        UpdatedAchievementProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(42, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The research bonus for each production building is written separately, under fields
            // 43 and 44.
            double val40 = obj.LumberMillResearchBonus;
            if (val40 != 0) {
                ProtoWriter.WriteFieldHeader(43, WireType.Fixed64, dest);
                ProtoWriter.WriteDouble(val40, dest);
            }
            
            double val41 = obj.StoneQuarryResearchBonus;
            if (val41 != 0) {
                ProtoWriter.WriteFieldHeader(44, WireType.Fixed64, dest);
                ProtoWriter.WriteDouble(val41, dest);
            }
            
            // A single nested resource that is omitted entirely when it is null.
            ResourceProto val42 = obj.CardDealerSummonCost;
            if (val42 != null) {
                ProtoWriter.WriteFieldHeader(45, WireType.String, dest);
                SubItemToken token0 = ProtoWriter.StartSubItem(val42, dest);
                Write(val42, dest);
                ProtoWriter.EndSubItem(token0, dest);
            }
            
            // Each research bonus becomes a field-46 entry.
            List<ResearchBonusProto> val43 = obj.ResearchBonuses;
            if (val43 != null) {
                List<ResearchBonusProto> items = val43;
                using (List<ResearchBonusProto>.Enumerator enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        ResearchBonusProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(46, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
            // The tutorial id follows the same null-only skip as the other strings, so an empty id
            // is still sent.
            string val44 = obj.TutorialId;
            if (val44 != null) {
                ProtoWriter.WriteFieldHeader(47, WireType.String, dest);
                ProtoWriter.WriteString(val44, dest);
            }
            
            // Checkpoint zero is left off the wire.
            uint val45 = obj.TutorialCheckpoint;
            if (val45 != 0) {
                ProtoWriter.WriteFieldHeader(48, WireType.Variant, dest);
                ProtoWriter.WriteUInt32(val45, dest);
            }
            
            // The radius and unit charge are both doubles that are skipped only at zero.
            double val46 = obj.PlayableRadius;
            if (val46 != 0) {
                ProtoWriter.WriteFieldHeader(49, WireType.Fixed64, dest);
                ProtoWriter.WriteDouble(val46, dest);
            }
            
            double val47 = obj.RequestUnitCharge;
            if (val47 != 0) {
                ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, dest);
                ProtoWriter.WriteDouble(val47, dest);
            }
            
            // The correlation id is written as a plain string under field 51 whenever it is
            // non-null.
            string val48 = obj.CorrelationId;
            if (val48 != null) {
                ProtoWriter.WriteFieldHeader(51, WireType.String, dest);
                ProtoWriter.WriteString(val48, dest);
            }
            
            // Only true is written; false is absent and reads back as false.
            bool val49 = obj.PendingPushNotifications;
            if (val49 != false) {
                ProtoWriter.WriteFieldHeader(52, WireType.Variant, dest);
                ProtoWriter.WriteBoolean(val49, dest);
            }
            
            // Alert icons make up the last field, 53, and once they are written the message body
            // is complete with no terminator added.
            IEnumerable<AlertIconProto> val50 = obj.AlertIcons;
            if (val50 != null) {
                IEnumerable<AlertIconProto> items = val50;
                using (IEnumerator<AlertIconProto> enumerator = items.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        AlertIconProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(53, WireType.String, dest);
                        SubItemToken token0 = ProtoWriter.StartSubItem(item, dest);
                        Write(item, dest);
                        ProtoWriter.EndSubItem(token0, dest);
                    }
                }
            }
            
        }
#pragma warning restore 162
    }
}
