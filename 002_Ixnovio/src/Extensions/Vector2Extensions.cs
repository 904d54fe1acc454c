using System.Globalization;
using UnityEngine;

namespace Ixnovio.Extensions
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// Lays a grid position on the ground: x stays x, y becomes z, at the given height.
        /// </summary>
        public static Vector3 ToVector3xz(this Vector2 vector, float y = 0f)
        {
            return new Vector3(vector.x, y, vector.y);
        }

        /// <summary>
        /// Reads a location written "x,y", as tile ids are joined in the API's routes; an entity
        /// sent without one (a sample building) is at zero.
        /// </summary>
        public static Vector2 LocationToVector2(this string location)
        {
            if (string.IsNullOrEmpty(location))
                return Vector2.zero;
            var parts = location.Split(',');
            return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
