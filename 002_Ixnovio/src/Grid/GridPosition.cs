using System;
using UnityEngine;

namespace Ixnovio.Grid
{
    /// <summary>
    /// A cell of a grid: X is the column, Y the row. Ids run column by column, as TileGrid numbers
    /// its cells: id = X * height + Y.
    /// </summary>
    public struct GridPosition : IEquatable<GridPosition>
    {
        public static readonly GridPosition MaxValue = new GridPosition(int.MaxValue, int.MaxValue);

        public int X { get; }
        public int Y { get; }

        public GridPosition(int x, int y)
        {
            X = x;
            Y = y;
        }

        public GridPosition(int id, int width, int height)
        {
            X = id / height;
            Y = id % height;
        }

        public int GridPosID(int width, int height)
        {
            return X * height + Y;
        }

        public float Distance(GridPosition other)
        {
            return Distance(this, other);
        }

        public static float Distance(GridPosition a, GridPosition b)
        {
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Steps each coordinate towards the target by at most maxDelta, so repeated calls walk a
        /// line of cells and always arrive.
        /// </summary>
        public static GridPosition MoveTowards(GridPosition current, GridPosition target, int maxDelta)
        {
            return new GridPosition(Step(current.X, target.X, maxDelta), Step(current.Y, target.Y, maxDelta));
        }

        private static int Step(int from, int to, int maxDelta)
        {
            return Math.Abs(to - from) <= maxDelta ? to : from + Math.Sign(to - from) * maxDelta;
        }

        public static GridPosition operator +(GridPosition a, GridPosition b)
        {
            return new GridPosition(a.X + b.X, a.Y + b.Y);
        }

        public static GridPosition operator -(GridPosition a, GridPosition b)
        {
            return new GridPosition(a.X - b.X, a.Y - b.Y);
        }

        public static bool operator ==(GridPosition a, GridPosition b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(GridPosition a, GridPosition b)
        {
            return !(a == b);
        }

        public static implicit operator Vector2(GridPosition gridPosition)
        {
            return new Vector2(gridPosition.X, gridPosition.Y);
        }

        public static explicit operator GridPosition(Vector2 vector)
        {
            return new GridPosition(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(vector.y));
        }

        public bool Equals(GridPosition other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is GridPosition && Equals((GridPosition)obj);
        }

        public override int GetHashCode()
        {
            return X * 397 ^ Y;
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ")";
        }
    }
}
