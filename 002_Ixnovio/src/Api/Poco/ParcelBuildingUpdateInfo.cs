/*
 * Wraps the result of creating, updating or applying runes to a parcel building: the updated
 * building and the time the next citizen becomes available. Each implicit conversion reads these
 * two values from its own response type, where they carry different property names. Each replaces
 * a missing building with a default ParcelBuilding, which has a fresh Guid and empty tables.
 * Because the conversions are implicit, any of the three responses can be assigned straight to
 * this type.
 */
using System;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Rune;

namespace Ixnovio.Api.Poco
{
    public class ParcelBuildingUpdateInfo
    {
        public ParcelBuilding UpdatedParcelBuilding { get; set; }

        public DateTime UpdatedNextCitizenAvailableAt { get; set; }

        public static implicit operator ParcelBuildingUpdateInfo(ParcelBuildingCreateProtoResponse dto)
        {
            return new ParcelBuildingUpdateInfo
            {
                UpdatedParcelBuilding = dto.UpdatedParcelBuildingProto != null ? (ParcelBuilding)dto.UpdatedParcelBuildingProto : new ParcelBuilding(),
                UpdatedNextCitizenAvailableAt = dto.UpdatedNextCitizenAvailableAt
            };
        }

        public static implicit operator ParcelBuildingUpdateInfo(ParcelBuildingUpdateProtoResponse dto)
        {
            return new ParcelBuildingUpdateInfo
            {
                UpdatedParcelBuilding = dto.UpdatedParcelBuilding != null ? (ParcelBuilding)dto.UpdatedParcelBuilding : new ParcelBuilding(),
                UpdatedNextCitizenAvailableAt = dto.UpdatedNextCitizenAvailableAt
            };
        }

        /// <summary>
        /// This response names the citizen time UpdatedCitizenAvailableAt instead of
        /// UpdatedNextCitizenAvailableAt.
        /// </summary>
        public static implicit operator ParcelBuildingUpdateInfo(AppliedRunesParcelBulidingProtoResponse dto)
        {
            return new ParcelBuildingUpdateInfo
            {
                UpdatedParcelBuilding = dto.UpdatedParcelBuilding != null ? (ParcelBuilding)dto.UpdatedParcelBuilding : new ParcelBuilding(),
                UpdatedNextCitizenAvailableAt = dto.UpdatedCitizenAvailableAt
            };
        }
    }
}
