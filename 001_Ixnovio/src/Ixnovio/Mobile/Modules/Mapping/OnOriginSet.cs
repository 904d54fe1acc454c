/*
 * Handler receiving the map's origin coordinates as a Vector2.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    using UnityEngine;

    public delegate void OnOriginSet(Vector2 originCoords);
}
