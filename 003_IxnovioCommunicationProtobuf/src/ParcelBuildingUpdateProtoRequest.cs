/*
 * Defines the protobuf-net request to change an existing parcel building, identified by
 * BuildingId, BuildingType and BaseId. It carries an optional new rotation and lot and a flag to
 * raise the level.
 */
namespace Ixnovio.Communication.Protobuf
{
    using ProtoBuf;

    [ProtoContract()]
	public class ParcelBuildingUpdateProtoRequest
	{
		/// <summary>
		/// Rotation and LotId are nullable, so an omitted value reads back as null rather than 0.
		/// </summary>
		[ProtoMember(1)]
		public uint? Rotation { get; set;}

		[ProtoMember(2)]
		public uint? LotId { get; set; }

		[ProtoMember(3)]
        public bool UpgradeLevel { get; set; }

		[ProtoMember(4)]
		public string BuildingId { get; set; }

		[ProtoMember(5)]
		public uint BuildingType { get; set; }

		[ProtoMember(6)]
		public string BaseId { get; set; }
	}
}
