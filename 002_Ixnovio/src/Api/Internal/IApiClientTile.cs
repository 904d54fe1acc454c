/*
 * Tile group: Get fetches a TileRetrieve by string X and Y ids; Parcel and CollectFromAllOutposts
 * nest further calls.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal 
{     
    public interface IApiClientTile 
    {
        IPromise<TileRetrieve> Get(string tileIdX, string tileIdY);

        IApiClientTileParcel Parcel { get; }
        IApiClientTileCollectFromAllOutposts CollectFromAllOutposts { get; }
    } 
} 
