/*
 * Rune group exposing a tile-level branch and a troop branch.
 */
namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerRune
    {
        IApiClientPlayerRuneTile Tile { get; }
        IApiClientPlayerRuneTroop Troop { get; }
    }
}
