/*
 * Names the stats a buff can change, numbered 0 to 0xB (11), with None = 0 as the default when no
 * stat is set.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum BuffTypeEnum
    {
        None = 0x0,
        Health = 0x1,
        Attack = 0x2,
        HitSpeed = 0x3,
        Speed = 0x4,
        Capacity = 0x5,
        WaitTime = 0x6,
        ProductionRate = 0x7,
        ShieldDuration = 0x8,
        Cost = 0x9,
        Discovery = 0xA,
        RaidDefense = 0xB,
    }
}
