/*
 * Post sends a purchase type with its receipt string; no result value.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    using RSG;

    public interface IApiClientPlayerPurchase
    {
        IPromise Post(InAppPurchaseTypeEnum inAppPurchaseTypeEnum, string receipt);
    }
}
