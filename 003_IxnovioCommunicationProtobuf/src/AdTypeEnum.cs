/*
 * Numbers ad reward kinds from 0, so BoostTaxProduction is the default value.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum AdTypeEnum
    {
        BoostTaxProduction = 0x0,
        BoostTaxCollection = 0x1,
        BoostOutpostCollection = 0x2,
    }
}
