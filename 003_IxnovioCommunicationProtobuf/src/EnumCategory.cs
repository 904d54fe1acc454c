/*
 * Tags which enum type a number refers to, from None = 0 up to TroopTypeEnum = 4.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum EnumCategory
    {
        None = 0x0,
        ParcelBuildingTypeEnum = 0x1,
        BuildingTypeEnum = 0x2,
        ItemTypeEnum = 0x3,
        TroopTypeEnum = 0x4,
    }
}
