/*
 * Typed view of a transaction proto, built by an explicit conversion. The numeric resource type is
 * cast to ItemTypeEnum, and the value, the capacity and the AvailableAt time are copied across
 * with no null handling or validation.
 */
using System;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class ResourceTransaction
    {
        public ItemTypeEnum ResourceType { get; set; }

        public int ResourceValue { get; set; }

        public int MaxCapacityValue { get; set; }

        public DateTime AvailableAt { get; set; }

        public static explicit operator ResourceTransaction (TransactionProto dto)
        {
            return new ResourceTransaction
            {
                ResourceType = (ItemTypeEnum)dto.ResourceType,
                ResourceValue = dto.ResourceValue,
                MaxCapacityValue = dto.MaxCapacityValue,
                AvailableAt = dto.AvailableAt
            };
        }
    }
}
