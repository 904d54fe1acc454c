/*
 * Zenject factory type that creates an ICharacterDestructable from a GameObject.
 */
using RSG;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class CharacterDestructableFactory : Factory<GameObject, ICharacterDestructable>
    {
    }
}
