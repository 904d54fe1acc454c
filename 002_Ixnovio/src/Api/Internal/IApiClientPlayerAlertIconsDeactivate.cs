/*
 * Put takes any enumerable of alert types in a single call; its promise resolves without a value.
 */
using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    using RSG;

    public interface IApiClientPlayerAlertIconsDeactivate
    {
        IPromise Put(IEnumerable<AlertTypeEnum> alertTypes);
    }
}
