/*
 * Describes one parcel building over protobuf-net. It holds the building's placement (type,
 * rotation, lot, size, skin and string id), its current level, and when that level started and
 * becomes available. It also holds many uint-keyed tables covering hit points, storage, build cost
 * and wait time, defense figures, required counts, troop caps and sentry counts. Each Dictionary
 * is sent as repeated key/value entries, and an empty table writes nothing, so it decodes the same
 * as an absent one.
 */
namespace Ixnovio.Communication.Protobuf
{
   using System.Collections.Generic;
   using System;
   using ProtoBuf;

    [ProtoContract()]
	public class ParcelBuildingProto
    {
		[ProtoMember(1)]
        public uint ParcelBuildingType { get; set; }

		/// <summary>
		/// Nullable, so an unset rotation is left off the wire and reads back as null, not 0.
		/// </summary>
		[ProtoMember(2)]
		public uint? Rotation { get; set; }

		[ProtoMember(3)]
		public uint LotId { get; set; }

		[ProtoMember(4)]
		public uint BuildingSize { get; set; }

		[ProtoMember(5)]
		public uint BuildingLevel { get; set; }

		/// <summary>
		/// LevelStartAt and LevelAvailableAt are DateTime values, which protobuf-net encodes in its
		/// own format, so both ends need matching protobuf-net handling.
		/// </summary>
		[ProtoMember(6)]
		public DateTime LevelStartAt { get; set; }

		[ProtoMember(7)]
		public DateTime LevelAvailableAt { get; set; }

		[ProtoMember(8)]
		public Dictionary<uint, uint> BuildingHp { get; set; }

		/// <summary>
		/// Each key maps to a whole list of ResourceProto, so one key can hold several resource
		/// entries.
		/// </summary>
		[ProtoMember(9)]
        public Dictionary<uint, List<ResourceProto>> StorageItems { get; set; }

		[ProtoMember(10)]
		public Dictionary<uint, List<TimeSpan>> DefenseUnitsGenerationTimeSpans { get; set; }

		[ProtoMember(11)]
		public Dictionary<uint, uint> DefenseDamageValue { get; set; }

		[ProtoMember(12)]
		public Dictionary<uint, TimeSpan> DefenseDamageFrequency { get; set; }

		[ProtoMember(13)]
		public Dictionary<uint, uint> UpgradeGhLevelRequired { get; set; }

		[ProtoMember(14)]
		public Dictionary<uint, double> DefenseTargetRange { get; set; }

		[ProtoMember(15)]
		public Dictionary<uint, List<ResourceProto>> BuildCost { get; set; }

		/// <summary>
		/// BuildWaitTime pairs each key with a TimeSpan, while BuildCost pairs the same kind of
		/// uint key with a list of resources.
		/// </summary>
		[ProtoMember(16)]
		public Dictionary<uint, TimeSpan> BuildWaitTime { get; set; }

		[ProtoMember(17)]
		public Dictionary<uint, double> DefenseSplashRadius { get; set; }

		[ProtoMember(18)]
		public Dictionary<uint, double> DefenseDamageDelay { get; set; }

		[ProtoMember(19)]
		public Dictionary<uint, double> DefenseInnerRadius { get; set; }

		[ProtoMember(20)]
		public Dictionary<uint, uint> TroopsLevelCap { get; set; }

		[ProtoMember(21)]
		public uint BuildingSkin { get; set; }

        [ProtoMember(22)]
        public Dictionary<uint, uint> CitizenCountRequired { get; set; }

		/// <summary>
		/// BuildingId is the string form that the update request sends back in its own BuildingId
		/// field.
		/// </summary>
		[ProtoMember(23)]
		public string BuildingId { get; set; }

		[ProtoMember(24)]
		public Dictionary<uint, uint> SentryUnitCounts { get; set; }

		/// <summary>
		/// A plain list of uint unit types. An empty list and an absent list decode alike.
		/// </summary>
		[ProtoMember(25)]
		public List<uint> CanAttackUnitTypes { get; set; }
	}
}
