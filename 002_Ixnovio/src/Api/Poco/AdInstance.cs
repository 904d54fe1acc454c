/*
 * Carries the result of creating an ad instance: the outposts it changed, the resources collected,
 * and the tax reserve and tax-boost timing. An implicit conversion from
 * CreateAdInstanceProtoResponse fills it, so that response can be assigned directly to an
 * AdInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class AdInstance
    {
        public List<MapEntity> UpdatedOutposts { get; set; }

        public IEnumerable<Resource> CollectedResources { get; set; }

        public DateTime TaxLastCollectedAt { get; set; }

        public Int32 TaxReserve { get; set; }

        public DateTime TaxBoostStartAt { get; set; }

        public DateTime TaxBoostEndAt { get; set; }

        public uint TaxBoostMultiplier { get; set; }

        public TimeSpan TaxBoostDuration { get; set; }

        public string AdInstanceId { get; set; }

        #region Conversions

        /// <summary>
        /// Outposts are copied into a list at once, but CollectedResources stays a deferred Select,
        /// so each enumeration re-runs the Resource casts over the response's collection. A null id
        /// becomes an empty string.
        /// </summary>
        public static implicit operator AdInstance(CreateAdInstanceProtoResponse dto)
        {
            return new AdInstance
            {
                UpdatedOutposts = dto.UpdatedOutposts != null ? dto.UpdatedOutposts.Select(bp => (MapEntity)bp).ToList() : new List<MapEntity>(),
                CollectedResources = dto.CollectedResources == null ? new List<Resource>() : dto.CollectedResources.Select(rp => (Resource)rp),
                TaxLastCollectedAt = dto.TaxLastCollectedAt,
                TaxReserve = dto.TaxReserve,
                TaxBoostStartAt = dto.TaxBoostStartAt,
                TaxBoostEndAt = dto.TaxBoostEndAt,
                TaxBoostMultiplier = dto.TaxBoostMultiplier,
                TaxBoostDuration = dto.TaxBoostDuration,
                AdInstanceId = dto.AdInstanceId ?? ""
            };
        }

        #endregion
    }
}
