/*
 * Defines one protobuf-net menu entry for a parcel building: its type, required research ids,
 * current count, a uint-to-uint map of maximum counts, an entry number and a sample building's
 * full state.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System.Collections.Generic;   
    using ProtoBuf;

	[ProtoContract()]
	public class ParcelBuildingListItemProto
	{
		[ProtoMember(1)]
		public uint ParcelBuildingType { get; set; }

		[ProtoMember(2)]
		public List<uint> RequiredResearches { get; set; }

		[ProtoMember(3)]
		public uint CurrentBuildingCount { get; set; }

		/// <summary>
		/// protobuf-net sends a Dictionary as repeated key/value entries.
		/// </summary>
		[ProtoMember(4)]
		public Dictionary<uint, uint> MaxBuildingCount { get; set; }

		[ProtoMember(5)]
		public uint BuildingListEntry { get; set; }

		[ProtoMember(6)]
		public ParcelBuildingProto SampleBuilding { get; set; }

	}
}
