/*
 * Two attack kinds, with Ground = 0 as the default value.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum AttackTypeEnum
    {
        Ground = 0x0,
        Air = 0x1,
    }
}
