/*
 * Building skins, with Default = 0 so an unset value means the default skin.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum BuildingSkinEnum
    {
        Default = 0x0,
        Barbarian = 0x1,
    }
}
