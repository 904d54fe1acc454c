/*
 * Two buff operators numbered from 1, so the value 0 has no name here.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum BuffOperatorEnum
    {
        Addition = 0x1,
        Multiplier = 0x2,
    }
}
