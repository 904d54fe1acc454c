/*
 * Buys an in-app purchase by type and looks up product info for one type or all, each returned as
 * a promise.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Communication.Protobuf;


namespace Ixnovio.Mobile.Modules.Main
{
    public interface IInAppPurchaseProvider
    {
        IPromise Purchase(InAppPurchaseTypeEnum inAppPurchaseType);

        IPromise<IEnumerable<ProductInfo>> GetAllProducts();

        IPromise<ProductInfo> GetProduct(InAppPurchaseTypeEnum inAppPurchaseType);
    }
}
