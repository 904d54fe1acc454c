// Stand-in for the Mapbox Unity SDK (Mapbox.Utils): double-precision vector and rectangle used for
// Web-Mercator coordinates.
namespace Mapbox.Utils
{
    public struct Vector2d
    {
        public double x;
        public double y;

        public Vector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return $"({x}, {y})";
        }
    }

    public struct RectD
    {
        public RectD(Vector2d min, Vector2d size)
        {
            Min = min;
            Size = size;
        }

        public Vector2d Min { get; private set; }

        public Vector2d Size { get; private set; }

        public Vector2d Center => new Vector2d(Min.x + Size.x / 2, Min.y + Size.y / 2);
    }
}
