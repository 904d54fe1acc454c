/*
 * Holds the outcome of collecting tax: the amount collected, the boost window and its duration,
 * the last collection time and the remaining reserve.
 */
using System;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class CollectedTax {
        public Resource TaxCollected { get; set; }
        public DateTime TaxBoostStartAt { get; set; }
        public DateTime TaxBoostEndAt { get; set; }
        public TimeSpan TaxBoostDuration { get; set; }
        public DateTime TaxLastCollectedAt { get; set; }
        public int TaxReserve { get; set; }
        
        public static implicit operator CollectedTax(CollectTaxProtoResponse dto) {
            var tax = new CollectedTax();
            // When the proto has no collected tax, a Gold resource of value 0 is used, so
            // TaxCollected is never null after conversion.
            var taxCollected = dto.CollectedTax == null ? new Resource {ResourceType = ItemTypeEnum.Gold, ResourceValue = 0} : (Resource) dto.CollectedTax;
            tax.TaxCollected = taxCollected;
            tax.TaxBoostStartAt = dto.TaxBoostStartAt;
            tax.TaxBoostEndAt = dto.TaxBoostEndAt;
            tax.TaxBoostDuration = dto.TaxBoostDuration;
            tax.TaxLastCollectedAt = dto.TaxLastCollectedAt;
            tax.TaxReserve = dto.TaxReserve;
            return tax;
        }
    }
}
