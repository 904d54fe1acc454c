// Stand-in for the Mapbox Unity SDK (Mapbox.Map): tile ids and tile errors.
using System;

namespace Mapbox.Map
{
    public struct UnwrappedTileId : IEquatable<UnwrappedTileId>
    {
        public readonly int Z;
        public readonly int X;
        public readonly int Y;

        public UnwrappedTileId(int z, int x, int y)
        {
            Z = z;
            X = x;
            Y = y;
        }

        public bool Equals(UnwrappedTileId other)
        {
            return Z == other.Z && X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is UnwrappedTileId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Z, X, Y);
        }

        public override string ToString()
        {
            return $"{Z}/{X}/{Y}";
        }
    }

    public class TileErrorEventArgs : EventArgs
    {
    }
}
