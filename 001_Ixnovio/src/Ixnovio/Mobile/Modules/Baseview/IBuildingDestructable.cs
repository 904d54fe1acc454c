namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// What destroys a building's GameObject; BuildingDestructableFactory makes one per building.
    /// </summary>
    public interface IBuildingDestructable : IDestructable
    {
    }
}
