namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Unity layers the map moves objects between; each value is the layer's index in the project
    /// settings.
    /// </summary>
    public enum GameLayer
    {
        Default = 0,
        UI = 5
    }
}
