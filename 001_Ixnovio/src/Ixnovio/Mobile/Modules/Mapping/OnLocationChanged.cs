/*
 * Handler receiving the current coordinates as a Vector2.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    using UnityEngine;
    public delegate void OnLocationChanged(Vector2 currentCoords);
}
