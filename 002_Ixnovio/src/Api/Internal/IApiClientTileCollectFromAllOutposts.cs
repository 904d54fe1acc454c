/*
 * Single argument-less Put that resolves to an OutpostResourceCollection.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{ 
    public interface IApiClientTileCollectFromAllOutposts
    {
        IPromise<OutpostResourceCollection> Put();
    }
}
