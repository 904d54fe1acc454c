namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// What destroys a battle unit's GameObject; CharacterDestructableFactory makes one per unit.
    /// </summary>
    public interface ICharacterDestructable : IDestructable
    {
    }
}
