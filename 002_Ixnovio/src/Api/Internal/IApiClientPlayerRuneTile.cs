/*
 * Rune tile group; its only member leads to parcel-level rune calls.
 */
namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerRuneTile
    {
        IApiClientPlayerRuneTileParcel Parcel { get; }
    }
}
