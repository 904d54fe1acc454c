/*
 * Building kinds by number; 0x6 has no member and EpicLootCrate is 0x15 (21), so code must not
 * treat loot-crate values as consecutive.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum BuildingTypeEnum
    {
        None = 0x0,
        Base = 0x1,
        LumberMillOutpost = 0x2,
        StoneQuarryOutpost = 0x3,
        Vacancy = 0x4,
        CardDealer = 0x5,
        CommonLootCrate = 0x7,
        RareLootCrate = 0x8,
        EpicLootCrate = 0x15,

        LegendaryLootCrate = 0x9
    }
}
