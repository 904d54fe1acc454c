/*
 * Put takes a single troop type; its promise resolves without a value.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    using RSG;

    public interface IApiClientPlayerInventoryTroopInBarracks
    {
        IPromise Put(TroopTypeEnum troopType);
    }
}
