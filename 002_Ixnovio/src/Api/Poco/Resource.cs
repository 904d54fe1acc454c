/*
 * Typed amount of one item type together with its capacity, built from a resource proto by an
 * explicit conversion that casts the numeric type code and copies the value and MaxCapacityValue.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class Resource
    {
        public ItemTypeEnum ResourceType { get; set; }

        public int ResourceValue { get; set; }

        public int ResourceMaxCapacity { get; set; }

        public static explicit operator Resource(ResourceProto dto)
        {
            return new Resource
            {
                ResourceType = (ItemTypeEnum)dto.ResourceType,
                ResourceValue = dto.ResourceValue,
                ResourceMaxCapacity = dto.MaxCapacityValue
            };
        }
    }
}
