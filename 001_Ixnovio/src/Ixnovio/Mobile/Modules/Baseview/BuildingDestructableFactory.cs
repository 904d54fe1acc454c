/*
 * Zenject factory type that creates an IBuildingDestructable from a GameObject.
 */
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BuildingDestructableFactory : Factory<GameObject, IBuildingDestructable>
    {
    }
}
