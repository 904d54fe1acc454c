/*
 * Holds one building placed on a parcel: its type, skin, level, lot position, rotation, size,
 * build timing and per-level stat tables. Instances come from the constructors or from the
 * explicit conversion of a ParcelBuildingProto. The conversion maps each proto map into a
 * dictionary, substitutes empty ones for null maps and converts numeric values to float where the
 * table needs it. Every constructor assigns a fresh random BaseBuildingId and calls
 * ResetIEnumerables, so the tables that method covers start empty instead of null. Build state is
 * not stored: it is derived from BuildingAvailableAt against IxnovioTime.UtcNow, so it changes as
 * time passes without any setter being called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Time;
using UnityEngine;

namespace Ixnovio.Api.Poco
{
    public class ParcelBuilding
    {
        /// <summary>
        /// Cache for IsMaxLevel, filled on the first read and then kept; changing BuildingLevel or
        /// BuildingHp afterwards does not recompute it.
        /// </summary>
        private bool? _isMaxLevel;
        /// <summary>
        /// The cell argument is the packed lot index that GridPos decodes.
        /// </summary>
        public ParcelBuilding(ParcelBuildingTypeEnum buildingType, uint level, uint cell, int rotation, uint size = 1)
        {
            ParcelBuildingType = buildingType;
            BuildingLevel = level;
            LotId = cell;
            Rotation = rotation;
            BuildingSize = size;
            BaseBuildingId = Guid.NewGuid();
            ResetIEnumerables();
        }

        /// <summary>
        /// Takes grid coordinates instead; the GridPos setter packs them into LotId.
        /// </summary>
        public ParcelBuilding(ParcelBuildingTypeEnum buildingType, uint level, Vector2 cell, int rotation, uint size = 1)
        {
            ParcelBuildingType = buildingType;
            BuildingLevel = level;
            GridPos = cell;
            Rotation = rotation;
            BuildingSize = size;
            BaseBuildingId = Guid.NewGuid();
            ResetIEnumerables();
        }

        /// <summary>
        /// Used as the fallback building wherever a proto carries no building, giving a new Guid
        /// and empty tables.
        /// </summary>
        public ParcelBuilding()
        {
            BaseBuildingId = Guid.NewGuid();
            ResetIEnumerables();
        }

        public Guid BaseBuildingId { get; set; }

        public ParcelBuildingTypeEnum ParcelBuildingType { get; set; }

        public BuildingSkinEnum ParcelBuildingSkin { get; set; }

        public int Rotation { get; set; }

        public uint LotId { get; set; }

        public string BuildingId { get; set; }

        /// <summary>
        /// LotId packs a grid 32 cells wide: x = LotId / 32 (integer division) and y = LotId % 32.
        /// For example, LotId 70 gives (2, 6), and setting (2, 6) stores 2 * 32 + 6 = 70. The
        /// setter rounds to the nearest int, so y must stay in 0..31 for the value to round-trip.
        /// </summary>
        public Vector2 GridPos { get { return new Vector2(LotId / 32, LotId % 32); } set { LotId = (uint)Mathf.RoundToInt(value.x * 32 + value.y); } }

        public uint BuildingSize { get; set; }

        public uint BuildingLevel { get; set; }

        public bool IsMaxLevel
        {
            // A level at or above the highest BuildingHp key counts as max; with keys 1..5, level
            // 5 gives true. Max throws InvalidOperationException if BuildingHp is empty, so the
            // table must be filled before the first read.
            get { return (_isMaxLevel ?? (_isMaxLevel = BuildingLevel >= BuildingHp.Keys.Max())).Value; }
        }

        public DateTime BuildingAvailableAt { get; set; }

        public DateTime BuildingStartAt { get; set; }

        /// <summary>
        /// A time equal to or earlier than the game clock counts as finished.
        /// </summary>
        public bool IsDoneBuilding { get { return BuildingAvailableAt <= IxnovioTime.UtcNow; } }

        /// <summary>
        /// Unfinished at a level above 1 means an upgrade is running; the unfinished level-1 case
        /// is reported separately by IsConstructingFirstLevel.
        /// </summary>
        public bool IsUpgrading { get { return !IsDoneBuilding && BuildingLevel > 1; } }

        public bool IsConstructingFirstLevel { get { return !IsDoneBuilding && BuildingLevel == 1; } }

        public Dictionary<uint, TimeSpan> BuildWaitTime { get; set; }

        public Dictionary<uint, uint> UpgradeGHLevelRequired { get; set; }

        public Dictionary<uint, List<Resource>> StorageItems { get; set; }

        public Dictionary<uint, List<Resource>> BuildCost { get; set; }

        public Dictionary<uint, uint> TroopLevelsCap { get; set; }

        public Dictionary<uint, uint> CitizenCountRequired { get; set; }

        /// <summary>
        /// IsMaxLevel compares BuildingLevel against these keys, so they act as level numbers.
        /// </summary>
        public Dictionary<uint, uint> BuildingHp { get; set; }

        public Dictionary<uint, List<TimeSpan>> DefenseUnitsGenerationTimeSpans { get; set; }

        public Dictionary<uint, uint> DefenseDamageValue { get; set; }

        public Dictionary<uint, float> DefenseTargetRange { get; set; }

        public Dictionary<uint, TimeSpan> DefenseDamageFrequency { get; set; }

        public Dictionary<uint, float> DefenseDamageDelay { get; set; }

        public Dictionary<uint, float> DefenseSplashRadius { get; set; }

        public Dictionary<uint, float> DefenseInnerRadius { get; set; }

        public Dictionary<uint, uint> SentryUnitCounts { get; set; }

        /// <summary>
        /// Replaces each listed table with a new empty dictionary. TroopLevelsCap and
        /// SentryUnitCounts are not among them and stay null until assigned, as the proto
        /// conversion does.
        /// </summary>
        private void ResetIEnumerables()
        {
            BuildWaitTime = new Dictionary<uint, TimeSpan>();
            UpgradeGHLevelRequired = new Dictionary<uint, uint>();
            StorageItems = new Dictionary<uint, List<Resource>>();
            BuildCost = new Dictionary<uint, List<Resource>>();
            CitizenCountRequired = new Dictionary<uint, uint>();
            BuildingHp = new Dictionary<uint, uint>();
            DefenseUnitsGenerationTimeSpans = new Dictionary<uint, List<TimeSpan>>();
            DefenseDamageValue = new Dictionary<uint, uint>();
            DefenseTargetRange = new Dictionary<uint, float>();
            DefenseDamageFrequency = new Dictionary<uint, TimeSpan>();
            DefenseDamageDelay = new Dictionary<uint, float>();
            DefenseSplashRadius = new Dictionary<uint, float>();
            DefenseInnerRadius = new Dictionary<uint, float>();
        }

        /// <summary>
        /// The constructor supplies a new Guid and empty tables, and the initializer then
        /// overwrites every table from the proto. A null map becomes an empty dictionary, and maps
        /// whose values are converted with (float) get fresh dictionaries. In the resource tables,
        /// a null list becomes an empty list and a null entry becomes a default Resource; every
        /// other entry goes through Resource's own conversion. A null BuildingId becomes an empty
        /// string. BaseBuildingId is not read from the proto.
        /// </summary>
        public static explicit operator ParcelBuilding(ParcelBuildingProto dto)
        {
            return new ParcelBuilding((ParcelBuildingTypeEnum)dto.ParcelBuildingType, dto.BuildingLevel, dto.LotId, (int?)dto.Rotation ?? 0, dto.BuildingSize)
            {
                DefenseTargetRange = dto.DefenseTargetRange != null ? dto.DefenseTargetRange.ToDictionary(idkvp => idkvp.Key, idkvp => (float)idkvp.Value) : new Dictionary<uint, float>(),
                UpgradeGHLevelRequired = dto.UpgradeGhLevelRequired ?? new Dictionary<uint, uint>(),
                DefenseDamageFrequency = dto.DefenseDamageFrequency ?? new Dictionary<uint, TimeSpan>(),
                DefenseDamageValue = dto.DefenseDamageValue ?? new Dictionary<uint, uint>(),
                DefenseUnitsGenerationTimeSpans = dto.DefenseUnitsGenerationTimeSpans ?? new Dictionary<uint, List<TimeSpan>>(),
                StorageItems = dto.StorageItems != null ? dto.StorageItems.ToDictionary(kvp => kvp.Key, kvp => kvp.Value == null ? new List<Resource>() : kvp.Value.Select(rp => { return rp != null ? (Resource)rp : new Resource(); }).ToList()) : new Dictionary<uint, List<Resource>>(),
                BuildCost = dto.BuildCost != null ? dto.BuildCost.ToDictionary(kvp => kvp.Key, kvp => kvp.Value == null ? new List<Resource>() : kvp.Value.Select(rp => { return rp != null ? (Resource)rp : new Resource(); }).ToList()) : new Dictionary<uint, List<Resource>>(),
                CitizenCountRequired = dto.CitizenCountRequired ?? new Dictionary<uint, uint>(),
                BuildingHp = dto.BuildingHp ?? new Dictionary<uint, uint>(),
                BuildingStartAt = dto.LevelStartAt,
                BuildingAvailableAt = dto.LevelAvailableAt,
                BuildWaitTime = dto.BuildWaitTime ?? new Dictionary<uint, TimeSpan>(),
                DefenseDamageDelay = dto.DefenseDamageDelay != null ? dto.DefenseDamageDelay.ToDictionary(idkvp => idkvp.Key, idkvp => (float)idkvp.Value) : new Dictionary<uint, float>(),
                DefenseSplashRadius = dto.DefenseSplashRadius != null ? dto.DefenseSplashRadius.ToDictionary(idkvp => idkvp.Key, idkvp => (float)idkvp.Value) : new Dictionary<uint, float>(),
                DefenseInnerRadius = dto.DefenseInnerRadius != null ? dto.DefenseInnerRadius.ToDictionary(idkvp => idkvp.Key, idkvp => (float)idkvp.Value) : new Dictionary<uint, float>(),
                TroopLevelsCap = dto.TroopsLevelCap ?? new Dictionary<uint, uint>(),
                SentryUnitCounts = dto.SentryUnitCounts ?? new Dictionary<uint, uint>(),
                ParcelBuildingSkin = (BuildingSkinEnum)dto.BuildingSkin,
                BuildingId = dto.BuildingId ?? "",
            };
        }
    }
}
