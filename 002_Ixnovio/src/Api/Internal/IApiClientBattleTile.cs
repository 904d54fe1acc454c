/*
 * Battle tile group whose only member exposes the parcel-level battle calls.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal 
{     
    public interface IApiClientBattleTile 
    { 
        IApiClientBattleTileParcel Parcel { get; } 

    } 
} 
